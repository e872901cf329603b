/*
 * Shows a treasure box that can be clicked for a reward and expires after a set time.
 * ShowUpRewardBox animates the box in and InitRewardBox places it at once; both end in the
 * DeleteRewardBox countdown, which drives the left or right edge alarm while the box is off
 * camera, then removes the box from List_RewardBoxUI and hands it to Pool_RewardBox. Corhandle
 * holds whichever of the show-up or countdown coroutines is running, so one kill stops either
 * phase. A click goes through OnMouseUp to TreasureBoxBtn, which stops the countdown and starts
 * TreasureBoxBtnC. That coroutine pools the box at once, waits until the deck and screen are free,
 * then opens the reward list for the box's level.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class RewardBoxUI : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer m_Spr;
    [SerializeField]
    private GameObject Obj_AllEffect;
    /// <summary>
    /// Turned off on click while the first tutorial box is showing.
    /// </summary>
    public GameObject Obj_TutoEffect;
    [HideInInspector]
    public Transform Tf;
    /// <summary>
    /// Cached GameObject; passed by ref to the tween helpers and handed back to the pool.
    /// </summary>
    private GameObject obj;
    [HideInInspector]
    public float m_RemainTime = 20f;
    /// <summary>
    /// Shared by BoxShowUpC and DeleteRewardBox; BoxShowUpC overwrites it with the countdown
    /// handle, so killing it stops whichever phase is current.
    /// </summary>
    private CoroutineHandle Corhandle;
    /// <summary>
    /// Click coroutine handle; killed only in GameOverSet and OnDestroy.
    /// </summary>
    private CoroutineHandle m_CorTreasureBox;
    [HideInInspector]
    public int m_Level;
    private BoxCollider2D m_Box2d;
    /// <summary>
    /// Unity calls this when the mouse is released over this object's collider.
    /// </summary>
    private void OnMouseUp()
    {
        TreasureBoxBtn();
    }
    public void ShowUpRewardBox(Vector3 pos, int level)
    {
        if (Tf == null)
        {
            obj = gameObject;
            Tf = transform;
            m_Box2d = GetComponent<BoxCollider2D>();
        }

        m_Level = level;

        // Levels other than 1 or 2 keep whatever sprite the pooled object last had.
        if(level ==1)
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/TreasureBox_Normal");
        }
        else if(level ==2)
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/TreasureBox_Rare");
        }

        // Effects stay hidden until BoxShowUpC turns them on after the 0.3 s entrance.
        Obj_AllEffect.SetActive(false);
        // Starts 0.5 units above pos and fully transparent; the 0.3 s MoveBy and FadeIn run while
        // BoxShowUpC waits the same 0.3 s.
        Tf.position = new Vector3(pos.x, pos.y + 0.5f, pos.z);
        m_Spr.color = Collector.Color_Transparent;
        Func.Instance.cocos2d.MoveBy(pos, 0.3f, ref obj);
        Func.Instance.cocos2d.FadeIn(0.3f, 1f, ref m_Spr);
        Tf.localScale = new Vector3(0.8f, 0.8f, 1f);
        gameObject.SetActive(true);
        // Stops any coroutine left from an earlier use of this pooled object, so two countdowns
        // never run on one box.
        Timing.KillCoroutines(Corhandle);
        Corhandle = Timing.RunCoroutine(BoxShowUpC());
    }
    private IEnumerator<float> BoxShowUpC()
    {
        // Waits out the entrance tween, then plays the sound, shows the effects and replaces its
        // own handle with the countdown.
        yield return Timing.WaitForSeconds(0.3f);
        GameMgr.Instance._SfxMgr.PlaySfx(62);
        Obj_AllEffect.SetActive(true);
        Corhandle = Timing.RunCoroutine(DeleteRewardBox());
    }
    /// <summary>
    /// Same setup as ShowUpRewardBox but without the entrance: exact position, full colour, effects
    /// on and sound at once, countdown started immediately.
    /// </summary>
    public void InitRewardBox(Vector3 pos, int level)
    {
        if (Tf == null)
        {
            obj = gameObject;
            Tf = transform;
            m_Box2d = GetComponent<BoxCollider2D>();
        }
        Obj_AllEffect.SetActive(true);

        m_Level = level;
        if (level == 1)
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/TreasureBox_Normal");
        }
        else if (level == 2)
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/TreasureBox_Rare");
        }
        GameMgr.Instance._SfxMgr.PlaySfx(62);
        Tf.position = pos;
        m_Spr.color = Collector.Color_Basic;
        Tf.localScale = new Vector3(0.8f, 0.8f, 1f);
        gameObject.SetActive(true);
        Timing.KillCoroutines(Corhandle);
        Corhandle = Timing.RunCoroutine(DeleteRewardBox());
    }
    private IEnumerator<float> DeleteRewardBox()
    {
        // Elapsed time from Timing.DeltaTime; with m_RemainTime 20, after 5 s the alarm receives
        // 0.25.
        float var_time = 0f;
        while (var_time < m_RemainTime)
        {
            yield return 0f;
            var_time += Timing.DeltaTime;
            // A result of 1 updates the left alarm and 2 the right; any other result hides both
            // alarms.
            if (GameMgr.Instance._ScreenScroll.InCameraCheck(Tf.position.x) == 1)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.AlarmUpdate(var_time / m_RemainTime, m_Level, Tf.position.x);
            }
            else if (GameMgr.Instance._ScreenScroll.InCameraCheck(Tf.position.x) == 2)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.AlarmUpdate(var_time / m_RemainTime, m_Level, Tf.position.x);
            }

            else
            {
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.SetActive(false);
                }
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.SetActive(false);
                }

            }
        }
        // Reached only when time runs out, because a click kills Corhandle first; the box leaves
        // the list before it is deactivated and pooled.
        GameMgr.Instance._RewardUI.List_RewardBoxUI.Remove(this);
        gameObject.SetActive(false);
        GameMgr.Instance._RewardUI.Pool_RewardBox.AddObj(gameObject);
    }
    public void TreasureBoxBtn()
    {
        // Clicks are ignored during game over, while a fixed or random event is shown, or while
        // the deck view is in use.
        if (GameMgr.Instance._EventMgr.m_GameOver || GameMgr.Instance._FixEvent.gameObject.activeSelf || GameMgr.Instance._RandEvent.Obj_Main.activeSelf
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            return;
        }
        // Stops the countdown so expiry cannot pool the box a second time.
        Timing.KillCoroutines(Corhandle);
        // An alarm is hidden only if its level matches this box, so an alarm for a box of the
        // other level stays up.
        if(GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.activeSelf)
        {
            if(GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.m_level == this.m_Level)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.SetActive(false);
            }
            
        }
        if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.activeSelf)
        {
            if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.m_level == this.m_Level)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.SetActive(false);
            }
        }
        // When the first tutorial box is active, clicking the box ends tutorial step 0.
        if (GameMgr.Instance._TutorialMgr.TutoBoxArr2[0].gameObject.activeSelf)
        {
            Obj_TutoEffect.SetActive(false);
            GameMgr.Instance._TutorialMgr.STutoExit(0, gameObject);
        }
            GameMgr.Instance._AlarmMgr.AlarmDelete(AlarmATT.Treasure);
        m_CorTreasureBox = Timing.RunCoroutine(TreasureBoxBtnC());
    }
    private IEnumerator<float> TreasureBoxBtnC()
    {
        // Level is copied first because the box is pooled on the next lines and m_Level can change
        // if the pooled object is shown again before the wait below ends.
        int level = m_Level;
        GameMgr.Instance._RewardUI.List_RewardBoxUI.Remove(this);
        Timing.KillCoroutines(Corhandle);
        obj.SetActive(false);
        GameMgr.Instance._RewardUI.Pool_RewardBox.AddObj(obj);
        // Waits frame by frame while any deck, event, scroll-lock or deck-view condition is busy.
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance._FixEvent.gameObject.activeSelf
            || GameMgr.Instance._ScreenScroll.LockCheck() || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        // While 82 stays in List_CorCheck, RewardCardUI.SetCardC keeps waiting, because it needs
        // that list to be empty.
        GameMgr.Instance._CurDeck.List_CorCheck.Add(82);
        GameMgr.Instance._RewardUI.m_RewardList.RewardListSet(level);
        GameMgr.Instance.SelectOfShowCardID = 0;
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
        }
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(300);
        GameMgr.Instance.UI_ExitException = true;
        GameMgr.Instance._SfxMgr.PlaySfx(61);
        GameMgr.Instance._RewardUI.m_RewardList.transform.SetAsLastSibling();
        GameMgr.Instance._RewardUI.m_RewardList.gameObject.SetActive(true);
        GameMgr.Instance._RewardUI.m_RewardList.Img_Fade.enabled = true;
        // The time scale is set to zero only after the reward list is active and on top.
        Func.Instance.SetTimeScale(0f);
    }
    public void GameOverSet()
    {
        // Stops both coroutines and leaves the box as it is.
        Timing.KillCoroutines(Corhandle);
        Timing.KillCoroutines(m_CorTreasureBox);
    }
    private void OnDestroy()
    {
        // MEC coroutines are not tied to the object's lifetime, so they are killed here.
        Timing.KillCoroutines(Corhandle);
        Timing.KillCoroutines(m_CorTreasureBox);
    }
}
