/*
 * Shows per-leader weekly leaderboards through the Steam leaderboard UI. Picking a leader
 * highlights its box and, on the first pick since the board was opened, uploads that leader's best
 * unsent score before downloading the scores around the user; later picks only download. Board
 * names are "WeeklyRanking" plus the leader number, for example "WeeklyRanking2".
 */
using UnityEngine;


public class RankBoard : MonoBehaviour
{
    private string m_detailsToUpload = string.Empty;
    private string m_leaderboardName = "WeeklyRanking";
    public LeaderBox[] m_LeaderBox;

    /// <summary>
    /// One flag per leader number, so _lnum must be below 10; RankOpenBtn clears them so each
    /// opening uploads once per leader again.
    /// </summary>
    private bool[] m_UploadCheck = new bool[10];

    private void Awake()
    {
        Mgr.Instance._Rankboard = this;
    }

    public void LeaderBtn(int _lnum)
    {
        for (int i = 0; i < m_LeaderBox.Length; i++)
        {
            if (i == _lnum)
            {
                m_LeaderBox[i].Obj_Glow.SetActive(true);
                m_LeaderBox[i].Img_Leader.material = null;
            }
            else
            {
                m_LeaderBox[i].Obj_Glow.SetActive(false);
                m_LeaderBox[i].Img_Leader.material = Mgr.Instance._collector.Mat_GrayScale;
            }
        }

        // Without Steam only the highlight changes.
        if (SteamManager.m_SteamEnable)
        {
            if (!m_UploadCheck[_lnum])
            {
                m_UploadCheck[_lnum] = true;
                UploadScoreBtn(_lnum);
            }
            else
            {
                LapinerTools.Steam.UI.SteamLeaderboardsUI.Instance.DownloadScoresAroundUser(m_leaderboardName + _lnum.ToString(), 9);
            }
        }
    }
    public void RankOpenBtn()
    {
        for (int i = 0; i < m_UploadCheck.Length; i++)
        {
            m_UploadCheck[i] = false;
        }

        LeaderBtn(0);
    }
    public void UploadScoreBtn(int _lnum)
    {
        int _score = 0;
        int _idx = 0;
        // Keeps the highest Score among this leader's records not yet marked Upload; the strict
        // comparison keeps the first of equal scores. Example: unsent scores 120, 300, 300 leave
        // _idx on the first 300.
        for (int i = 0; i < SaveData.Instance.m_SaveData.List_GameRecord.Count; i++)
        {
            if (!SaveData.Instance.m_SaveData.List_GameRecord[i].Upload)
            {
                if (SaveData.Instance.m_SaveData.List_GameRecord[i].PlayerNum == _lnum)
                {
                    if (_score < SaveData.Instance.m_SaveData.List_GameRecord[i].Score)
                    {
                        _score = SaveData.Instance.m_SaveData.List_GameRecord[i].Score;
                        _idx = i;
                    }
                }
            }
        }
        // Skips the upload when no record has a positive score, and then only downloads.
        if (_score != 0)
        {
            LapinerTools.Steam.UI.SteamLeaderboardsUI.UploadScore(m_leaderboardName + _lnum.ToString(), _score, p_leaderboardArgs =>
            {
                // The record is marked uploaded and saved only if the callback runs while the
                // leaderboard UI instance still exists.
                if (LapinerTools.Steam.UI.SteamLeaderboardsUI.Instance != null)
                {
                    SaveData.Instance.m_SaveData.List_GameRecord[_idx].Upload = true;
                    SaveData.Instance.Save();
                    LapinerTools.Steam.UI.SteamLeaderboardsUI.Instance.DownloadScoresAroundUser(m_leaderboardName + _lnum.ToString(), 9);
                }
            });
        }
        else
        {
            LapinerTools.Steam.UI.SteamLeaderboardsUI.Instance.DownloadScoresAroundUser(m_leaderboardName + _lnum.ToString(), 9);
        }
    }
}
