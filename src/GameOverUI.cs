/*
 * Builds the end-of-run results panel for a win or a loss and moves the current leader along a
 * three-stage score gauge. Init must run first: it hides or blanks every element, picks the leader
 * illustration and sets the win or loss layout. GameOverSet then fills in the run statistics,
 * computes m_Score and predicts which cards the new score unlocks. It starts ShowUpUIC, which
 * fades the panel in and chains into UpdateGaugeC; that routine animates the gauge, writes score
 * and level back to SaveData and only then makes the OK button clickable. OKBtn unlocks leaders,
 * achievements and cards, saves, and leads to the card-unlock view, the credits or the title
 * scene.
 */
using MEC;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour {

    [SerializeField]
    private CardUnlock m_CardUnlock;

    [SerializeField]
    private SkeletonGraphic Img_Ghost;
    [SerializeField]
    private Image Img_Fade;

    [SerializeField]
    private Image Img_Gauge;
    [SerializeField]
    private Image Img_Line;
    [SerializeField]
    private Text Txt_LoseTitle;
    [SerializeField]
    private Text Txt_WinTitle;
    [SerializeField]
    private Text Txt_WinEnding;
    [SerializeField]
    private Text Txt_LoseEnding;

    [SerializeField]
    private Text Txt_TimeLabel;
    [SerializeField]
    private Text Txt_TimeValue;

    [SerializeField]
    private Text Txt_WaveNum;

    [SerializeField]
    private Text Txt_KillLabel;
    [SerializeField]
    private Text Txt_KillNum;
    [SerializeField]
    private Text Txt_KillPoint;

    [SerializeField]
    private Text Txt_CardLabel;
    [SerializeField]
    private Text Txt_CardNum;
    [SerializeField]
    private Text Txt_CardPoints;

    [SerializeField]
    private Text Txt_BuildingLabel;
    [SerializeField]
    private Text Txt_BuildingNum;
    [SerializeField]
    private Text Txt_BuildingPoints;

    [SerializeField]
    private Text Txt_PointLabel;
    [SerializeField]
    private Text Txt_Points;

    /// <summary>
    /// Txt_Level, Img_LevelIcon and Outl_Level are walked with one shared index, so the two other
    /// arrays need at least as many entries as Txt_Level.
    /// </summary>
    [SerializeField]
    private Text[] Txt_Level;
    [SerializeField]
    private Image[] Img_LevelIcon;
    [SerializeField]
    private Outline[] Outl_Level;

    [SerializeField]
    private Image Img_GaugeFrame;
    [SerializeField]
    private Text Txt_GaugeValue;

    [SerializeField]
    private Image Img_OKBtn;
    [SerializeField]
    private Text Txt_OKBtn;

    [SerializeField]
    private Image Img_IconBack;
    [SerializeField]
    private Image Img_Icon;
    [SerializeField]
    private Image Img_IconFrame;

    /// <summary>
    /// The text of these unit labels is appended after the kill, build and card counts in
    /// GameOverSet.
    /// </summary>
    [SerializeField]
    private Text Txt_KillNumUnit;
    [SerializeField]
    private Text Txt_BuildNUmUnit;
    [SerializeField]
    private Text Txt_CardNumUnit;

    /// <summary>
    /// Hidden in the inspector but public. GameOverSet sets it and UpdateGaugeC reads it as the
    /// number of one-point gauge steps to play.
    /// </summary>
    [HideInInspector]
    public int m_Score;

    StringBuilder str_Score = new StringBuilder();

    /// <summary>
    /// Card ids unlocked by this run. It is filled by GameOverSet's level checks or by OKBtn's
    /// leader unlocks and handed to m_CardUnlock when not empty.
    /// </summary>
    List<int> List_Unlock = new List<int>();

    /// <summary>
    /// Set in OKBtn once saving and the next screen have started. Further presses of the loss path
    /// then do nothing.
    /// </summary>
    bool SceneLoadCheck;
    /// <summary>
    /// Cleared by the first OKBtn press after a win, so the next press runs the loss-style save and
    /// exit path.
    /// </summary>
    bool m_Win;
    // Use this for initialization

    public void Init(bool win)
    {
        // Resets per-run state, so the panel can be shown again without old unlocks or a stale
        // guard flag.
        m_Win = win;

        SceneLoadCheck = false;
        str_Score.Remove(0, str_Score.Length);
        List_Unlock.Clear();

        Img_IconBack.color = Collector.Color_Transparent;

        if (SaveData.LeaderIndex == LeaderKind.Merchant)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Illust_Merchant");
        }
        else if (SaveData.LeaderIndex == LeaderKind.General)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Illust_General");
        }
        else if (SaveData.LeaderIndex == LeaderKind.Builder)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Illust_Architect");
        }
        else if (SaveData.LeaderIndex == LeaderKind.Scientist)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Illust_Scientist");
        }

        Img_Icon.color = Collector.Color_Transparent;
        Img_IconFrame.color = Collector.Color_Transparent;

        Img_Ghost.color = Collector.Color_Transparent;

        Img_Fade.color = new Color(0, 0, 0, 0);
        // On a win the panel is moved 470 units left and the fade is narrowed to 1000 wide at x
        // -100, while ShowUpUIC pans the camera. SetWinPos later restores the fade to full screen.
        if (win)
        {
            transform.localPosition = new Vector3(-470, 0, 0);

            Img_Fade.rectTransform.sizeDelta = new Vector2(1000, 1080);
            Img_Fade.transform.localPosition = new Vector3(-100, 0, Img_Fade.transform.localPosition.z);

            Img_Ghost.gameObject.SetActive(false);

            // These elements pass their current color through GetNoAlphaColor instead of taking
            // Color_Transparent, so their inspector tint is kept as the fade's starting color.
            Txt_WinTitle.color = Func.Instance._collector.GetNoAlphaColor(Txt_WinTitle.color);
            Txt_WinEnding.color = Func.Instance._collector.GetNoAlphaColor(Txt_WinEnding.color);


            Txt_WinTitle.gameObject.SetActive(true);
            Txt_WinEnding.gameObject.SetActive(true);
            Txt_LoseTitle.gameObject.SetActive(false);
            Txt_LoseEnding.gameObject.SetActive(false);
        }
        else
        {
            Txt_WinTitle.gameObject.SetActive(false);
            Txt_WinEnding.gameObject.SetActive(false);
            Txt_LoseTitle.gameObject.SetActive(true);
            Txt_LoseEnding.gameObject.SetActive(true);

            Img_Ghost.gameObject.SetActive(true);

            Txt_LoseTitle.color = Collector.m_Col_Red;

            Txt_LoseTitle.color = Func.Instance._collector.GetNoAlphaColor(Txt_LoseTitle.color);
            Txt_LoseEnding.color = Func.Instance._collector.GetNoAlphaColor(Txt_LoseEnding.color);
        }


        Img_Line.color = Collector.Color_Transparent;
        Txt_LoseEnding.color = Collector.Color_Transparent;

        Txt_TimeLabel.color = Collector.Color_Transparent;
        Txt_TimeValue.color = Collector.Color_Transparent;

        Txt_WaveNum.color = Collector.Color_Transparent;

        Txt_KillLabel.color = Collector.Color_Transparent;
        Txt_KillNum.color = Collector.Color_Transparent;
        Txt_KillPoint.color = Func.Instance._collector.GetNoAlphaColor(Txt_KillPoint.color);

        Txt_CardLabel.color = Collector.Color_Transparent;
        Txt_CardNum.color = Collector.Color_Transparent;
        // Card, building and total point texts copy the kill-point color computed just above, so
        // all point lines start alike.
        Txt_CardPoints.color = Txt_KillPoint.color;

        Txt_BuildingLabel.color = Collector.Color_Transparent;
        Txt_BuildingNum.color = Collector.Color_Transparent;
        Txt_BuildingPoints.color = Txt_KillPoint.color;

        Txt_PointLabel.color = Collector.Color_Transparent;
        Txt_Points.color = Txt_KillPoint.color;

        for (int i = 0; i < Txt_Level.Length; i++)
        {
            Txt_Level[i].color = Collector.Color_Transparent;
            Img_LevelIcon[i].color = Func.Instance._collector.GetNoAlphaColor(Img_LevelIcon[i].color);
            // The level outline stays off until a full 900-point gauge is reached, in GameOverSet
            // or UpdateGaugeC.
            Outl_Level[i].enabled = false;
        }

        Img_GaugeFrame.color = Func.Instance._collector.GetNoAlphaColor(Img_GaugeFrame.color);
        Img_Gauge.color = Collector.Color_Transparent;
        // Starting fill is saved score over 900, e.g. 450 gives 0.5. GameOverSet replaces it with
        // the divisor for the leader's current level.
        Img_Gauge.fillAmount = (float)SaveData.Instance.m_SaveData.Score[(int)SaveData.LeaderIndex] / 900f;

        Txt_GaugeValue.color = Func.Instance._collector.GetNoAlphaColor(Txt_GaugeValue.color);
        Txt_GaugeValue.text = "[ " + SaveData.Instance.m_SaveData.Score[(int)SaveData.LeaderIndex] + " / 900 ]";

        // The OK button ignores clicks until UpdateGaugeC switches raycastTarget back on after the
        // gauge finishes.
        Img_OKBtn.raycastTarget = false;
        Img_OKBtn.color = Collector.Color_Transparent;
        Txt_OKBtn.color = Collector.Color_Transparent;
    }

    public void GameOverSet(bool win)
    {
        gameObject.SetActive(true);

        // Splits elapsed seconds into hours, minutes and seconds by truncation. For 3725.4 s: H=1,
        // 125.4 left so M=2, 5.4 left so S=5, shown as "1h 2m 5s".
        float result_Time = GameMgr.Instance._EventMgr.m_Time;

        int H = (int)((result_Time) / 3600);

        result_Time -= H * 3600;

        int M = (int)(result_Time / 60);

        result_Time -= M * 60;

        int S = (int)(result_Time);

        Txt_TimeValue.text = H + "h " + M + "m " + S + "s";

        Txt_WaveNum.text = "- Wave " + GameMgr.Instance._WaveMgr.m_WaveIndex + " -";

        Txt_KillNum.text = GameMgr.Instance._EventMgr.m_EnemyKillNum + Txt_KillNumUnit.text;
        // Each kill is worth 1 point, each card added 4 and each building 3. For 10 kills, 5 cards
        // and 2 buildings the total is 10+20+6=36.
        Txt_KillPoint.text = GameMgr.Instance._EventMgr.m_EnemyKillNum + " Points";

        Txt_CardNum.text = GameMgr.Instance._EventMgr.m_AddCardNum + Txt_CardNumUnit.text;
        int CardPoints = GameMgr.Instance._EventMgr.m_AddCardNum * 4;
        Txt_CardPoints.text = CardPoints + " Points";

        Txt_BuildingNum.text = GameMgr.Instance._EventMgr.m_BuildNum + Txt_BuildNUmUnit.text;
        int BuildPoints = GameMgr.Instance._EventMgr.m_BuildNum * 3;
        Txt_BuildingPoints.text = BuildPoints + " Points";

        Txt_Points.text = CardPoints + BuildPoints + GameMgr.Instance._EventMgr.m_EnemyKillNum + " Points";

        // Saved score is progress inside the current level only, because UpdateGaugeC resets it to
        // 0 each time a 300 or 600 threshold is crossed.
        int SaveScore = SaveData.Instance.m_SaveData.Score[(int)SaveData.LeaderIndex];

        // Unlike the displayed total, m_Score also adds the cheat box score, so the gauge can move
        // further than the points text shows.
        m_Score = CardPoints + BuildPoints + GameMgr.Instance._EventMgr.m_EnemyKillNum + GameMgr.Instance._EventMgr.m_CheatBox.m_CheatScore;

        // UpNum holds how many points earlier thresholds in this call have used up, so each later
        // check compares only the leftover.
        int UpNum = 0;

        int Level = SaveData.Instance.m_SaveData.Level_Hero[(int)SaveData.LeaderIndex];

        // The three checks must use the same 300/600/900 thresholds as UpdateGaugeC, so the
        // unlocks predicted here match the levels the animation actually grants.
        if (Level == 0)
        {
            Img_Gauge.fillAmount = (float)SaveScore / 300f;
            Txt_GaugeValue.text = "[ " + SaveScore + " / 300 ]";
            // With Level 0, SaveScore 250 and m_Score 700: 950 ≥ 300 unlocks set 1 (UpNum 300).
            // Then 950−300=650 ≥ 600 unlocks set 2 (UpNum 900). Then 950−900=50 < 900, so nothing
            // more.
            if (m_Score + SaveScore >= 300)
            {
                UpNum += 300;

                List_Unlock = GameMgr.Instance._DeckMgr.UnlockCard(1);

                Level++;
            }
        }

        if (Level == 1)
        {
            Img_Gauge.fillAmount = (float)SaveScore / 600f;

            // The gauge text is rewritten only when no lower level was crossed above; otherwise
            // the lower level's text stays until the animation redraws it.
            if (UpNum == 0)
            {
                Txt_GaugeValue.text = "[ " + SaveScore + " / 600 ]";
            }

            if (m_Score + SaveScore - UpNum >= 600)
            {
                if (UpNum != 0)
                {
                    // The newer level's unlocks come back from UnlockCard and the earlier ones are
                    // appended after them, so both sets reach the unlock view.
                    List<int> List_TempU = List_Unlock;
                    List_Unlock = GameMgr.Instance._DeckMgr.UnlockCard(2);
                    for (int i = 0; i < List_TempU.Count; i++)
                    {
                        List_Unlock.Add(List_TempU[i]);
                    }
                }
                else
                {
                    List_Unlock = GameMgr.Instance._DeckMgr.UnlockCard(2);
                }

                UpNum += 600;

                Level++;
            }
        }

        if (Level == 2)
        {
            if (SaveScore >= 900)
            {
                Outl_Level[0].enabled = true;
            }
            Img_Gauge.fillAmount = (float)SaveScore / 900f;

            if (UpNum == 0)
            {
                Txt_GaugeValue.text = "[ " + SaveScore + " / 900 ]";
            }

            // Crossing 900 at level 2 unlocks set 3 but raises neither Level nor UpNum; level 2 is
            // the top stage.
            if (m_Score + SaveScore - UpNum >= 900)
            {
                if (UpNum != 0)
                {
                    List<int> List_TempU = List_Unlock;
                    List_Unlock = GameMgr.Instance._DeckMgr.UnlockCard(3);
                    for (int i = 0; i < List_TempU.Count; i++)
                    {
                        List_Unlock.Add(List_TempU[i]);
                    }
                }
                else
                {
                    List_Unlock = GameMgr.Instance._DeckMgr.UnlockCard(3);
                }
            }
        }

        // Zero entries are dropped, so a result holding only zeros counts as no unlock in the
        // Count checks of OKBtn and SetWinPos.
        List_Unlock.RemoveAll(s => s == 0);
        Timing.RunCoroutine(ShowUpUIC(win));
    }

    IEnumerator<float> ShowUpUIC(bool win)
    {
        // The background fade starts at once. The 2.7 s wait below lets it and, on a win, the
        // camera pan finish before the rest appears.
        Func.Instance.cocos2d.FadeIn(2.5f, 1f, ref Img_Fade);

        if (win)
        {
            Img_OKBtn.transform.localPosition = new Vector3(450, -470, 0);
            GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(-3.9f, 0), 2.5f);
        }

        yield return Timing.WaitForSeconds(2.7f);

        if (!win)
        {
            // On a loss the camera zoom is reset and LettereReset runs only after the fade, while
            // the screen is covered.
            Camera.main.orthographicSize = 5.4f;
            GameMgr.Instance._EventMgr.m_GOevent.LettereReset();
        }

        // The FadeIn calls below are started one after another without waiting, so all these
        // elements fade in together.
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Line);

        if (Txt_LoseTitle.gameObject.activeSelf)
        {
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_LoseEnding);
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_LoseTitle);
        }

        if (Txt_WinTitle.gameObject.activeSelf)
        {
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_WinEnding);
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_WinTitle);
        }

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_TimeLabel);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_TimeValue);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_WaveNum);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_KillLabel);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_KillNum);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_KillPoint);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_CardLabel);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_CardNum);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_CardPoints);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_BuildingLabel);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_BuildingNum);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_BuildingPoints);

        for (int i = 0; i < Txt_Level.Length; i++)
        {
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Level[i]);
            Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_LevelIcon[i]);
        }

        // The ghost is faded in both cases, but Init deactivates it on a win, so it only shows
        // after a loss.
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Ghost);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_PointLabel);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Points);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_GaugeFrame);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Gauge);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_GaugeValue);

        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_IconBack);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Icon);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_IconFrame);

        // Waits 1 s for the fades to complete before the gauge starts counting.
        yield return Timing.WaitForSeconds(1.0f);

        Timing.RunCoroutine(UpdateGaugeC(2f));
    }

    IEnumerator<float> UpdateGaugeC(float time)
    {
        // Works on a local copy of the saved score and level and writes both back only after the
        // loop ends.
        int SaveScore = SaveData.Instance.m_SaveData.Score[(int)SaveData.LeaderIndex];
        int i = 0;
        int spdIndex = 0;

        bool speed;

        int Grade = SaveData.Instance.m_SaveData.Level_Hero[(int)SaveData.LeaderIndex];

        // Scores under 50 wait after every point; larger scores wait after every third point, e.g.
        // 90 points take 30 waits.
        if (m_Score >= 50)
        {
            speed = false;
        }
        else
        {
            speed = true;
        }

        // Each pass moves the gauge one point until m_Score points are spent. Only level 2 can
        // reach 900 and stop the loop early, because levels 0 and 1 reset to 0 at their
        // thresholds.
        while (i != m_Score && SaveScore < 900)
        {
            i++;

            if (Grade == 0)
            {
                SaveScore++;

                Txt_GaugeValue.text = "[ " + SaveScore + " / 300 ]";
                Img_Gauge.fillAmount = (float)SaveScore / 300f;

                // Reaching 300 empties the gauge and moves on to the 600 stage. Any leftover
                // points keep counting from 0 there.
                if (SaveScore >= 300)
                {
                    SaveScore = 0;
                    Grade++;
                }
            }
            else if (Grade == 1)
            {
                SaveScore++;

                Txt_GaugeValue.text = "[ " + SaveScore + " / 600 ]";
                Img_Gauge.fillAmount = (float)SaveScore / 600f;

                if (SaveScore >= 600)
                {
                    SaveScore = 0;
                    Grade++;
                }
            }
            else
            {
                SaveScore++;

                Txt_GaugeValue.text = "[ " + SaveScore + " / 900 ]";
                Img_Gauge.fillAmount = (float)SaveScore / 900f;

                // At 900 the first level outline is switched on, and the while condition then ends
                // the loop on its next check.
                if (SaveScore >= 900)
                {
                    if(!Outl_Level[0].enabled)
                    {
                        Outl_Level[0].enabled = true;
                    }
                }
            }

            if (speed)
            {
                yield return Timing.WaitForSeconds(0.001f);
            }
            else
            {
                spdIndex++;
                if (spdIndex == 3)
                {
                    spdIndex = 0;
                    yield return Timing.WaitForSeconds(0.001f);
                }
            }
        }

        // Only the in-memory save is changed here; OKBtn writes it to disk with Save.
        SaveData.Instance.m_SaveData.Score[(int)SaveData.LeaderIndex] = SaveScore;

        // Redraws the gauge for the final level. This also covers a loop that never ran, such as
        // m_Score 0 or a gauge already at 900.
        if (Grade == 0)
        {
            Txt_GaugeValue.text = "[ " + SaveScore + " / 300 ]";
            Img_Gauge.fillAmount = (float)SaveScore / 300f;
        }
        else if (Grade == 1)
        {
            Txt_GaugeValue.text = "[ " + SaveScore + " / 600 ]";
            Img_Gauge.fillAmount = (float)SaveScore / 600f;
        }
        else
        {
            Txt_GaugeValue.text = "[ " + SaveScore + " / 900 ]";
            Img_Gauge.fillAmount = (float)SaveScore / 900f;
        }
        SaveData.Instance.m_SaveData.Level_Hero[(int)SaveData.LeaderIndex] = Grade;

        Func.Instance.cocos2d.FadeIn(0.3f, 1f, ref Img_OKBtn);
        Func.Instance.cocos2d.FadeIn(0.3f, 1f, ref Txt_OKBtn);

        // The 0.4 s wait outlasts the button's 0.3 s fade, so it becomes clickable only once it is
        // visible.
        yield return Timing.WaitForSeconds(0.4f);

        Img_OKBtn.raycastTarget = true;
    }

    public void OKBtn()
	{
        if (!m_Win)
        {
            if (!SceneLoadCheck)
            {
                // The first leader lock clears on any finished run, the second only past wave 9
                // and the third only past wave 19.
                if (SaveData.Instance.m_SaveData.Lock_Leader[1] == true)
                {
                    SaveData.Instance.m_SaveData.Lock_Leader[1] = false;

                    // A leader card is shown through the unlock view only when no other unlock is
                    // pending, since UnlockLCard replaces List_Unlock. Otherwise its lock flag is
                    // cleared directly and no view is shown for it.
                    if (List_Unlock.Count == 0 && SaveData.Instance.m_SaveData.Lock_LeaderCard[4] == true)
                    {
                        List_Unlock = GameMgr.Instance._DeckMgr.UnlockLCard(LeaderKind.General);
                    }
                    else
                    {
                        SaveData.Instance.m_SaveData.Lock_LeaderCard[4] = false;
                    }
                }

                if (GameMgr.Instance._WaveMgr.m_WaveIndex > 9 && SaveData.Instance.m_SaveData.Lock_Leader[2] == true)
                {
                    SaveData.Instance.m_SaveData.Lock_Leader[2] = false;
                    if (List_Unlock.Count == 0 && SaveData.Instance.m_SaveData.Lock_LeaderCard[8] == true)
                    {
                        List_Unlock = GameMgr.Instance._DeckMgr.UnlockLCard(LeaderKind.Builder);
                    }
                    else
                    {
                        SaveData.Instance.m_SaveData.Lock_LeaderCard[8] = false;
                    }
                }

                if (GameMgr.Instance._WaveMgr.m_WaveIndex > 19 && SaveData.Instance.m_SaveData.Lock_Leader[3] == true)
                {
                    SaveData.Instance.m_SaveData.Lock_Leader[3] = false;
                    if (List_Unlock.Count == 0 && SaveData.Instance.m_SaveData.Lock_LeaderCard[12] == true)
                    {
                        List_Unlock = GameMgr.Instance._DeckMgr.UnlockLCard(LeaderKind.Scientist);
                    }
                    else
                    {
                        SaveData.Instance.m_SaveData.Lock_LeaderCard[12] = false;
                    }
                }

                // With Steam active, achievement 0 and the leader achievements 12 to 14 are
                // unlocked through the Steam API. Without it, the same indices are cleared in the
                // local AchievmentLock array.
                if (SteamManager.m_SteamEnable)
                {
                    if (!SteamAchievements.Instance.IsAchComplete(0))
                    {
                        SteamAchievements.Instance.UnLockAch(0);
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[1] == false)
                    {
                        if (!SteamAchievements.Instance.IsAchComplete(12))
                        {
                            SteamAchievements.Instance.UnLockAch(12);
                        }
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[2] == false)
                    {
                        if (!SteamAchievements.Instance.IsAchComplete(13))
                        {
                            SteamAchievements.Instance.UnLockAch(13);
                        }
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[3] == false)
                    {
                        if (!SteamAchievements.Instance.IsAchComplete(14))
                        {
                            SteamAchievements.Instance.UnLockAch(14);
                        }
                    }
                }
                else
                {
                    if (SaveData.Instance.m_SaveData.AchievmentLock[0] == true)
                    {
                        SaveData.Instance.m_SaveData.AchievmentLock[0] = false;
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[1] == false)
                    {
                        if (SaveData.Instance.m_SaveData.AchievmentLock[12] == true)
                        {
                            SaveData.Instance.m_SaveData.AchievmentLock[12] = false;
                        }
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[2] == false)
                    {
                        if (SaveData.Instance.m_SaveData.AchievmentLock[13] == true)
                        {
                            SaveData.Instance.m_SaveData.AchievmentLock[13] = false;
                        }
                    }
                    if (SaveData.Instance.m_SaveData.Lock_Leader[3] == false)
                    {
                        if (SaveData.Instance.m_SaveData.AchievmentLock[14] == true)
                        {
                            SaveData.Instance.m_SaveData.AchievmentLock[14] = false;
                        }
                    }
                }

                // Leader, card and achievement flags are all set before the record and save calls,
                // so they are stored in the same write.
                SaveData.Instance.SaveGameRecord();
                SaveData.Instance.Save();

                // A backup is always written while there are fewer than 3 game records. After
                // that, Random.Range(0, 10) gives 0 to 9 and values under 5 back up, a 5-in-10
                // chance.
                if (SaveData.Instance.m_SaveData.List_GameRecord.Count < 3)
                {
                    SaveData.Instance.SaveBackUp();
                }
                else
                {
                    int Rnd = UnityEngine.Random.Range(0, 10);
                    if (Rnd < 5)
                    {
                        SaveData.Instance.SaveBackUp();
                    }
                }

                // SceneLoadCheck is set on both branches, so the loss path runs once whether it
                // opens the card-unlock view or returns to the title.
                if (List_Unlock.Count != 0)
                {
                    SceneLoadCheck = true;
                    m_CardUnlock.UnlockViewInit(List_Unlock);
                }
                else
                {
                    SceneLoadCheck = true;
                    // Kills all running MEC coroutines, such as a gauge still counting. The scene
                    // load then runs as a Unity coroutine, which this call does not stop.
                    Timing.KillCoroutines();
                    StartCoroutine(LoadSceneC());
                }
            }
        }
        else
        {
            // A win press only flags the clear and opens the credits. Clearing m_Win sends the
            // next press through the save and exit path above.
            GameMgr.Instance._EventMgr.m_ClearCheck = true;

            m_Win = false;

            GameMgr.Instance._EventMgr.m_GOevent.m_CreditUI.SetCreditUI();
        }
    }

    /// <summary>
    /// Restores the fade to a centered, 3× scaled, 1920×1080 cover after the narrow win layout from
    /// Init. It returns whether card unlocks are waiting to be shown.
    /// </summary>
    public bool SetWinPos()
    {
        Img_Fade.rectTransform.sizeDelta = new Vector2(1920, 1080);
        Img_Fade.transform.localScale = new Vector3(3, 3, 1);
        Img_Fade.transform.localPosition = new Vector3(0, 0, Img_Fade.transform.localPosition.z);

        if (List_Unlock.Count != 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator LoadSceneC()
    {
        // The 0.5 s delay uses Unity's scaled time before the title scene is loaded.
        yield return new WaitForSeconds(0.5f);

        Log_Controller.Log("타이틀씬 로드");
        SceneManager.LoadScene("TitleScene");
    }
}
