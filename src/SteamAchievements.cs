/*
 * Wraps Steamworks achievement calls behind a singleton that is kept across scene loads. The first
 * Awake after Steam initializes registers a UserStatsReceived_t callback and requests the current
 * stats, and the callback then logs each achievement's state. Achievements are addressed by names
 * built from "ACHIEVEMENT_" plus a number, so 3 becomes "ACHIEVEMENT_3". UnLockAch and
 * Unlock_Achievement set an achievement and store stats, ClearAchievement resets everything, and
 * UnlockCheatActive unlocks the number typed into an input field.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamAchievements : MonoBehaviour
{
    [SerializeField] private InputField m_UnlockInputField;
    [SerializeField] private InputField m_ClearInputField;

    /// <summary>
    /// Holding the Callback in a field keeps the registration referenced for the object's lifetime.
    /// </summary>
    private Callback<UserStatsReceived_t> m_UserStatReceived;

    /// <summary>
    /// Static, so the callback and the stat request are set up once per process even if more
    /// instances wake.
    /// </summary>
    private static bool m_Init;
    
    protected static SteamAchievements s_instance;

    public static SteamAchievements Instance
    {
        get
        {
            // Creates a host object if Instance is read before any component has woken;
            // AddComponent runs that component's Awake.
            if (s_instance == null)
            {
                s_instance = new GameObject("SteamAch").AddComponent<SteamAchievements>();
            }

            return s_instance;
        }
    }

    private void Awake()
    {
        // Without Steam the object is neither set up nor kept across scenes.
        if (!SteamManager.Initialized) { return; }

        
        if (!m_Init)
        {
            Debug.Log("SteamAchievement Load Success...");
            if (s_instance == null)
            {
                s_instance = this;
            }

           

            m_Init = true;
            m_UserStatReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            SteamUserStats.RequestCurrentStats();
        }
        
        DontDestroyOnLoad(gameObject);
    }

    public uint GetAchCount()
    {
        uint TempCount = SteamUserStats.GetNumAchievements();
        
        // A count of 0 is logged as a failure and returned as is.
        if(TempCount == 0)
        {
            Log_Controller.Log("SteamAchievement - GetAchCount() Call Fail !!!");
            return 0;
        }

        return TempCount;
    }

    public bool IsAchComplete(int num)
    {
        bool TempbAch = false;

        
        

        // Returns false both for an unachieved achievement and for a failed lookup, so callers
        // cannot tell the two apart.
        if (SteamUserStats.GetAchievement("ACHIEVEMENT_" + num, out TempbAch))
        {
            return TempbAch;
        }
        else
        {
            Log_Controller.Log("SteamAchievement - IsAchComplete() Call Fail !!!");

            return false;
        }
    }

    public void UnLockAch(int num)
    {
        if(SteamManager.m_SteamEnable)
        {
            bool TempbAch = false;

            // Reads the state first so an already-earned achievement is only logged, not set
            // again; StoreStats then uploads the change.
            if (SteamUserStats.GetAchievement("ACHIEVEMENT_" + num, out TempbAch))
            {

                if (TempbAch)
                {
                    Log_Controller.Log("SteamAchievement - UnLockAch() 이미 달성된 업적입니다.");
                }
                else
                {
                    if (SteamUserStats.SetAchievement("ACHIEVEMENT_" + num))
                    {
                        SteamUserStats.StoreStats();
                    }
                    else
                    {
                        Log_Controller.Log("SteamAchievement - UnLockAch() 존재하지 않는 업적이거나 로그인 상태가 아닙니다.");
                    }
                }
            }
            else
            {
                Log_Controller.Log("SteamAchievement - UnLockAch() 존재하지 않는 업적입니다.");
            }
        }
        else
        {
            Log_Controller.Log("Error : UnLockAch() 스팀에 연결돼있지 않습니다");
        }
    }



    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (pCallback.m_eResult == EResult.k_EResultFail)
        {
            Log_Controller.Log("UserStatReceived :  Load Fail");
            return;
        }

        Log_Controller.Log("UserStatReceived : " + pCallback.m_eResult);

        bool TempbAch = false;

        // GetAchCount is called again on each pass; a count of 0 skips the loop.
        for (int i = 0; i < GetAchCount(); i++)
        {
            
            if (SteamUserStats.GetAchievement("ACHIEVEMENT_" + i, out TempbAch))
            {
                Log_Controller.Log("GetAch Load Success... - State : " + TempbAch);
            }
            
            
        }
    }

    public void Unlock_Achievement(int num)
    {
        

        // Unlike UnLockAch, this does not check m_SteamEnable or the achieved state; it sets only
        // names the lookup accepts, and negative numbers are ignored.
        if(num >= 0)
        {
            bool TempbAch = false;

            if (SteamUserStats.GetAchievement("ACHIEVEMENT_" + num, out TempbAch))
            {
                Log_Controller.Log("Unlcok Achievement : " + num);
                if (SteamUserStats.SetAchievement("ACHIEVEMENT_" + num))
                {
                    SteamUserStats.StoreStats();
                    Log_Controller.Log("StorStats Call...");
                    
                }
            }
        }
    }

    public void ClearAchievement()
    {
        if(SteamManager.m_SteamEnable)
        {
            // The true argument makes ResetAllStats clear achievements as well as stats.
            if (SteamUserStats.ResetAllStats(true))
            {
                Debug.Log("ResetAllStats Call Success...");
            }
            else
            {
                Debug.Log("ResetAllStats Call Fail...");
            }
        }
        
    }

    public void UnlockCheatActive()
    {
        // int.Parse throws on text that is not a whole number, and the field then keeps its text.
        int index = int.Parse(m_UnlockInputField.text);
        m_UnlockInputField.text = string.Empty;


        Unlock_Achievement(index);
    }
}
