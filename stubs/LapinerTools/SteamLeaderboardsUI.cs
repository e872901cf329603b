// Stand-in for LapinerTools.Steam.UI.SteamLeaderboardsUI (Steam Workshop/Leaderboards asset): scores kept in memory for the process.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LapinerTools.Steam.UI
{
    public class SteamLeaderboardsUI : MonoBehaviour
    {
        public class Entry
        {
            public string UserName;
            public int Score;
        }

        /// <summary>The leaderboard window in the scene (set when it wakes), null when there is none.</summary>
        public static SteamLeaderboardsUI Instance { get; private set; }

        /// <summary>Name of the user the stand-in Steam client is logged in as.</summary>
        public static string CurrentUser = "Player";

        static readonly Dictionary<string, Dictionary<string, int>> s_Boards = new Dictionary<string, Dictionary<string, int>>();

        /// <summary>What the window shows after the last download.</summary>
        public readonly List<Entry> Scores = new List<Entry>();

        void Awake() { Instance = this; }

        void OnDestroy() { if (Instance == this) Instance = null; }

        /// <summary>Keeps the best score of the current user on that board, then calls back.</summary>
        public static void UploadScore(string leaderboardName, int score, Action<object> onUploaded)
        {
            if (!s_Boards.TryGetValue(leaderboardName, out var board))
                s_Boards[leaderboardName] = board = new Dictionary<string, int>();
            if (!board.TryGetValue(CurrentUser, out int best) || score > best)
                board[CurrentUser] = score;
            onUploaded?.Invoke(Ranked(leaderboardName).Find(e => e.UserName == CurrentUser));
        }

        /// <summary>Fills Scores with the entries ranked within rangeAroundUser of the current user.</summary>
        public void DownloadScoresAroundUser(string leaderboardName, int rangeAroundUser)
        {
            Scores.Clear();
            var ranked = Ranked(leaderboardName);
            int me = ranked.FindIndex(e => e.UserName == CurrentUser);
            if (me < 0) return;
            for (int i = Math.Max(0, me - rangeAroundUser); i <= Math.Min(ranked.Count - 1, me + rangeAroundUser); i++)
                Scores.Add(ranked[i]);
        }

        static List<Entry> Ranked(string leaderboardName)
        {
            var list = new List<Entry>();
            if (s_Boards.TryGetValue(leaderboardName, out var board))
                foreach (var kv in board) list.Add(new Entry { UserName = kv.Key, Score = kv.Value });
            list.Sort((x, y) => y.Score.CompareTo(x.Score));
            return list;
        }
    }
}
