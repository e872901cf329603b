using UnityEngine;

/// <summary>
/// Achievement grid of the records panel. Icon i shows row i of m_AchDB; it is in colour when the
/// achievement is earned locally (AchievmentLock[i] cleared) or, with Steam on, on Steam.
/// </summary>
public class Statis_Ach : MonoBehaviour
{
    public Ach_DB m_AchDB;
    public Ach_Icon[] m_AchIcon;

    private void Awake()
    {
        Mgr.Instance._statis_Ach = this;
    }

    public void AchSet()
    {
        bool[] locks = SaveData.Instance.m_SaveData.AchievmentLock;
        for (int i = 0; i < m_AchIcon.Length; i++)
        {
            bool unlock = i < locks.Length && !locks[i];
            if (!unlock && SteamManager.Initialized && SteamAchievements.Instance != null)
            {
                unlock = SteamAchievements.Instance.IsAchComplete(i);
            }
            m_AchIcon[i].IconSet(i, unlock);
        }
    }
}
