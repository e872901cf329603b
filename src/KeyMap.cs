/*
 * Turns keyboard input into game actions each frame. Escape closes or opens panels in a fixed
 * priority; R, Space and Tab trigger hero ability, draw and alarm; number keys pick shown cards;
 * backquote toggles pause. Input stays off until a coroutine started in Awake finds the tutorial
 * finished five seconds later, and all of it is skipped once the game is over. Pausing records
 * which card trails were showing so that resuming can restore them, and an optional label shows a
 * smoothed frame rate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class KeyMap : MonoBehaviour
{
    [SerializeField]
    GameObject Obj_PauseTxt;

    [SerializeField]
    private MerchantListUI m_MerchantListBox;

    [SerializeField]
    private MerchantListUI m_MarketListBox;

    /// <summary>
    /// Gate for all normal input in Update; only UpdateActiveC sets it, and only when the tutorial
    /// is off at that moment.
    /// </summary>
    [HideInInspector]
    public bool m_UdpateCheck;
    bool m_AltCheck;
    bool m_TabCheck;

    [HideInInspector]
    public bool m_Pause;

    [SerializeField]
    bool Fps_On;
    [SerializeField]
    Text Txt_Fps;
    GameObject Obj_Fps;
    float deltaTime = 0.0f;
    float fps;
    private void Awake()
    {
        // Txt_Fps must be assigned in the inspector; its object is shown or hidden once here from
        // Fps_On.
        Obj_Fps = Txt_Fps.gameObject;
        Obj_Fps.SetActive(Fps_On);

        GameMgr.Instance._KeyMap = this;
        UpdateActive();
    }
    public void UpdateActive()
    {
        Timing.RunCoroutine(UpdateActiveC());
    }
    /// <summary>
    /// Checks once after five seconds; if the tutorial is still running, the gate stays closed
    /// until UpdateActive is called again.
    /// </summary>
    IEnumerator<float> UpdateActiveC()
    {
        yield return Timing.WaitForSeconds(5f);
        if (GameMgr.Instance._TutorialMgr.m_TutorialOff)
        {
            m_UdpateCheck = true;
        }
    }
    void SetFrame()
    {
        // Runs only when timeScale is exactly 1, so the reading freezes at any other scale.
        if (Obj_Fps.activeSelf && Time.timeScale == 1)
        {
            // Exponential moving average of frame time with weight 0.1: an average of 0.020 s and
            // a 0.030 s frame give 0.021 s, shown as 47.6.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            fps = 1.0f / deltaTime;
            Txt_Fps.text = fps.ToString("F1");
        }
    }
    /// <summary>
    /// Cards whose trail effect was hidden by pausing, kept so that resuming can show them again.
    /// </summary>
    List<Card> List_TrailCard = new List<Card>();

    void Update()
    {
        SetFrame();

        if (m_UdpateCheck && !GameMgr.Instance._EventMgr.m_GameOver)
        {
            // Only one Escape branch runs, in this order. An open option panel closes. An open
            // deck view ends the whole Update for this frame, so no other key is read. Then an
            // open merchant box or an open market box closes. Otherwise the option panel opens
            // unless UI_ExitException is set.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameMgr.Instance._ExitUI.m_OptionUI.gameObject.activeSelf)
                {
                    GameMgr.Instance._ExitUI.OptionFrameOff();
                }
                else if (GameMgr.Instance._DeckViewMgr.IsActive())
                {
                    return;
                }
                else if (!GameMgr.Instance._ExitUI.m_OptionUI.gameObject.activeSelf && !m_Pause && m_MerchantListBox.Obj_MerchantBox.activeSelf)
                {
                    m_MerchantListBox.BoxExitBtn();
                }
                else if (!GameMgr.Instance._ExitUI.m_OptionUI.gameObject.activeSelf && !m_Pause && m_MarketListBox.Obj_MerchantBox.activeSelf)
                {
                    m_MarketListBox.BoxExitBtn();
                }
                else if (!GameMgr.Instance.UI_ExitException)
                {
                    GameMgr.Instance._ExitUI.OptionFrameOn();
                }
                else if (!GameMgr.Instance._ExitUI.m_OptionUI.gameObject.activeSelf && GameMgr.Instance._TutorialMgr.m_TutorialOff
                     && Time.timeScale != 0f)
                {
                    // Reached only when UI_ExitException is set; the panel then opens only if the
                    // tutorial is off and time is running.
                    GameMgr.Instance._ExitUI.OptionFrameOn();
                }

            }

            // Ability, draw and alarm keys are ignored while paused, or whenever timeScale is
            // exactly 0 or 0.2.
            if (Time.timeScale != 0f && Time.timeScale != 0.2f && !m_Pause)
            {
                if (Input.GetKeyDown(KeyCode.R))
                {
                    GameMgr.Instance._HeroAbility.HeroAbilityBtn();
                }
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    GameMgr.Instance._CurDeck.DrawCurDeck();
                }
                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    GameMgr.Instance._AlarmMgr.AlarmClick();
                }
            }
            if (Time.timeScale != 0f )
            {
                // Keys 1 to 9 pick shown cards 0 to 8 and key 0 picks card 9. Because of the
                // else-if chain, only the first pressed key in that order counts per frame, and a
                // key beyond the hand size does nothing.
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count != 0)
                    {
                        // Clears any earlier selection before the new card takes the click.
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[0].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 1)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[1].MouseDown();
                    }
                    
                }
                else if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 2)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[2].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 3)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[3].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 4)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[4].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 5)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[5].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha7))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 6)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[6].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha8))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 7)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[7].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha9))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 8)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[8].MouseDown();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Alpha0))
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList.Count > 9)
                    {
                        KeyCardReset();
                        GameMgr.Instance._CurDeck.ShowCardList[9].MouseDown();
                    }
                }
            }

            if (Time.timeScale != 0f )
            {
                // Releasing the left mouse button cancels the selected card when it matches the
                // recorded shown-card selection.
                if (GameMgr.Instance.SelectOfCard != null && GameMgr.Instance.SelectOfShowCardID == GameMgr.Instance.SelectOfCard.m_ID
                    && Input.GetKeyUp(KeyCode.Mouse0))
                {
                    GameMgr.Instance.SelectOfCard.MouseCancel();
                }
            }
            // Backquote toggles pause, but not while the option panel is open.
            if (Input.GetKeyDown(KeyCode.BackQuote) && !GameMgr.Instance._ExitUI.m_OptionUI.gameObject.activeSelf)
            {
                SetPause();
            }
        }
        else
        {
            // While input is gated, tutorial step 13 still lets Space draw a card.
            if (GameMgr.Instance._TutorialMgr.m_CurTutoNum == 13)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    GameMgr.Instance._CurDeck.DrawCurDeck();
                }
            }
        }
    }
    /// <summary>
    /// Does nothing unless there is both a nonzero shown-card ID and a selected card. Otherwise it
    /// cancels through MouseCancel2 and clears both, so later checks see no selection.
    /// </summary>
    void KeyCardReset()
    {
        if (GameMgr.Instance.SelectOfShowCardID != 0 && GameMgr.Instance.SelectOfCard != null)
        {
            GameMgr.Instance.SelectOfCard.MouseCancel2();
            GameMgr.Instance.SelectOfCard = null;
            GameMgr.Instance.SelectOfShowCardID = 0;
        }
    }

    /// <summary>
    /// Pausing needs the tutorial off, no game over, UI interaction allowed, no tutorial option
    /// check and time running; if any of these fails, the call does nothing. Resuming has no
    /// conditions.
    /// </summary>
    void SetPause()
    {
        if (!m_Pause)
        {
            if (GameMgr.Instance._TutorialMgr.m_TutorialOff && !GameMgr.Instance._EventMgr.m_GameOver && GameMgr.Instance.UI_Interaction
                && !GameMgr.Instance._TutorialMgr.m_OptionCheck
                && Time.timeScale != 0)
            {
                Obj_PauseTxt.SetActive(true);
                // The resume path removes one 82 again, so every pause must be paired with one
                // resume.
                GameMgr.Instance._CurDeck.List_CorCheck.Add(82);
                m_Pause = true;
                GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, 0);
                Func.Instance.SetTimeScale(0f);
                GameMgr.Instance._BgmMgr.PauseCurBgm();
                GameMgr.Instance._SfxMgr.StopAllSfx();
                KeyCardReset();

                if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
                {
                    // When rain is on, the rain sound at index 2 is paused separately from the
                    // current BGM.
                    GameMgr.Instance._BgmMgr.PauseSound(2);
                }

                // Visible trails on shown and dropped cards are hidden and remembered, so only
                // those are turned back on later.
                for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList[i].m_TrailEffect.activeSelf)
                    {
                        List_TrailCard.Add(GameMgr.Instance._CurDeck.ShowCardList[i]);
                        GameMgr.Instance._CurDeck.ShowCardList[i].m_TrailEffect.SetActive(false);
                    }
                }
                for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
                {
                    if (GameMgr.Instance._DropDeck.DropCardList[i].m_TrailEffect.activeSelf)
                    {
                        List_TrailCard.Add(GameMgr.Instance._DropDeck.DropCardList[i]);
                        GameMgr.Instance._DropDeck.DropCardList[i].m_TrailEffect.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Only the remembered trails are shown again; the list is then emptied for the next
            // pause.
            for (int i = 0; i < List_TrailCard.Count; i++)
            {
                List_TrailCard[i].m_TrailEffect.SetActive(true);
            }
            List_TrailCard.Clear();
            Obj_PauseTxt.SetActive(false);
            m_Pause = false;
            GameMgr.Instance._CurDeck.List_CorCheck.Remove(82);
            Func.Instance.SetTimeScale(1f);
            GameMgr.Instance._BgmMgr.ResumeCurBgm();

            // With rain on, sound 2 restarts as a loop and the current BGM index is reset to the
            // ground tile manager's value.
            if (GameMgr.Instance._EnvMgr.m_Rain.m_RainCheck)
            {
                GameMgr.Instance._BgmMgr.PlaySoundLoop(2);
                GameMgr.Instance._BgmMgr.m_CurBgmIndex = GameMgr.Instance._GroundTileMgr.m_BgmIndex;
            }
        }
    }

}
