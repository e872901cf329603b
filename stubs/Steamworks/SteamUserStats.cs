// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): achievements kept in memory for the process.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        /// <summary>Achievements the app defines: "ACHIEVEMENT_0" .. "ACHIEVEMENT_{N-1}" (src unlocks 0..22).</summary>
        public static int AchievementCount = 23;

        static readonly Dictionary<string, bool> s_Achieved = new Dictionary<string, bool>();
        static bool s_StatsLoaded;
        static bool s_RequestPending;

        static bool Known(string name)
        {
            const string prefix = "ACHIEVEMENT_";
            return name != null && name.StartsWith(prefix)
                && int.TryParse(name.Substring(prefix.Length), out int n)
                && n >= 0 && n < AchievementCount && n.ToString() == name.Substring(prefix.Length);
        }

        /// <summary>Asks for the user's stats; the UserStatsReceived_t callback comes on the next frame.</summary>
        public static bool RequestCurrentStats()
        {
            if (s_RequestPending) return true;
            s_RequestPending = true;
            System.Action deliver = null;
            deliver = () =>
            {
                EngineHost.OnFrame -= deliver;
                s_RequestPending = false;
                s_StatsLoaded = true;
                // The result is fixed at k_EResultOK here, while the real request can report a
                // failure in m_eResult.
                Callback<UserStatsReceived_t>.Dispatch(new UserStatsReceived_t { m_eResult = EResult.k_EResultOK });
            };
            EngineHost.OnFrame += deliver;
            return true;
        }

        public static uint GetNumAchievements()
        {
            return s_StatsLoaded ? (uint)AchievementCount : 0u;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = false;
            if (!s_StatsLoaded || !Known(name)) return false;
            s_Achieved.TryGetValue(name, out achieved);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (!s_StatsLoaded || !Known(name)) return false;
            s_Achieved[name] = true;
            return true;
        }

        /// <summary>Sends the local achievement state to Steam (the achievements are kept in memory already).</summary>
        public static bool StoreStats()
        {
            // Returns only whether stats are loaded; the real call uploads the stats and posts a
            // UserStatsStored_t callback, which this stub never sends.
            return s_StatsLoaded;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            if (!s_StatsLoaded) return false;
            if (achievementsToo) s_Achieved.Clear();
            return true;
        }
    }
}
