/*
 * Holds the title scene's flow. Mgr is a plain, lazily created singleton that lives for the whole
 * process; scene components such as TitleMgr, MonsterDic and AdviserDic register in it and find
 * each other through it, and its m_FirstLoad and m_TitleLoad flags survive scene loads. TitleMgr
 * syncs the language and frame rate, and on the very first load also applies vsync and resolution.
 * It shows the opening only on the first title visit and slides menu panels in and out through
 * CocosFunc. On start it saves the chosen leader, fades and zooms the screen, then loads
 * GameScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using I2.Loc;
using MEC;

public class Mgr
{
    public CocosFunc _cocos2d;
    public TitleMgr _TitleMgr;
    public RankBoard _Rankboard;
    public SfxMgr _SfxMgr;
    public BGMMgr _BGMMgr;
    public Collector _collector;

    public TitleDic _titledic;
    public MonsterDic _mondic;
    public AdviserDic _Adviserdic;
    public Statistics _statistics;
    public Statis_Ach _statis_Ach;
    public OpeningShow _Opening;

    /// <summary>
    /// Becomes true on the first title visit, so later visits skip the opening and start the music
    /// directly.
    /// </summary>
    public bool m_TitleLoad;
    
    /// <summary>
    /// Starts true and is cleared by the first TitleMgr.Start, so display settings are applied once
    /// per process.
    /// </summary>
    public bool m_FirstLoad = true;



    private static Mgr _instance = null;
    public static Mgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Mgr();
            }
            return _instance;
        }
    }
}


public class TitleMgr : MonoBehaviour
{

    [SerializeField]
    public CocosFunc cocos2d;

    [SerializeField]
    public GameObject Obj_All, Obj_Title, Obj_Notice, Obj_Opening;

    [SerializeField]
    public GameObject[] Obj_Btn;

    [SerializeField]
    public GameObject Obj_Back, Obj_Start, Obj_Fade;

    [SerializeField]
    public GameObject Obj_ChoiceLeader, Obj_DescriptPan;

    [SerializeField]
    public TitleDic m_TitleDic;

    [SerializeField]
    public Image Img_LoadFade;

    [SerializeField]
    public TutorialBox m_TutoBox;

    [SerializeField]
    public BGMMgr m_BgmMgr;

    [SerializeField]
    public SfxMgr m_SfxMgr;

    [SerializeField]
    public GameObject TitleAnimation;

    [SerializeField]
    public Material Mat_Title;
    private Button Btn_Start;
    [SerializeField]
    public HeroDescript m_HeroDescript;

    public MakeIdBox m_MakeIDBox;


    private void Awake()
    {
        // 타이틀 진입 시 언어 버튼 다시 동기화
        if (SaveData.Instance.m_SaveData.LoadLanguageIndex == 0)
        {
            // LoadLanguageIndex 0 selects Korean and 1 selects English; other values leave the
            // localization language unchanged. The load index is then copied to LanguageIndex,
            // which MonsterDic and AdviserDic read to pick their data sheet.
            if (LocalizationManager.CurrentLanguage != "Korean")
            {
                LocalizationManager.CurrentLanguage = "Korean";
                
            }
        }
        else if (SaveData.Instance.m_SaveData.LoadLanguageIndex == 1)
        {
            if (LocalizationManager.CurrentLanguage != "English")
            {
                LocalizationManager.CurrentLanguage = "English";
                
            }
        }

        // 타이틀 입장때 세이브데이터 언어 인덱스 설정
        SaveData.Instance.m_SaveData.LanguageIndex = SaveData.Instance.m_SaveData.LoadLanguageIndex;
        Application.targetFrameRate = 60;
        // Later code reaches this scene's managers through Mgr.Instance, and each title load
        // replaces these references.
        Mgr.Instance._TitleMgr = this;
        Mgr.Instance._cocos2d = cocos2d;
        Mgr.Instance._SfxMgr = m_SfxMgr;
        Mgr.Instance._BGMMgr = m_BgmMgr;

        if (SteamManager.m_SteamEnable)
        {
            SteamManager.Instance.FirstCall();
        }

        
    }

    private void Start()
    {
        //해상도 고정
        if (Mgr.Instance.m_FirstLoad)
        {
            // Cleared first so vsync and resolution apply only on the first title visit;
            // ResolutionIndex 0, 1 and 2 give 1920x1080, 1600x900 and 1280x720, and any other
            // value keeps the current resolution.
            Mgr.Instance.m_FirstLoad = false;
            QualitySettings.vSyncCount = SaveData.Instance.m_SaveData.VSync ? 1 : 0;
            if(SaveData.Instance.m_SaveData.ResolutionIndex == 0)
            {
                Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
            }
            else if(SaveData.Instance.m_SaveData.ResolutionIndex == 1)
            {
                Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
            }
            else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
            {
                Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
            }
        }
        

        Func.Instance.SceneLoad = false;
        // StartScript later disables this cached button.
        Btn_Start = Obj_Start.GetComponent<Button>();
        // Replaces the serialized m_HeroDescript with the component on Obj_DescriptPan.
        m_HeroDescript = Obj_DescriptPan.GetComponent<HeroDescript>();

        GameMgr.Instance._TitleMgr = this;

        // The first visit shows the opening through NoticeBtn; later visits start background track
        // 0 instead.
        if (!Mgr.Instance.m_TitleLoad)
        {
            Mgr.Instance.m_TitleLoad = true;
            NoticeBtn();
        }
        else
        {
            
            
            Mgr.Instance._BGMMgr.PlaySoundLoop(0, 1);
        }
    }

    public void StartTitleAnimation()
    {
        // Deactivating and then reactivating makes the object's enable-time behaviour run again,
        // restarting the animation.
        TitleAnimation.SetActive(false);
        TitleAnimation.SetActive(true);
    }

    // 제목과 타이틀 설명을 서서히 나타나게 하는 함수
    public void TitleDescriptFadeIn()
    {
        Timing.RunCoroutine(TitleMatC());
    }

    IEnumerator<float> TitleMatC()
    {
        // Alpha rises linearly from 0 to 1 over two seconds, for example 0.5 after one second;
        // yielding 0f resumes on the next frame.
        Mat_Title.SetColor("_Color", new Color(1, 1, 1, 0));

        float fTime = 0;

        while (fTime < 2)
        {
            fTime += Time.deltaTime;
            Mat_Title.SetColor("_Color", new Color(1, 1, 1, fTime/2));

            yield return 0f;
        }

    }


    public void NoticeBtn()
    {
        Obj_Notice.SetActive(false);
        Obj_Opening.SetActive(true);
    }


    public void GameStartBtn()
    {
        m_SfxMgr.PlaySfx(0);
        Obj_Fade.SetActive(true);
        // Selects leader 0 in both the leader boxes and the description panel before the panels
        // slide in.
        m_HeroDescript.m_ChoiceLeader.SetLeader(0);
        m_HeroDescript.SetLeader(0);
        cocos2d.MoveTo(new Vector2(0, 5.0f), 0.5f, ref Obj_Title);

        // Every menu button gets the same offset.
        for(int i = 0; i < Obj_Btn.Length; i++)
        {
            cocos2d.MoveTo(new Vector2(-5.0f, 0), 0.5f, ref Obj_Btn[i]);
        }

        cocos2d.MoveBy(new Vector2(-8.0f, -4.5f), 0.5f, ref Obj_Back);
        cocos2d.MoveBy(new Vector2(8.0f, -4.5f), 0.5f, ref Obj_Start);
        cocos2d.MoveBy(new Vector2(0, 2.4f), 0.5f, ref Obj_ChoiceLeader);
        cocos2d.MoveBy(new Vector2(0, -2.0f), 0.5f, ref Obj_DescriptPan);
    }

    public void BackBtn()
    {
        m_SfxMgr.PlaySfx(0);
        Obj_Fade.SetActive(false);
        // MoveTo moves by an offset; MoveBy goes to the given position.
        cocos2d.MoveTo(new Vector2(0, -5.0f), 0.5f, ref Obj_Title);

        for (int i = 0; i < Obj_Btn.Length; i++)
        {
            cocos2d.MoveTo(new Vector2(5.0f, 0), 0.5f, ref Obj_Btn[i]);
        }

        // BackBtn and StartBtnC move these four panels with identical vectors.
        cocos2d.MoveBy(new Vector2(-12.0f, -4.5f), 0.5f, ref Obj_Back);
        cocos2d.MoveBy(new Vector2(12.0f, -4.5f), 0.5f, ref Obj_Start);
        cocos2d.MoveBy(new Vector2(0, 8), 0.5f, ref Obj_ChoiceLeader);
        cocos2d.MoveBy(new Vector2(0, -9.0f), 0.5f, ref Obj_DescriptPan);
    }

    public void StartBtn()
    {
        m_SfxMgr.PlaySfx(0);
        // Without the skip flag only the tutorial box is opened here, and the game is not started.
        if (!SaveData.Instance.m_SaveData.TutorialSkip)
        {
            m_TutoBox.gameObject.SetActive(true);
        }
        else
        {
            Func.Instance.SceneLoad = true;
            Func.Instance.TutorialOff = true;
            StartScript();
        }
    }
    
    public void StartScript()
    {
       
        // Disabling the button blocks further clicks while the start coroutine runs; the chosen
        // leader is stored in static SaveData fields.
        Btn_Start.interactable = false;
        SaveData.LeaderIndex = (LeaderKind)m_HeroDescript.m_Index;
        SaveData.LeaderCheck = true;

        m_SfxMgr.PlaySfx(0);
        Timing.RunCoroutine(StartBtnC());
       
    }

    IEnumerator<float> StartBtnC()
    {
        // Timeline: the panels slide for 0.5 s, then the load fade image fades in and Obj_All
        // zooms to 1.6x over 2 s, and 2.5 s later the music stops and GameScene loads, about 3 s
        // in all.
        cocos2d.MoveBy(new Vector2(-12.0f, -4.5f), 0.5f, ref Obj_Back);
        cocos2d.MoveBy(new Vector2(12.0f, -4.5f), 0.5f, ref Obj_Start);
        cocos2d.MoveBy(new Vector2(0, 8), 0.5f, ref Obj_ChoiceLeader);
        cocos2d.MoveBy(new Vector2(0, -9.0f), 0.5f, ref Obj_DescriptPan);

        yield return Timing.WaitForSeconds(0.5f);
        Img_LoadFade.enabled = true;
        cocos2d.FadeIn(2.0f, 1.0f, ref Img_LoadFade);
        cocos2d.ScaleTo(2.0f, new Vector2(1.6f, 1.6f), ref Obj_All);

        yield return Timing.WaitForSeconds(2.5f);
        m_BgmMgr.StopSound(0);
        SceneManager.LoadScene("GameScene");
    }

    public void DictionaryBtn()
    {
        m_TitleDic.DicOpen();
    }

    public void StatisticsBtn()
    {
        // Relies on a Statistics component having registered itself in Mgr.
        Mgr.Instance._statistics.StatisticsOpen();
    }

    public void QuitBtn()
    {
        m_SfxMgr.PlaySfx(0);
        Application.Quit();
    }

    public void SteamAchInitBtn()
    {
        // Acts only when Steam is enabled, and then wipes all stats and achievements.
        SteamAchievements.Instance.ClearAchievement();
    }
}
