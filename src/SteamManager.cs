using UnityEngine;

/// <summary>
/// Steamworks.NET sample singleton, cut down to what the game calls. m_SteamEnable says whether
/// this build talks to a Steam client; it is off here (no client), so the game takes its
/// no-Steam paths and Initialized stays false. Nothing here unlocks content.
/// </summary>
public class SteamManager : MonoBehaviour
{
    public static bool m_SteamEnable = false;

    private static SteamManager s_instance;
    public static SteamManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Awake may be deferred while a scene loads, so the new component is kept here.
                s_instance = new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return s_instance;
        }
    }

    private bool m_bInitialized;
    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    private void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// First call after the save is read (SaveData.DataInit, TitleMgr.Awake): brings the Steam
    /// connection up once so the language and achievements can be asked for.
    /// </summary>
    public void FirstCall()
    {
        if (m_bInitialized)
        {
            return;
        }
        m_bInitialized = m_SteamEnable;
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
