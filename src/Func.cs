/*
 * Process-wide helper singleton. It preloads two sprite atlases into a static cache when it is
 * first built, and it loads sprites and textures through caches keyed by resource path or sprite
 * name. Missing sprites fall back to an illustration placeholder. It also holds shared references
 * such as cocos2d, a reusable realtime wait, a time-scale setter and small math helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public class Func {
    public  CocosFunc cocos2d;
    public TransMgr _TransMgr;
    public Collector _collector;
    public ErSystem _ErSystem;

    /// <summary>
    /// Shared by all callers. The caches keep loaded assets for the life of the process and never
    /// evict them.
    /// </summary>
    private static Dictionary<string, Sprite> Dic_Resource = new Dictionary<string, Sprite>();
    private static Dictionary<string, Texture2D> Dic_Texture = new Dictionary<string, Texture2D>();

    [HideInInspector]
    public WaitForSecondsRealtime WaitRT =  new WaitForSecondsRealtime(0.7f);

    public bool TutorialOff;
    public bool SceneLoad;


    public int DebugNum;

    #region 싱글톤
    // ================================= Singleton Properties
    //싱글톤
    private Func() {
        // Preloading runs once, when Instance first creates the singleton.
        AlreadySourceLoad();
    }

    public static Func Instance
    {
        get
        {
            if (_instance == null)
            {
                // Hooks the log handler at the same moment the singleton is created, so it is
                // added only once.
                Application.logMessageReceived += Log_Controller.LogToPC;
                _instance = new Func();
            }
            return _instance;
        }
    }
    private static Func _instance = null;
    #endregion
    //PAUSE!!
    public void SetTimeScale(float value)
    {
        Time.timeScale = value;
    }

    public void AlreadySourceLoad() {
        string TempStr = "Card/illuste/";
        Sprite[] TempSprite = Resources.LoadAll<Sprite>("Card/illuste/Atlas_Cardilluste");

        for (int i = 0; i < TempSprite.Length; i++)
        {
            // Illustration sprites are keyed with the "Card/illuste/" path prefix so they match
            // the paths given to LoadSprite; UI sprites are keyed by bare name.
            Dic_Resource.Add(TempStr + TempSprite[i].name, TempSprite[i]);
        }

        TempSprite = Resources.LoadAll<Sprite>("Card/UI/Atlas_CardUI");
        for (int i = 0; i < TempSprite.Length; i++)
        {
            Dic_Resource.Add(TempSprite[i].name, TempSprite[i]);
        }
    }

    /// <summary>
    /// Checks the cache, then Resources, then the placeholder. Names that fail to load are not
    /// cached, so each later call with that name tries Resources again.
    /// </summary>
    public Sprite LoadSprite(string name) {
        //리소스 불러오 속도 높이기.
        if (Dic_Resource.ContainsKey(name))
        {
            return Dic_Resource[name];
        }
        else
        {
            Sprite TempSprite = Resources.Load<Sprite>(name);
            if (TempSprite != null)
            {
                Dic_Resource.Add(name, TempSprite);
                return TempSprite;
            }
            else //타지 않으면 fake.
            {

                if (!SaveData.IsDemo)
                {
                    // Missing-sprite logging is suppressed in demo builds.
                    Log_Controller.Log(name + " - LoadSprite Fail... 리소스가 존재하지 않습니다");
                }
                name = "Card/illuste/illusteFake";
                // If the illustration atlas holds a sprite named illusteFake, AlreadySourceLoad
                // has already cached it under this key.
                if (Dic_Resource.ContainsKey(name))
                {
                    return Dic_Resource[name];
                }
                else {
                    TempSprite = Resources.Load<Sprite>(name);
                    Dic_Resource.Add(name, TempSprite);
                    return TempSprite;
                }
            }
        }
    }

    /// <summary>
    /// Unlike LoadSprite, returns null on a miss and always logs it.
    /// </summary>
    public Texture2D LoadTexture(string name) {
        if (Dic_Texture.ContainsKey(name))
        {
            return Dic_Texture[name];
        }
        else
        {
            Texture2D TempTexture = Resources.Load<Texture2D>(name);
            if (TempTexture!=null)
            {
                Dic_Texture.Add(name, Resources.Load<Texture2D>(name));
                return TempTexture;
            }
            else
            {
                Log_Controller.Log(name + " - LoadTexture Fail... 텍스쳐가 존재하지 않습니다");
                return null;
            }
        }
    }

    //연산자 함수들.
    public void Log(string str) {
       
        Log_Controller.Log(str);
    }

    /// <summary>
    /// Repeated multiplication: num 3 runs the loop for i = 1 and 2, giving value³. A num of 0
    /// returns 1; other values of 1 or below return value unchanged.
    /// </summary>
    public float Pow(float value, float num)
    {
        if (num.Equals(0)) {
            return 1;
        }

        float result = value;
        for (int i = 1; i < num; ++i) {
            result *= value;
        }
        return result;
    }

    public float Abs(float value)
    {
        if (value < 0)
        {
            value *= -1;
        }
        return value;
    }

    public float Distance(Vector2 Apos, Vector2 Bpos)
    {
        // Euclidean distance between the two points.
        return Mathf.Sqrt((Apos.x - Bpos.x) * (Apos.x - Bpos.x) + (Apos.y - Bpos.y) * (Apos.y - Bpos.y));
    }

    public float DistanceX(Vector2 Apos, Vector2 Bpos)
    {
        return Abs(Apos.x - Bpos.x);
    }

    public float DistanceX(float ax, float bx)
    {
        return Abs(ax - bx);
    }
}
