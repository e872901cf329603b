/*
 * Runs a scripted first-play tutorial as a chain of Unity coroutines. Each step shows a box from
 * TutoBoxArr with text from m_TutoDB for the saved language, and usually pauses game time. It
 * lifts the UI it points at under Tf_Tuto or the box so that UI draws over the Img_Fade overlay. A
 * step advances after a realtime timeout or earlier through FadeImgBtn; steps 2, 7 and 11 stop and
 * wait for the public Tutorial3, Tutorial8 and Tutorial12. One-shot situational tips in
 * TutoBoxArr2 open through STutoActiveCheck and close through STutoExit, sharing m_CorTuto,
 * Tf_Save and SiblingIndex with the main chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 첫튜토리얼
public class TutorialMgr : MonoBehaviour
{
    #region Variable
    /// <summary>
    /// When true, RunTutorial starts nothing; TutoCorClearC sets it true once the last step's
    /// cleanup has run, so the chain can't restart.
    /// </summary>
    [Header("Tutorial 작동 여부")]
    public bool m_TutorialOff;
    /// <summary>
    /// Gates STutoActiveCheck: while true, no situational tip is offered.
    /// </summary>
    public bool m_STutoOff;

    /// <summary>
    /// Text source: sheets are picked by the language index m_snum and list rows by step or tip,
    /// and only the Script field is read.
    /// </summary>
    [SerializeField]
    public Tutorial_DB3 m_TutoDB;
    [SerializeField]
    public Image Img_Fade;
    /// <summary>
    /// Objects are reparented under this transform so they render above the fade overlay while a
    /// step points at them.
    /// </summary>
    [SerializeField]
    Transform Tf_Tuto;

    /// <summary>
    /// Indexed by step number, the same value held in m_CurTutoNum; the chain uses boxes 0 to 16,
    /// so the array needs at least 17 entries.
    /// </summary>
    [SerializeField]
    public TutoBox[] TutoBoxArr;
    /// <summary>
    /// Indexed by situational tip id, the value STutoActiveCheck receives and STutoExit uses to
    /// hide the box.
    /// </summary>
    [SerializeField]
    public TutoBox[] TutoBoxArr2;

    /// <summary>
    /// Stays -1 until Tutorial0C runs; FadeImgBtn reads it to pick which step to undo and which to
    /// start next.
    /// </summary>
    [HideInInspector]
    public int m_CurTutoNum = -1;
    /// <summary>
    /// Sized in Init to match TutoBoxArr, and entry N is set true as step N begins.
    /// </summary>
    [HideInInspector]
    public bool[] m_TutorialCheck;
    /// <summary>
    /// Entry N is set true the first time tip N is accepted, so each tip is offered at most once
    /// for the life of this component.
    /// </summary>
    [HideInInspector]
    public bool[] m_STutoCheck;

    /// <summary>
    /// False while a step's text is still typing. Each step sets it true after its typing wait, and
    /// FadeImgBtn only advances a step while it is true.
    /// </summary>
    [HideInInspector]
    public bool FadeImgBtnCheck;
    /// <summary>
    /// Written only in Init, and only when Func reports SceneLoad, as the opposite of
    /// m_TutorialOff.
    /// </summary>
    [HideInInspector]
    public bool m_TutoRunCheck;
    /// <summary>
    /// Set true while a situational tip is being shown and cleared by STutoExit or by the timeout
    /// of the repair tip.
    /// </summary>
    [HideInInspector]
    public bool m_OptionCheck;
    /// <summary>
    /// Claims the single tip slot: set when a tip is accepted and cleared on exit or when the tip's
    /// target has gone inactive. While set, STutoActiveCheck rejects every request.
    /// </summary>
    [HideInInspector]
    public bool m_STutoActCheck;

    /// <summary>
    /// Handle of whichever Unity coroutine currently drives the tutorial. FadeImgBtn, Tutorial12
    /// and STutoExit stop it before moving on, so a step's timeout branch cannot also run.
    /// </summary>
    Coroutine m_CorTuto;

    /// <summary>
    /// Handle of the MEC cleanup coroutine started after the last step; it is killed in OnDestroy.
    /// </summary>
    MEC.CoroutineHandle _corhandle;

    /// <summary>
    /// Id of the open situational tip, or -1 when none is open; STutoExit ignores exit calls
    /// carrying any other id.
    /// </summary>
    int m_CurSTuto = -1;
    /// <summary>
    /// Cleared at the start of the repair tip and set again after its first two realtime seconds,
    /// or by STutoExit for id 4.
    /// </summary>
    bool m_STutoSkipCheck = true;

    /// <summary>
    /// Original parent of the object currently lifted out of its hierarchy. Each step overwrites
    /// it, so only the most recently lifted object can be put back.
    /// </summary>
    Transform Tf_Save;
    /// <summary>
    /// Original sibling position recorded alongside Tf_Save, restored after reparenting so a lifted
    /// object returns to its slot in the draw order.
    /// </summary>
    int SiblingIndex;

    /// <summary>
    /// Time scale restored when a tip closes. Most tips store 1 here, not the value current when
    /// they opened.
    /// </summary>
    float m_SaveTimeScale;
    /// <summary>
    /// Whether screen scrolling was already locked before a tip locked it. The timed exits unlock
    /// only when it was not, so an outside lock is kept.
    /// </summary>
    bool m_ScreenLock;

    /// <summary>
    /// Object that STutoExit hides or reads for tips 0, 1 and 4; STutoActiveCheck and the tip
    /// coroutines overwrite it.
    /// </summary>
    GameObject Obj_Save;
    /// <summary>
    /// Set when the repair tip targets a wall rather than a building.
    /// </summary>
    bool m_WallCheck;

    /// <summary>
    /// Language index read from save data in Init, used as the sheet index for every script lookup.
    /// </summary>
    int m_snum;
    #endregion

    /// <summary>
    /// Registers with GameMgr during Awake, so components that look up
    /// GameMgr.Instance._TutorialMgr from their Start methods find this instance.
    /// </summary>
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_snum = SaveData.Instance.m_SaveData.LanguageIndex;
        GameMgr.Instance._TutorialMgr = this;
        // Both check arrays take their lengths from the box arrays so that a step or tip index
        // addresses the same slot in each.
        m_TutorialCheck = new bool[TutoBoxArr.Length];
        m_STutoCheck = new bool[TutoBoxArr2.Length];

        // After a scene load, Func's single TutorialOff flag overrides both inspector switches;
        // otherwise the inspector values stand.
        if (Func.Instance.SceneLoad)
        {
            m_TutorialOff = Func.Instance.TutorialOff;
            m_STutoOff = Func.Instance.TutorialOff;
            m_TutoRunCheck = (m_TutorialOff) ? false : true;
        }

        Log_Controller.Log("Tutorial Active Check : " + m_TutorialOff);
    }

    /// <summary>
    /// Click handler for the fade overlay, working in two stages. A click while a step is still
    /// typing stops the typing and sets FadeImgBtnCheck. A click once FadeImgBtnCheck is true stops
    /// the step coroutine, undoes what that step lifted, and starts the next step at once, skipping
    /// the rest of its 30 or 5 second timeout. For example, a click on step 1 after its 4 second
    /// wait returns the gold UI to Tf_Save and starts Tutorial2C.
    /// </summary>
    public void FadeImgBtn()
    {
        // The step's box must still be visible, so clicks between steps, while the next step is in
        // its lead-in delay, are ignored.
        if (FadeImgBtnCheck && TutoBoxArr[m_CurTutoNum].gameObject.activeSelf)
        {
            FadeImgBtnCheck = false;
            // Stopping the running step first keeps its timeout branch from also restoring objects
            // and starting the next step a second time.
            StopCoroutine(m_CorTuto);

            if (m_CurTutoNum == 0)
            {
                TutoBoxArr[0].gameObject.SetActive(false);
                for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                {
                    // Puts the shown cards back under the parent Tutorial0C recorded in Tf_Save.
                    GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(Tf_Save);
                }

                m_CorTuto = StartCoroutine(Tutorial1C());
            }
            else if (m_CurTutoNum == 1)
            {
                TutoBoxArr[1].gameObject.SetActive(false);
                GameMgr.Instance._GoldUI.Tf.SetParent(Tf_Save);

                m_CorTuto = StartCoroutine(Tutorial2C());
            }
            else if (m_CurTutoNum == 3)
            {
                TutoBoxArr[3].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial4C());
            }
            else if (m_CurTutoNum == 4)
            {
                TutoBoxArr[4].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial5C());
            }
            else if (m_CurTutoNum == 5)
            {
                TutoBoxArr[5].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial6C());
            }
            else if (m_CurTutoNum == 6)
            {
                TutoBoxArr[6].gameObject.SetActive(false);
                GameMgr.Instance._PopUI.Tf.SetParent(Tf_Save);

                m_CorTuto = StartCoroutine(Tutorial7C());
            }
            else if (m_CurTutoNum == 8)
            {
                // Undoes step 8: the wall UI goes back to its saved parent, and its left arrow
                // button becomes clickable again with the highlight material removed.
                Transform Tf_UI = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_UI.transform;
                Tf_UI.SetParent(Tf_Save);
                // SetParent keeps the world position by default, which changes the local z; it is
                // reset to 0 so the UI stays on its plane.
                Tf_UI.localPosition = new Vector3(Tf_UI.localPosition.x, Tf_UI.localPosition.y, 0);

                Button _btn = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_LeftDir.GetComponent<Button>();
                _btn.interactable = true;
                Image _img = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_LeftDir.GetComponent<Image>();
                _img.material = null;

                TutoBoxArr[8].gameObject.SetActive(false);
                m_CorTuto = StartCoroutine(Tutorial9C());
            }
            else if (m_CurTutoNum == 9)
            {
                TutoBoxArr[9].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial10C());
            }
            else if (m_CurTutoNum == 10)
            {
                TutoBoxArr[10].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial11C());
            }
            else if (m_CurTutoNum == 12)
            {
                TutoBoxArr[12].gameObject.SetActive(false);
                // Clears the wall highlight that Tutorial12C switched on for every ready wall.
                for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; i++)
                {
                    GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
                }

                m_CorTuto = StartCoroutine(Tutorial13C());
            }
            else if (m_CurTutoNum == 13)
            {
                TutoBoxArr[13].gameObject.SetActive(false);

                m_CorTuto = StartCoroutine(Tutorial14C());
            }
            else if (m_CurTutoNum == 14)
            {
                // Returns the draw button to the parent and sibling slot Tutorial13C recorded;
                // Tutorial14C had moved it from box 13 into box 14.
                GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetParent(Tf_Save);
                GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetSiblingIndex(SiblingIndex);

                TutoBoxArr[14].gameObject.SetActive(false);
                m_CorTuto = StartCoroutine(Tutorial15C());
            }
            else if (m_CurTutoNum == 15)
            {
                // Returns the hero ability UI to the slot recorded by Tutorial15C.
                GameMgr.Instance._HeroAbility.Tf.SetParent(Tf_Save);
                GameMgr.Instance._HeroAbility.Tf.SetSiblingIndex(SiblingIndex);

                TutoBoxArr[15].gameObject.SetActive(false);
                m_CorTuto = StartCoroutine(Tutorial16C());
            }
            else if (m_CurTutoNum == 16)
            {
                // Final step skipped by click: this repeats the end of Tutorial16C, restoring
                // scrolling, removing the overlay, showing all cards, resuming time at 1 and
                // starting the MEC cleanup.
                TutoBoxArr[16].gameObject.SetActive(false);

                GameMgr.Instance._ScreenScroll.ScreenUnlock(0);

                Img_Fade.gameObject.SetActive(false);
                for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                {
                    GameMgr.Instance._CurDeck.ShowCardList[i].SetState(CardState.Show);
                }
                // Releases the deck draw flag here as well, in case the chain reached this point
                // without Tutorial13C clearing it.
                GameMgr.Instance._CurDeck.m_DrawBtnCheck = false;

                Func.Instance.SetTimeScale(1.0f);

                _corhandle = MEC.Timing.RunCoroutine(TutoCorClearC());
            }
        }
        else if(m_CurTutoNum >= 0 && TutoBoxArr[m_CurTutoNum].gameObject.activeSelf)
        {
            FadeImgBtnCheck = true;
            TutoBoxArr[m_CurTutoNum].TypingStop();
        }
    }

    /// <summary>
    /// Only index 0 starts anything, and only while the tutorial is on; the chain then advances by
    /// itself.
    /// </summary>
    public void RunTutorial(int Index)
    {
        if (!m_TutorialOff && Index == 0)
        {
            m_CorTuto = StartCoroutine(Tutorial0C());
        }
    }

    // 게임시작
    IEnumerator Tutorial0C()
    {
        Log_Controller.Log("튜토리얼1 작동");
        m_CurTutoNum = 0;
        m_TutorialCheck[0] = true;
        // Set on the deck for the opening part of the tutorial; Tutorial13C and the final cleanup
        // clear it again.
        GameMgr.Instance._CurDeck.m_DrawBtnCheck = true;

        // 연출 대기시간
        yield return new WaitForSecondsRealtime(0.5f);
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(190);
        Img_Fade.gameObject.SetActive(true);

        // Records the first card's parent as the single return parent for all shown cards, so the
        // cards are expected to share one parent.
        Tf_Save = GameMgr.Instance._CurDeck.ShowCardList[0].m_Tf.parent;
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(Tf_Tuto);
        }

        // Text row equals the step index for steps 0 to 15. The typing time passed next matches
        // the wait that follows, so the click that advances becomes available once the text has
        // finished.
        TutoBoxArr[0].DescriptSet(m_TutoDB.sheets[m_snum].list[0].Script);
        TutoBoxArr[0].gameObject.SetActive(true);
        TutoBoxArr[0].SetTyping(4.0f, true);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        TutoBoxArr[0].gameObject.SetActive(false);
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(Tf_Save);
        }

        FadeImgBtnCheck = false;
        m_CorTuto = StartCoroutine(Tutorial1C());
    }

    System.Collections.IEnumerator Tutorial1C()
    {
        Log_Controller.Log("튜토리얼2 작동");
        m_CurTutoNum = 1;
        m_TutorialCheck[1] = true;

        yield return new WaitForSecondsRealtime(0.5f);
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(191);

        // Step 1 lifts the gold UI; Tf_Save now points at its parent, no longer at the cards'
        // parent.
        Tf_Save = GameMgr.Instance._GoldUI.Tf.parent;
        GameMgr.Instance._GoldUI.Tf.SetParent(Tf_Tuto);

        TutoBoxArr[1].DescriptSet(m_TutoDB.sheets[m_snum].list[1].Script);
        TutoBoxArr[1].gameObject.SetActive(true);
        TutoBoxArr[1].SetTyping(4.0f, true);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        TutoBoxArr[1].gameObject.SetActive(false);
        GameMgr.Instance._GoldUI.Tf.SetParent(Tf_Save);

        FadeImgBtnCheck = false;
        m_CorTuto = StartCoroutine(Tutorial2C());

    }

    /// <summary>
    /// Step 2 has no timeout and no click path: it pauses the tax system, lifts card 2 into box 2,
    /// marks that card with the Tuto state and a green line, and ends. The chain continues only
    /// when Tutorial3 is called. At least three shown cards are needed.
    /// </summary>
    System.Collections.IEnumerator Tutorial2C()
    {
        Log_Controller.Log("튜토리얼3 작동");
        m_CurTutoNum = 2;
        m_TutorialCheck[2] = true;

        yield return new WaitForSecondsRealtime(0.5f);

        GameMgr.Instance._GoldUI.PauseTaxSystem();
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(192);

        Tf_Save = GameMgr.Instance._CurDeck.ShowCardList[2].m_Tf.parent;
        SiblingIndex = GameMgr.Instance._CurDeck.ShowCardList[2].m_Tf.GetSiblingIndex();
        GameMgr.Instance._CurDeck.ShowCardList[2].m_Tf.SetParent(TutoBoxArr[2].transform);
        // First sibling draws first in UI order, so the box's own children appear on top of the
        // lifted card.
        GameMgr.Instance._CurDeck.ShowCardList[2].m_Tf.SetAsFirstSibling();

        GameMgr.Instance._CurDeck.ShowCardList[2].SetState(CardState.Tuto);
        GameMgr.Instance._CurDeck.ShowCardList[2].SetLine(CardLine.Green);

        TutoBoxArr[2].DescriptSet(m_TutoDB.sheets[m_snum].list[2].Script);
        TutoBoxArr[2].gameObject.SetActive(true);
        TutoBoxArr[2].SetTyping(4.0f, false);
    }

    /// <summary>
    /// External entry that resumes the chain after step 2; the tax system paused there is resumed
    /// in Tutorial3C.
    /// </summary>
    public void Tutorial3()
    {
        Log_Controller.Log("튜토리얼4 작동");

        m_CorTuto = StartCoroutine(Tutorial3C());
    }

    System.Collections.IEnumerator Tutorial3C()
    {
        GameMgr.Instance._GoldUI.ResumeTaxSystem();

        // Waits up to 3 unscaled seconds for the right wave alarm to appear by itself, then forces
        // it active either way. For example, if the alarm never shows, the loop runs about 3
        // seconds of frames and exits.
        float time = 0;
        while(!GameMgr.Instance._WaveMgr.m_WaveAlarm_right.gameObject.activeSelf && time < 3.0f)
        {
            time += Time.unscaledDeltaTime;
            // unscaledDeltaTime lets the 3 second limit elapse even when the time scale is 0.
            yield return new WaitForEndOfFrame();
        }
        GameMgr.Instance._WaveMgr.m_WaveAlarm_right.gameObject.SetActive(true);

        Img_Fade.gameObject.SetActive(true);
        Func.Instance.SetTimeScale(0.0f);

        m_CurTutoNum = 3;
        m_TutorialCheck[3] = true;

        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(193);

        TutoBoxArr[3].DescriptSet(m_TutoDB.sheets[m_snum].list[3].Script);
        TutoBoxArr[3].gameObject.SetActive(true);
        TutoBoxArr[3].SetTyping(4.0f, true);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[3].gameObject.SetActive(false);
        m_CorTuto = StartCoroutine(Tutorial4C());
    }

    System.Collections.IEnumerator Tutorial4C()
    {
        // When the alarm gauge is already full, the alarm that Tutorial3C forced on is hidden
        // again.
        if (GameMgr.Instance._WaveMgr.m_WaveAlarm_right.Img_Gauge.fillAmount == 1.0f)
        {
            GameMgr.Instance._WaveMgr.m_WaveAlarm_right.gameObject.SetActive(false);
        }

        Log_Controller.Log("튜토리얼5 작동");
        m_CurTutoNum = 4;
        m_TutorialCheck[4] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(194);

        TutoBoxArr[4].DescriptSet(m_TutoDB.sheets[m_snum].list[4].Script);
        TutoBoxArr[4].gameObject.SetActive(true);
        TutoBoxArr[4].SetTyping(2.0f, true);

        // Only cards of type Army are lifted. Tf_Save is taken from card 0's parent on the
        // assumption that the Army cards share that parent.
        Tf_Save = GameMgr.Instance._CurDeck.ShowCardList[0].m_Tf.parent;
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if(GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Army))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(Tf_Tuto);
            }
        }

        // This step uses a 2 second typing and wait instead of 4, so its longest run is 32
        // seconds.
        yield return new WaitForSecondsRealtime(2.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[4].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial5C());
    }

    System.Collections.IEnumerator Tutorial5C()
    {
        Log_Controller.Log("튜토리얼6 작동");
        m_CurTutoNum = 5;
        m_TutorialCheck[5] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(195);

        TutoBoxArr[5].DescriptSet(m_TutoDB.sheets[m_snum].list[5].Script);
        TutoBoxArr[5].gameObject.SetActive(true);
        TutoBoxArr[5].SetTyping(4.0f, true);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[5].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial6C());
    }

    System.Collections.IEnumerator Tutorial6C()
    {
        Log_Controller.Log("튜토리얼7 작동");
        // Army cards go back under Tf_Save before Tf_Save is overwritten with the pop UI's parent
        // a few lines later; reversing that order would strand the cards.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Army))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(Tf_Save);
                GameMgr.Instance._CurDeck.ShowCardList[i].ZWriteSet10();
            }
        }

        m_CurTutoNum = 6;
        m_TutorialCheck[6] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(196);

        TutoBoxArr[6].DescriptSet(m_TutoDB.sheets[m_snum].list[6].Script);
        TutoBoxArr[6].gameObject.SetActive(true);
        TutoBoxArr[6].SetTyping(4.0f, true);

        Tf_Save = GameMgr.Instance._PopUI.Tf.parent;
        GameMgr.Instance._PopUI.Tf.SetParent(Tf_Tuto);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[6].gameObject.SetActive(false);
        GameMgr.Instance._PopUI.Tf.SetParent(Tf_Save);

        m_CorTuto = StartCoroutine(Tutorial7C());
    }

    System.Collections.IEnumerator Tutorial7C()
    {
        Log_Controller.Log("튜토리얼8 작동");

        // Shifts the camera by 3.8 on x over 0.5 seconds and waits the same time before lifting
        // the card, so the card appears after the move.
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(3.8f, 0), 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);

        // Lifts only the first Army card (the loop breaks) into box 7 and sets its Tuto state.
        // Like step 2, this step has no timeout and waits for Tutorial8 to be called.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Army))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(TutoBoxArr[7].transform);
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetAsFirstSibling();
                GameMgr.Instance._CurDeck.ShowCardList[i].SetState(CardState.Tuto);
                GameMgr.Instance._CurDeck.ShowCardList[i].ZWriteSet10();

                break;
            }
        }

        m_CurTutoNum = 7;
        m_TutorialCheck[7] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(197);

        TutoBoxArr[7].DescriptSet(m_TutoDB.sheets[m_snum].list[7].Script);
        TutoBoxArr[7].gameObject.SetActive(true);
        TutoBoxArr[7].SetTyping(3.5f, false);
    }

    /// <summary>
    /// External entry that resumes the chain after step 7.
    /// </summary>
    public void Tutorial8()
    {
        Log_Controller.Log("튜토리얼9 작동");

        m_CorTuto = StartCoroutine(Tutorial8C());
    }

    System.Collections.IEnumerator Tutorial8C()
    {
        // m_CurTutoNum is still 7 during this 1.5 second lead-in, and becomes 8 only after the
        // wall UI has been lifted, so a click can't undo step 8 before it is set up.
        yield return new WaitForSecondsRealtime(1.5f);
        Func.Instance.SetTimeScale(0.0f);

        m_TutorialCheck[8] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(198);

        TutoBoxArr[8].DescriptSet(m_TutoDB.sheets[m_snum].list[8].Script);
        TutoBoxArr[8].gameObject.SetActive(true);
        TutoBoxArr[8].SetTyping(4.0f, true);
        // Always targets wall index 1 of the building manager; its UI and HP display are switched
        // on before the UI is moved into box 8.
        GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.OnCheck();
        GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.HP_OnCheck();

        Transform Tf_UI = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_UI.transform;
        Tf_Save = Tf_UI.parent;
        Tf_UI.SetParent(TutoBoxArr[8].transform);
        Tf_UI.localPosition = new Vector3(Tf_UI.localPosition.x, Tf_UI.localPosition.y, 0);


        Button _btn = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_LeftDir.GetComponent<Button>();
        // The left arrow is made unclickable and highlighted, so it draws attention without being
        // usable during the step.
        _btn.interactable = false;
        Image _img = GameMgr.Instance._BuildingMgr.List_Wall[1].m_WallUI.Obj_LeftDir.GetComponent<Image>();
        _img.material = Func.Instance._collector.Mat_Highlight;

        m_CurTutoNum = 8;

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        // Timeout path: besides restoring the button and parent, it also hides the arrow button.
        _btn.interactable = true;
        _btn.gameObject.SetActive(false);
        Tf_UI.SetParent(Tf_Save);
        Tf_UI.localPosition = new Vector3(Tf_UI.localPosition.x, Tf_UI.localPosition.y, 0);
        _img.material = null;

        FadeImgBtnCheck = false;
        TutoBoxArr[8].gameObject.SetActive(false);

        // Tutorial9 replaces m_CorTuto; this coroutine ends right after, so nothing is left
        // holding the old handle.
        Tutorial9();
    }

    public void Tutorial9()
    {
        m_CorTuto = StartCoroutine(Tutorial9C());
    }

    System.Collections.IEnumerator Tutorial9C()
    {
        Log_Controller.Log("튜토리얼10 작동");
        // Unlike most steps, the step number is set before the lead-in delay, so FadeImgBtn treats
        // this as step 9 during the 1.5 second wait even though box 9 is still hidden.
        m_CurTutoNum = 9;

        yield return new WaitForSecondsRealtime(1.5f);
        Func.Instance.SetTimeScale(0.0f);

        m_TutorialCheck[9] = true;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(195);

        TutoBoxArr[9].DescriptSet(m_TutoDB.sheets[m_snum].list[9].Script);
        TutoBoxArr[9].gameObject.SetActive(true);
        TutoBoxArr[9].SetTyping(4.0f, true);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[9].gameObject.SetActive(false);
        m_CorTuto = StartCoroutine(Tutorial10C());
    }

    System.Collections.IEnumerator Tutorial10C()
    {
        Func.Instance.SetTimeScale(0.0f);
        Log_Controller.Log("튜토리얼11 작동");

        m_CurTutoNum = 10;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(196);

        TutoBoxArr[10].DescriptSet(m_TutoDB.sheets[m_snum].list[10].Script);
        TutoBoxArr[10].gameObject.SetActive(true);
        TutoBoxArr[10].SetTyping(5.0f, true);

        // Lifts the first Build card into box 10. It is not put back at this step's end, because
        // Tutorial11C takes the same card into box 11.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Build))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(TutoBoxArr[10].transform);
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetAsFirstSibling();
                GameMgr.Instance._CurDeck.ShowCardList[i].ZWriteSet10();

                break;
            }
        }

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(30);
        FadeImgBtnCheck = false;
        TutoBoxArr[10].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial11C());
    }

    /// <summary>
    /// Step 11 has no click path or restore: it shows box 11, gives the first Build card the Tuto
    /// state, moves the camera and idles for 8 seconds. The chain continues only when Tutorial12 is
    /// called, which stops this coroutine.
    /// </summary>
    System.Collections.IEnumerator Tutorial11C()
    {
        Log_Controller.Log("튜토리얼12 작동");

        m_CurTutoNum = 11;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(199);

        TutoBoxArr[11].DescriptSet(m_TutoDB.sheets[m_snum].list[11].Script);
        TutoBoxArr[11].gameObject.SetActive(true);
        TutoBoxArr[11].SetTyping(4.0f, false);

        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Build))
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetParent(TutoBoxArr[11].transform);
                GameMgr.Instance._CurDeck.ShowCardList[i].m_Tf.SetAsFirstSibling();

                GameMgr.Instance._CurDeck.ShowCardList[i].SetState(CardState.Tuto);
                GameMgr.Instance._CurDeck.ShowCardList[i].ZWriteSet10();

                break;
            }
        }

        // A zero move vector is passed with a 0.5 second duration, both directly from the call.
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(0, 0), 0.5f);
        yield return new WaitForSecondsRealtime(8f);
    }

    /// <summary>
    /// Stops the idle step 11 coroutine and hides its box before starting step 12.
    /// </summary>
    public void Tutorial12()
    {
        Log_Controller.Log("튜토리얼13 작동");
        StopCoroutine(m_CorTuto);
        TutoBoxArr[11].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial12C());
    }

    System.Collections.IEnumerator Tutorial12C()
    {
        // Time runs at 1 for 3 seconds between the two ShowOffAllTile calls. The set to 0 and back
        // to 1 leaves the game running through this step, and the step's timeout is 5 seconds, not
        // 30.
        Func.Instance.SetTimeScale(1.0f);
        GameMgr.Instance._GroundTileMgr.ShowOffAllTile();
        yield return new WaitForSecondsRealtime(3.0f);
        GameMgr.Instance._GroundTileMgr.ShowOffAllTile();
        Func.Instance.SetTimeScale(0.0f);

        m_CurTutoNum = 12;
        Func.Instance.SetTimeScale(1.0f);
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(190);

        TutoBoxArr[12].DescriptSet(m_TutoDB.sheets[m_snum].list[12].Script);
        TutoBoxArr[12].gameObject.SetActive(true);
        TutoBoxArr[12].SetTyping(4.0f, true);

        // Moves the camera by 11 on x and highlights every ready wall; both the timeout and
        // FadeImgBtn turn the highlights off.
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(11, 0), 0.5f);
        for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; i++)
        {
            GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(true);
        }

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(5);

        FadeImgBtnCheck = false;
        TutoBoxArr[12].gameObject.SetActive(false);
        for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; i++)
        {
            GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
        }

        m_CorTuto = StartCoroutine(Tutorial13C());
    }

    System.Collections.IEnumerator Tutorial13C()
    {
        Log_Controller.Log("튜토리얼14 작동");
        Func.Instance.SetTimeScale(1.0f);
        m_CurTutoNum = 13;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(192);

        TutoBoxArr[13].DescriptSet(m_TutoDB.sheets[m_snum].list[13].Script);
        TutoBoxArr[13].gameObject.SetActive(true);
        TutoBoxArr[13].SetTyping(5f, true);

        // Records where the draw button lives before lifting it. Tutorial14C and FadeImgBtn step
        // 14 rely on these two values to put it back, so no other step may overwrite them in
        // between.
        Tf_Save = GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.parent;
        SiblingIndex = GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.GetSiblingIndex();
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetParent(TutoBoxArr[13].transform);
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetAsFirstSibling();

        // Clears the deck's draw flag that Tutorial0C set.
        GameMgr.Instance._CurDeck.m_DrawBtnCheck = false;

        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = false;
        TutoBoxArr[13].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial14C());
    }

    System.Collections.IEnumerator Tutorial14C()
    {
        // Pauses the game again; Tutorial12C and Tutorial13C had left it running at 1.
        Func.Instance.SetTimeScale(0.0f);
        Log_Controller.Log("튜토리얼15 작동");
        m_CurTutoNum = 14;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(196);

        TutoBoxArr[14].DescriptSet(m_TutoDB.sheets[m_snum].list[14].Script);
        TutoBoxArr[14].gameObject.SetActive(true);
        TutoBoxArr[14].SetTyping(5f, true);

        // The draw button moves from box 13 into box 14 without passing back through its original
        // parent.
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetParent(TutoBoxArr[14].transform);
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetAsFirstSibling();

        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = false;
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetParent(Tf_Save);
        GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.SetSiblingIndex(SiblingIndex);

        TutoBoxArr[14].gameObject.SetActive(false);


        m_CorTuto = StartCoroutine(Tutorial15C());
    }

    System.Collections.IEnumerator Tutorial15C()
    {
        Log_Controller.Log("튜토리얼16 작동");

        m_CurTutoNum = 15;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(191);

        TutoBoxArr[15].DescriptSet(m_TutoDB.sheets[m_snum].list[15].Script);
        TutoBoxArr[15].gameObject.SetActive(true);
        TutoBoxArr[15].SetTyping(4.5f, true);

        // Lifts the hero ability UI and unlocks it; the unlock is not reverted when the UI is put
        // back.
        Tf_Save = GameMgr.Instance._HeroAbility.Tf.parent;
        SiblingIndex = GameMgr.Instance._HeroAbility.Tf.GetSiblingIndex();
        GameMgr.Instance._HeroAbility.Tf.SetParent(TutoBoxArr[15].transform);
        GameMgr.Instance._HeroAbility.Tf.SetAsFirstSibling();

        GameMgr.Instance._HeroAbility.m_Lock = false;

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(4.5f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = false;
        GameMgr.Instance._HeroAbility.Tf.SetParent(Tf_Save);
        GameMgr.Instance._HeroAbility.Tf.SetSiblingIndex(SiblingIndex);

        TutoBoxArr[15].gameObject.SetActive(false);

        m_CorTuto = StartCoroutine(Tutorial16C());
    }

    System.Collections.IEnumerator Tutorial16C()
    {
        Func.Instance.SetTimeScale(0.0f);
        Log_Controller.Log("튜토리얼17 작동");
        m_CurTutoNum = 16;
        GameMgr.Instance._SfxMgr.PlaySfx(13);
        GameMgr.Instance._SfxMgr.PlaySfx(199);

        // Text for this last step comes from row 22 of the sheet.
        TutoBoxArr[16].DescriptSet(m_TutoDB.sheets[m_snum].list[22].Script);
        TutoBoxArr[16].gameObject.SetActive(true);
        TutoBoxArr[16].SetTyping(5.0f, true);



        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(0, 0), 0.5f);
        yield return new WaitForSecondsRealtime(0.5f);
        // Scroll lock id 0 is released after the 0.5 second camera move finishes.
        GameMgr.Instance._ScreenScroll.ScreenUnlock(0);

        // 타이핑이 끝난 후에 대기시간
        yield return new WaitForSecondsRealtime(5.0f);
        FadeImgBtnCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(5f);
        FadeImgBtnCheck = false;
        // Every shown card is set back to Show, clearing the Tuto states set by earlier steps.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].SetState(CardState.Show);
        }
        TutoBoxArr[16].gameObject.SetActive(false);

        Img_Fade.gameObject.SetActive(false);
        Func.Instance.SetTimeScale(1.0f);

        // Remaining cleanup runs in an MEC coroutine that waits for the deck to settle before
        // finally marking the tutorial off.
        _corhandle = MEC.Timing.RunCoroutine(TutoCorClearC());
    }

    /// <summary>
    /// Requests situational tip index for target obj and returns true only when the tip is accepted
    /// and started. It rejects the request when tips are off, the game is over, a tip already holds
    /// the slot, or any tip box is visible. Obj_Save and m_CurSTuto are written before the seen
    /// check, so even a rejected repeat overwrites them. Indices 0, 1, 3 and 4 each start their own
    /// coroutine.
    /// </summary>
    public bool STutoActiveCheck(int index, GameObject obj)
    {
        if(m_STutoOff || GameMgr.Instance._EventMgr.m_GameOver || m_STutoActCheck)
        {
            return false;
        }

        for (int i = 0; i < TutoBoxArr2.Length; i++)
        {
            if (TutoBoxArr2[i].gameObject.activeSelf)
              return false;
        }

        Obj_Save = obj;

        m_CurSTuto = index;
        if (!m_STutoCheck[index])
        {
            // Marks the tip as seen and claims the slot before its coroutine runs, so a second
            // request in the same frame is rejected.
            m_STutoCheck[index] = true;
            m_STutoActCheck = true;
            if (index == 0)
            {
                m_CorTuto = StartCoroutine(STutorial8C(obj));
            }
            else if (index == 1)
            {
                m_CorTuto = StartCoroutine(STutorial9C(obj));
            }            
            else if (index == 3)
            {
                m_CorTuto = StartCoroutine(STutorial11C(obj));
            }
            else if (index == 4)
            {
                m_CorTuto = StartCoroutine(STutorial12C(obj));
            }

            return true;
        }

        return false;
    }

    System.Collections.IEnumerator STutorial8C(GameObject box)
    {
        // Polls every frame until the deck reports idle, scrolling is unlocked, the time scale is
        // exactly 1 and no swap draw is in progress, so the tip never interrupts another pause or
        // animation.
        while(!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._ScreenScroll.LockCheck() || Time.timeScale != 1.0f || GameMgr.Instance._CurDeck.SwapDrawCheck())
        {
            yield return 0;
        }

        // The target may have vanished during the wait. In that case the slot is released, but the
        // tip stays marked as seen and is not offered again.
        if(box.activeSelf)
        {
            m_OptionCheck = true;
            Log_Controller.Log("보물상자 튜토리얼 발생");

            for(int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
            }

            GameMgr.Instance._SfxMgr.PlaySfx(199);

            RewardBoxUI _ui = box.GetComponent<RewardBoxUI>();
            _ui.Obj_TutoEffect.SetActive(true);
            // Obj_Save now points at the effect object, so STutoExit for id 0 hides the effect
            // rather than the box itself.
            Obj_Save = _ui.Obj_TutoEffect;

            SpriteRenderer Spr_box = box.GetComponent<SpriteRenderer>();
            int saveeLayerID = Spr_box.sortingOrder;
            // Raises the box sprite to sorting order 160 so it shows above the overlay; STutoExit
            // sets it to 100 on close.
            Spr_box.sortingOrder = 160;

            GameMgr.Instance._ScreenScroll.CameraMoveBy(box.transform.position, 0.5f);
            m_SaveTimeScale = 1;
            Func.Instance.SetTimeScale(0.0f);
            Img_Fade.gameObject.SetActive(true);
            // Tips dim the screen with alpha 0.1; every exit path sets it back to 0.5 for the main
            // chain.
            Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.1f);

            TutoBoxArr2[0].DescriptSet(m_TutoDB.sheets[m_snum].list[18].Script);
            TutoBoxArr2[0].gameObject.SetActive(true);
            TutoBoxArr2[0].SetTyping(3, false);

            m_ScreenLock = GameMgr.Instance._ScreenScroll.LockCheck();
            // Each tip locks scrolling under its own id (71 to 75) and STutoExit unlocks by the
            // same id.
            GameMgr.Instance._ScreenScroll.ScreenScrollLock(71);

            yield return new WaitForEndOfFrame();
        }
        else
        {
            m_STutoActCheck = false;
            m_CurSTuto = -1;
        }
    }

    /// <summary>
    /// Merchant tip: after the same idle wait it activates obj itself, with no check that obj still
    /// exists or is active, then pauses the game and shows text row 19. It has no timeout and stays
    /// open until STutoExit is called with id 1.
    /// </summary>
    System.Collections.IEnumerator STutorial9C(GameObject obj)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._ScreenScroll.LockCheck() || Time.timeScale != 1.0f || GameMgr.Instance._CurDeck.SwapDrawCheck())
        {
            yield return 0;
        }

        Log_Controller.Log("상인 튜토리얼 발생");

        m_OptionCheck = true;
        obj.SetActive(true);
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
        }

        GameMgr.Instance._SfxMgr.PlaySfx(191);
        m_SaveTimeScale = 1;
        Func.Instance.SetTimeScale(0.0f);
        Img_Fade.gameObject.SetActive(true);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.1f);

        TutoBoxArr2[1].DescriptSet(m_TutoDB.sheets[m_snum].list[19].Script);
        TutoBoxArr2[1].gameObject.SetActive(true);
        TutoBoxArr2[1].SetTyping(3, false);

        m_ScreenLock = GameMgr.Instance._ScreenScroll.LockCheck();
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(72);
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(0,0), 0.5f);
    }

    /// <summary>
    /// Timed tip closing itself after 7 realtime seconds. It saves the current time scale instead
    /// of assuming 1, unlocks scrolling only if it was unlocked before, and reads sheet 0 for its
    /// text.
    /// </summary>
    System.Collections.IEnumerator STutorial10C(GameObject obj)
    {
        TutoBoxArr2[2].Tf_Effect[0].SetParent(obj.transform);
        TutoBoxArr2[2].Tf_Effect[0].localPosition = new Vector3(0f, 0.15f, 0.0f);
        TutoBoxArr2[2].Tf_Effect[0].localScale = new Vector3(1.5f, 1.0f, 1.5f);
        TutoBoxArr2[2].Tf_Effect[0].gameObject.SetActive(true);

        m_SaveTimeScale = Time.timeScale;
        Func.Instance.SetTimeScale(0.0f);
        Img_Fade.gameObject.SetActive(true);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.1f);

        TutoBoxArr2[2].DescriptSet(m_TutoDB.sheets[0].list[16].Script);
        TutoBoxArr2[2].gameObject.SetActive(true);
        TutoBoxArr2[2].SetTyping(3, true);

        m_ScreenLock = GameMgr.Instance._ScreenScroll.LockCheck();
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(0);
        GameMgr.Instance._ScreenScroll.CameraMoveBy(obj.transform.position, 0.5f);

        yield return new WaitForSecondsRealtime(7.0f);

        if (!m_ScreenLock)
        {
            GameMgr.Instance._ScreenScroll.ScreenUnlock(0);
        }
        TutoBoxArr2[2].gameObject.SetActive(false);
        TutoBoxArr2[2].Tf_Effect[0].gameObject.SetActive(false);
        Img_Fade.gameObject.SetActive(false);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.5f);
        Func.Instance.SetTimeScale(m_SaveTimeScale);
    }

    /// <summary>
    /// Repair tip, started without the idle wait. It attaches the effect to the wall's or
    /// building's repair UI and lifts that UI after 0.5 seconds. If STutoExit doesn't close it,
    /// everything is restored about 8 realtime seconds after start (0.5 + 1.5 + 6).
    /// </summary>
    System.Collections.IEnumerator STutorial11C(GameObject obj)
    {
        Log_Controller.Log("수리 튜토리얼 발생");
        m_OptionCheck = true;
        m_STutoSkipCheck = false;

        GameMgr.Instance._SfxMgr.PlaySfx(194);

        Wall t_wall = obj.GetComponent<Wall>();
        Building t_building = obj.GetComponent<Building>();
        if (t_wall != null)
        {
            TutoBoxArr2[3].Tf_Effect[0].SetParent(t_wall.m_WallUI.m_RepairUI.transform);
            TutoBoxArr2[3].Tf_Effect[0].localPosition = new Vector3(0f, 0f, 0.0f);
            TutoBoxArr2[3].Tf_Effect[0].localScale = new Vector3(1.5f, 1.0f, 1.5f);
            TutoBoxArr2[3].Tf_Effect[0].gameObject.SetActive(true);
        }
        else if(t_building != null)
        {
            TutoBoxArr2[3].Tf_Effect[0].SetParent(t_building.m_RepairUI.transform);
            TutoBoxArr2[3].Tf_Effect[0].localPosition = new Vector3(0f, 0f, 0.0f);
            TutoBoxArr2[3].Tf_Effect[0].localScale = new Vector3(1.5f, 1.0f, 1.5f);
            TutoBoxArr2[3].Tf_Effect[0].gameObject.SetActive(true);
        }

        m_SaveTimeScale = 1;
        Func.Instance.SetTimeScale(0.0f);
        Img_Fade.gameObject.SetActive(true);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.1f);

        TutoBoxArr2[3].DescriptSet(m_TutoDB.sheets[m_snum].list[16].Script);
        TutoBoxArr2[3].gameObject.SetActive(true);
        TutoBoxArr2[3].SetTyping(3, true);

        m_ScreenLock = GameMgr.Instance._ScreenScroll.LockCheck();
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(74);
        GameMgr.Instance._ScreenScroll.CameraMoveBy(obj.transform.position, 0.5f);

        yield return new WaitForSecondsRealtime(0.5f);
        Building _building = obj.GetComponent<Building>();
        Wall _wall = obj.GetComponent<Wall>();

        // Building is checked before wall here, the reverse of the effect placement above; an
        // object carrying both would use the building.
        if(_building != null)
        {
            Obj_Save = _building.m_RepairUI.gameObject;
            // STutoExit for id 3 puts back whatever transform it is handed using the Tf_Save and
            // SiblingIndex recorded here.
            Tf_Save = _building.m_RepairUI.transform.parent;
            SiblingIndex = _building.m_RepairUI.transform.GetSiblingIndex();
            _building.m_RepairUI.transform.SetParent(Tf_Tuto);
        }
        else if(_wall != null)
        {
            m_WallCheck = true;
            Obj_Save = _wall.m_WallUI.m_RepairUI.gameObject;
            Tf_Save = _wall.m_WallUI.m_RepairUI.transform.parent;
            SiblingIndex = _wall.m_WallUI.m_RepairUI.transform.GetSiblingIndex();
            _wall.m_WallUI.m_RepairUI.transform.SetParent(Tf_Tuto);
        }

        yield return new WaitForSecondsRealtime(1.5f);
        m_STutoSkipCheck = true;

        // 화면 클릭 없이 넘어가는 경우 강제로 넘김
        yield return new WaitForSecondsRealtime(6.0f);

        // Timeout path: it unlocks id 74 only if scrolling was unlocked when the tip began.
        if (!m_ScreenLock)
        {
            GameMgr.Instance._ScreenScroll.ScreenUnlock(74);
        }

        if (_building != null)
        {
            _building.m_RepairUI.transform.SetParent(Tf_Save);
            _building.m_RepairUI.transform.SetSiblingIndex(SiblingIndex);
        }
        else if(_wall != null)
        {
            _wall.m_WallUI.m_RepairUI.transform.SetParent(Tf_Save);
            _wall.m_WallUI.m_RepairUI.transform.SetSiblingIndex(SiblingIndex);
        }
        TutoBoxArr2[3].gameObject.SetActive(false);
        TutoBoxArr2[3].Tf_Effect[0].gameObject.SetActive(false);
        Img_Fade.gameObject.SetActive(false);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.5f);
        Func.Instance.SetTimeScale(m_SaveTimeScale);
        m_OptionCheck = false;
        m_STutoActCheck = false;
        m_CurSTuto = -1;
    }

    /// <summary>
    /// Event tip: same idle wait as the other tips, then it shows the icon's ring effect and text
    /// row 21 without enabling the fade overlay. It stays open until STutoExit is called with id 4.
    /// </summary>
    System.Collections.IEnumerator STutorial12C(GameObject obj)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._ScreenScroll.LockCheck() || Time.timeScale != 1.0f || GameMgr.Instance._CurDeck.SwapDrawCheck())
        {
            yield return 0;
        }

        Log_Controller.Log("이벤트 튜토리얼 발생");

        m_OptionCheck = true;

        if (obj.activeSelf)
        {
            for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
            }

            NPCIcon _icon = obj.GetComponent<NPCIcon>();
            _icon.Obj_RingEffect.SetActive(true);
            Obj_Save = obj;

            GameMgr.Instance._SfxMgr.PlaySfx(191);
            m_SaveTimeScale = 1;
            Func.Instance.SetTimeScale(0.0f);


            TutoBoxArr2[4].DescriptSet(m_TutoDB.sheets[m_snum].list[21].Script);
            TutoBoxArr2[4].gameObject.SetActive(true);
            TutoBoxArr2[4].SetTyping(3, false);

            m_ScreenLock = GameMgr.Instance._ScreenScroll.LockCheck();
            GameMgr.Instance._ScreenScroll.ScreenScrollLock(75);
            GameMgr.Instance._ScreenScroll.CameraMoveBy(obj.transform.position, 0.5f);
        }
        else
        {
            m_STutoActCheck = false;
            m_CurSTuto = -1;
        }

    }

    /// <summary>
    /// Closes a situational tip. Calls for any id other than the open one return at once. It then
    /// undoes that tip's effects, stops m_CorTuto so a pending timeout can't restore a second time,
    /// clears the dim overlay, hides the tip box and restores m_SaveTimeScale.
    /// </summary>
    public void STutoExit(int id, GameObject obj)
    {
        if (id != m_CurSTuto)
            return;
        // Slot and flags are released first, so a new tip can be requested as soon as this
        // returns.
        m_STutoActCheck = false;
        m_CurSTuto = -1;
        m_OptionCheck = false;
        // 상자
        if (id == 0)
        {
            GameMgr.Instance._ScreenScroll.ScreenUnlock(71);
            Obj_Save.SetActive(false);
            obj.GetComponent<SpriteRenderer>().sortingOrder = 100;
        }
        // 상인
        else if (id == 1)
        {
            Obj_Save.SetActive(false);
            GameMgr.Instance._ScreenScroll.ScreenUnlock(72);

        }
        else if (id == 2)
        {
            TutoBoxArr2[2].Tf_Effect[0].gameObject.SetActive(false);
            GameMgr.Instance._ScreenScroll.ScreenUnlock(73);
        }
        else if (id == 3)
        {
            TutoBoxArr2[3].Tf_Effect[0].gameObject.SetActive(false);
            // obj is expected to be the lifted repair UI; it is put back under the parent and slot
            // that STutorial11C recorded.
            obj.transform.SetParent(Tf_Save);
            obj.transform.SetSiblingIndex(SiblingIndex);

            GameMgr.Instance._ScreenScroll.ScreenUnlock(74);
        }
        else if (id == 4)
        {
            NPCIcon _icon = Obj_Save.GetComponent<NPCIcon>();
            _icon.Obj_RingEffect.SetActive(false);

            TutoBoxArr2[4].Tf_Effect[0].gameObject.SetActive(false);
            GameMgr.Instance._ScreenScroll.ScreenUnlock(75);
            m_STutoSkipCheck = true;
        }

        if (m_CorTuto != null)
        {
            StopCoroutine(m_CorTuto);
        }

        Img_Fade.gameObject.SetActive(false);
        // Restores the overlay alpha to 0.5, the value the main tutorial expects when it turns the
        // fade back on.
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0.5f);
        TutoBoxArr2[id].gameObject.SetActive(false);

        Func.Instance.SetTimeScale(m_SaveTimeScale);
    }

    IEnumerator TutoExitC()
    {
        yield return new WaitForSeconds(10);
    }

    #region CorClear
    /// <summary>
    /// Polls until the deck is idle and not swap drawing, then returns any card not in its Default
    /// state to Show. Only then does it set m_TutorialOff and turn on the key map update flag.
    /// </summary>
    IEnumerator<float> TutoCorClearC()
    {
        while(!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck())
        {
            yield return 0;
        }
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            if (GameMgr.Instance._CurDeck.ShowCardList[i].m_State != CardState.Default)
            {
                GameMgr.Instance._CurDeck.ShowCardList[i].SetState(CardState.Show);
            }
        }


        Log_Controller.Log("옵션창 잠금 해제");
        m_TutorialOff = true;
        GameMgr.Instance._KeyMap.m_UdpateCheck = true;
    }
    #endregion

    /// <summary>
    /// The cleanup runs through MEC's Timing, so it is killed explicitly here to keep it from
    /// touching this component after destruction.
    /// </summary>
    private void OnDestroy()
    {
        MEC.Timing.KillCoroutines(_corhandle);
    }
}
