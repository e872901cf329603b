/*
 * Runs random map events. Awake copies index, illustration, type and condition from sheet 0 of the
 * event table into list_Event and registers this component with GameMgr. EventCall() rolls a
 * one-in-four chance, samples an unused row allowed by the wave band and game-state rules, then
 * spawns an NPC, spawns a recon NPC or opens the event popup. The popup coroutine waits for the
 * deck, scroll and time scale to be idle, pauses the game, fills title, text, art and buttons, and
 * logs a record; RandFrameExit undoes those holds.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class RandEvent : MonoBehaviour
{
    [SerializeField] public GameObject Obj_Main;
    public RandEvent_DB2 m_Rand_DB;

    [SerializeField] public Image Img_Fade;
    [SerializeField] Text      Txt_Title;
    [SerializeField] Text      Txt_Descript;
    [SerializeField] Image     Img_illuste;
    [SerializeField] public RouletteUI m_roulette; // 룰렛 UI
    [SerializeField] RandBtn[] m_EventBtn;

    [HideInInspector] public bool m_Ready;
    [HideInInspector] public bool m_PlagueCheck;
    [HideInInspector] public bool m_FloodCheck;
    [HideInInspector] public int m_PlagueNum;
    [HideInInspector] public bool m_ButterFly;
    [HideInInspector] public int m_ButterFlyPrice;

    /// <summary>
    /// Runtime copy of the event rows; clear marks rows already drawn, and EventCall() rejects any
    /// marked row.
    /// </summary>
    private List<RandEventForm> list_Event = new List<RandEventForm>();
    [HideInInspector] public List<EventRecord> List_Record = new List<EventRecord>();
    /// <summary>
    /// Row index shared by EventCallC, DescriptSetting and the button setup; either EventCall
    /// overload sets it before the popup coroutine starts.
    /// </summary>
    private int m_EventIndex;

    private CoroutineHandle _corhandle;
    /// <summary>
    /// True when the time scale was already 0 as the popup opened, so RandFrameExit leaves the time
    /// scale alone.
    /// </summary>
    private bool m_OtherCheck;

    /// <summary>
    /// Language sheet index read once in Awake; display text is read from this sheet, while
    /// list_Event and the button effect values in DescriptSetting come from sheet 0.
    /// </summary>
    private int m_snum;

    public void Awake()
    {
        m_snum = SaveData.Instance.m_SaveData.LanguageIndex;
        for (int i = 0; i < m_Rand_DB.sheets[0].list.Count; i++)
        {
            RandEventForm _form = new RandEventForm();
            _form.index = m_Rand_DB.sheets[0].list[i].Index;
            _form.illusteNum = m_Rand_DB.sheets[0].list[i].Illustration;
            _form.type = m_Rand_DB.sheets[0].list[i].Type;
            _form.conValueA = m_Rand_DB.sheets[0].list[i].Condition_ValueA;
            _form.clear = false;
            list_Event.Add(_form);
        }
        // Registered in Awake, before any Start runs, so Start methods can already reach this
        // instance through GameMgr.
        GameMgr.Instance._RandEvent = this;
    }

    void Start()
    {
        // On game over, GameOverSet stops any popup coroutine that is still waiting.
        GameMgr.Instance._EventMgr.m_GameOverEvent += delegate { GameOverSet(); };
    }

    IEnumerator<float> TestC()
    {
        yield return Timing.WaitForSeconds(5f);
        EventCall(29);
    }

    /// <summary>
    /// Forces a given row straight into the popup, bypassing the chance roll, the filters and the
    /// clear flag; m_Ready stays true until RandFrameExit.
    /// </summary>
    public void EventCall(int index)//이벤트 강제 호출
    {
        m_Ready = true;
        m_EventIndex = index;
        _corhandle = Timing.RunCoroutine(EventCallC(true));
    }


    public void EventCall()//스폰 지점 카드에 의해 이벤트가 발생시 호출
    {
        // Range(0, 4) yields 0 to 3, so an event follows only one call in four; the other calls
        // change nothing.
        int _chance = UnityEngine.Random.Range(0, 4);
        if (_chance == 0)
        {
            m_Ready = true;
            int _nextIndex = -1;
            int _whileCheck = 0;
            int _rand = 0;
            // At most 70 draws, each picking one of rows 0 to 31, so list_Event needs at least 32
            // rows.
            while (_nextIndex == -1 && _whileCheck < 70)
            {
                _whileCheck++;
                _rand = UnityEngine.Random.Range(0, 32);

                // The wave band decides which conValueA codes qualify: 1, 12 or 13 for waves 0–9;
                // 2, 12 or 13 for waves 10–19; 3, 23 or 13 for waves 20–29. At wave 30 or above,
                // or below 0, no branch matches and no event is chosen.
                if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 0 && GameMgr.Instance._WaveMgr.m_WaveIndex < 10)
                {
                    if (list_Event[_rand].conValueA == 1 || list_Event[_rand].conValueA == 12 ||
                        list_Event[_rand].conValueA == 13)
                    {
                        _nextIndex = list_Event[_rand].index;
                    }
                }
                else if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 10 && GameMgr.Instance._WaveMgr.m_WaveIndex < 20)
                {
                    if (list_Event[_rand].conValueA == 2 || list_Event[_rand].conValueA == 12 ||
                        list_Event[_rand].conValueA == 13)
                    {
                        _nextIndex = list_Event[_rand].index;
                    }
                }
                else if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 20 && GameMgr.Instance._WaveMgr.m_WaveIndex < 30)
                {
                    if (list_Event[_rand].conValueA == 3 || list_Event[_rand].conValueA == 23 ||
                        list_Event[_rand].conValueA == 13)
                    {
                        _nextIndex = list_Event[_rand].index;
                    }
                }


                // Game-state vetoes by event index. Index 4 is rejected while the shown, current
                // and drop piles hold fewer than 20 cards in total, 21 below 300 gold, 31 below
                // 100 gold, and 29 and 30 outside the desert theme; 16, 17 and 23 are rejected in
                // every case.
                if (_nextIndex == 4)
                {
                    int _deckCount = GameMgr.Instance._CurDeck.ShowCardList.Count
                                     + GameMgr.Instance._CurDeck.CurCardList.Count
                                     + GameMgr.Instance._DropDeck.DropCardList.Count;
                    if (_deckCount < 20) _nextIndex = -1; // 카드개수 20장 미만시 이벤트 카드 배제
                }
                else if (_nextIndex == 7)
                {
                    if (SaveData.LeaderIndex == LeaderKind.Builder)
                        _nextIndex = -1; // 리더 건축 스킬로 본인일때 이벤트 카드 배제
                }
                else if (_nextIndex == 13)
                {
                    if (GameMgr.Instance._WaveMgr.m_WaveIndex > 18)
                        _nextIndex = -1; // 19웨이브 이후 등장 배제
                }
                else if (_nextIndex == 15)
                {
                    if (m_PlagueCheck) _nextIndex = -1; // 현재 맵에 역병이 있는 경우 발생 배제
                }
                else if (_nextIndex == 16)
                {
                    _nextIndex = -1; // 이벤트 강제 배제
                }
                else if (_nextIndex == 17)
                {
                    _nextIndex = -1; // 이벤트 강제 배제
                }
                else if (_nextIndex == 21)
                {
                    if (GameMgr.Instance._GoldUI.m_GoldValue < 300) _nextIndex = -1; // 골드300 미만 이벤트 발생 배제
                }
                else if (_nextIndex == 23)
                {
                    _nextIndex = -1; // 이벤트 강제 배제
                }
                else if (_nextIndex == 29 || _nextIndex == 30)
                {
                    if (GameMgr.Instance._GroundTileMgr.m_MapThema != MapThema.Desert)
                        _nextIndex = -1; // 사막테마가 아닐때 이벤트 발생 배제
                }
                else if (_nextIndex == 31)
                {
                    if (GameMgr.Instance._GoldUI.m_GoldValue < 100)
                        _nextIndex = -1; // 골드100 미만 이벤트 발생 배제
                }

                // Every sampled row not yet marked is marked clear here, whether or not it passed
                // the filters, so a rejected row also drops out of later draws. Hitting a marked
                // row forces another draw.
                if (list_Event[_rand].clear)
                {
                    _nextIndex = -1;
                }
                else
                {
                    list_Event[_rand].clear = true;
                }
            }

            if (_nextIndex != -1)
            {
                if (_whileCheck == 50)
                {
                    Log_Controller.Log("Error : whilecheck = 50");
                }
                else
                {
                    m_EventIndex = _nextIndex;

                    Log_Controller.Log("RandEvent 발생 - Index : " + _nextIndex);
                    // Dispatch follows the sampled row's type: 1 spawns an NPC, 2 a recon NPC, and
                    // 3 opens the popup through the forced overload; any other type only logs.
                    if (list_Event[_rand].type == 1) // 유닛 호출
                    {
                        GameMgr.Instance._PoolMgr.MakeNPC(m_EventIndex);
                    }
                    else if (list_Event[_rand].type == 2) // 정찰 유닛 호출
                    {
                        GameMgr.Instance._PoolMgr.MakeReconNPC(m_EventIndex);
                    }
                    else if (list_Event[_rand].type == 3) // 이벤트 카드
                    {
                        EventCall(m_EventIndex);
                    }
                    else
                    {
                        Log_Controller.Log("Log : 미구현된 RandEvent입니다");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls once per frame until CorCheck passes and no swap draw, coroutine 31, screen scroll
    /// lock, selected show card, deck view use or time scale other than 1 remains. This keeps the
    /// popup from opening over another interaction.
    /// </summary>
    IEnumerator<float> EventCallC(bool Debug)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() ||
               GameMgr.Instance._CurDeck.CorNumCheck(31)
               || GameMgr.Instance._ScreenScroll.LockCheck() || GameMgr.Instance.SelectOfShowCardID != 0 ||
               Time.timeScale != 1 || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }

        // Resets the visible hand cards before the popup takes over input.
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
        }

        // Marker 32 in List_CorCheck, UI_Interaction off and scroll lock 150 are the holds that
        // RandFrameExit releases with the same values.
        GameMgr.Instance._CurDeck.List_CorCheck.Add(32);
        GameMgr.Instance.UI_Interaction = false;
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(150);
        Img_Fade.gameObject.SetActive(true);
        // Pausing is skipped when something else has already stopped time, and m_OtherCheck
        // records which case applied.
        if (Time.timeScale != 0f)
        {
            m_OtherCheck = false;
            Func.Instance.SetTimeScale(0f);
        }
        else
        {
            m_OtherCheck = true;
        }

        Txt_Title.text = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Name;
        Txt_Descript.text =
            m_Rand_DB.sheets[m_snum].list[m_EventIndex].Script.Replace(@"\n", "\n");
        Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/RandEvent/Event_Illust_Random_" +
                                                      m_Rand_DB.sheets[0].list[m_EventIndex].Illustration);
        // Every shown event is appended to List_Record with its displayed title and row index, so
        // a row that is forced twice is recorded twice.
        EventRecord _record = default(EventRecord);
        _record.Txt_Name = Txt_Title.text;
        _record.Index = m_EventIndex;
        List_Record.Add(_record);


        // All buttons are hidden and re-enabled first so that state from the previous event does
        // not carry over.
        for (int i = 0; i < m_EventBtn.Length; i++)
        {
            m_EventBtn[i].gameObject.SetActive(false);
            m_EventBtn[i].m_Disable = false;
        }

        // The button count comes from the language sheet: "N" in Button3_Text gives two buttons,
        // and "N" in Button2_Text gives one, overriding the first check. Only the first btnum
        // buttons are filled and shown.
        int btnum = 3;
        if (m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button3_Text.Equals("N")) btnum = 2;
        if (m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button2_Text.Equals("N")) btnum = 1;

        for (int i = 0; i < btnum; i++)
        {
            m_EventBtn[i].m_EventIndex = m_EventIndex;
            m_EventBtn[i].m_BtnIndex = i;
            m_EventBtn[i].Txt_Descript.text = DescriptSetting(i, m_EventBtn[i]);
            m_EventBtn[i].gameObject.SetActive(true);
        }

        // Events 6, 12, 13 and 21 disable one button and show Disabled_Button_TextA when
        // GoldEnableCheck rejects that button's effect value.
        if (m_EventIndex == 6)
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button1_EffectValueA))
            {
                m_EventBtn[0].Txt_Descript.text =
                    m_Rand_DB.sheets[m_snum].list[m_EventIndex].Disabled_Button_TextA;
                m_EventBtn[0].m_Disable = true;
            }
        }
        else if (m_EventIndex == 8)
        {
            // Event 8 disables its second button unless a card with info index 43 sits in the
            // current, shown or drop pile; the second and third loops stop once one is found.
            bool _check = false;
            for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
            {
                if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Index == 43) _check = true;
            }

            for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            {
                if (_check) break;
                if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Index == 43) _check = true;
            }

            for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
            {
                if (_check) break;
                if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Index == 43) _check = true;
            }

            if (!_check)
            {
                m_EventBtn[1].Txt_Descript.text =
                    m_Rand_DB.sheets[m_snum].list[m_EventIndex].Disabled_Button_TextA;
                m_EventBtn[1].m_Disable = true;
            }
        }
        else if (m_EventIndex == 12)
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button1_EffectValueA))
            {
                m_EventBtn[0].Txt_Descript.text =
                    m_Rand_DB.sheets[m_snum].list[m_EventIndex].Disabled_Button_TextA;
                m_EventBtn[0].m_Disable = true;
            }
        }
        else if (m_EventIndex == 13)
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button2_EffectValueA))
            {
                m_EventBtn[1].Txt_Descript.text =
                    m_Rand_DB.sheets[m_snum].list[m_EventIndex].Disabled_Button_TextA;
                m_EventBtn[1].m_Disable = true;
            }
        }
        else if (m_EventIndex == 21)
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button1_EffectValueA))
            {
                m_EventBtn[0].Txt_Descript.text =
                    m_Rand_DB.sheets[m_snum].list[m_EventIndex].Disabled_Button_TextA;
                m_EventBtn[0].m_Disable = true;
            }
        }

        // Init runs after the disable checks so each button sees its final m_Disable and text.
        for (int i = 0; i < btnum; i++)
        {
            m_EventBtn[i].Init();
        }

        Obj_Main.SetActive(true);
    }

    /// <summary>
    /// Releases everything EventCallC set. The time scale is restored to SaveTimeScale only when
    /// this popup paused it and _time is false, so passing true keeps the game paused.
    /// </summary>
    public void RandFrameExit(bool _time)
    {
        m_Ready = false;
        
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(32);
        GameMgr.Instance.UI_Interaction = true;
        Obj_Main.SetActive(false);
        Img_Fade.gameObject.SetActive(false);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(150);
        if (!m_OtherCheck && !_time)
        {
            Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        }
    }

    /// <summary>
    /// Builds a button label by taking ButtonN_Text from the language sheet and
    /// ButtonN_EffectValueA from sheet 0 for _valIndex 0–7, storing the value on the button, then
    /// replacing each "(A" plus the next character with the number. For "Pay (A) gold" with value
    /// 100, the "(" appends 100, i += 2 lands on ")" and the loop increment skips it, giving "Pay
    /// 100 gold".
    /// </summary>
    public string DescriptSetting(int _valIndex, RandBtn _btn)
    {
        System.Text.StringBuilder _buider = new System.Text.StringBuilder();
        string _desText;
        int _effectValue = 0;

        if (_valIndex == 0)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button1_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button1_EffectValueA;
        }
        else if (_valIndex == 1)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button2_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button2_EffectValueA;
        }
        else if (_valIndex == 2)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button3_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button3_EffectValueA;
        }
        else if (_valIndex == 3)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button4_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button4_EffectValueA;
        }
        else if (_valIndex == 4)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button5_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button5_EffectValueA;
        }
        else if (_valIndex == 5)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button6_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button6_EffectValueA;
        }
        else if (_valIndex == 6)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button7_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button7_EffectValueA;
        }
        else if (_valIndex == 7)
        {
            _desText = m_Rand_DB.sheets[m_snum].list[m_EventIndex].Button8_Text;
            _effectValue = m_Rand_DB.sheets[0].list[m_EventIndex].Button8_EffectValueA;
        }
        else
        {
            // An index outside 0–7 logs an error and yields an empty label with effect value 0.
            Log_Controller.ErLog("Error : DescriptSetting - 없는 _valIndex 값입니다.");
            _desText = string.Empty;
        }

        _btn.m_EffectValue = _effectValue;


        for (int i = 0; i < _desText.Length; i++)
        {
            // A "(" in the last position has no following character, so it is copied unchanged.
            if (i + 1 < _desText.Length)
            {
                if (_desText[i].ToString().Equals("("))
                {
                    if (_desText[i + 1].ToString().Equals("A"))
                    {
                        _buider.Append(_effectValue);
                        i += 2;
                        continue;
                    }
                }
            }

            _buider.Append(_desText[i]);
        }

        return _buider.ToString();
    }


    /// <summary>
    /// Returns the title of any row in the current language without touching popup state.
    /// </summary>
    public string GetTitle(int index)
    {
        return m_Rand_DB.sheets[m_snum].list[index].Name;
    }


    public void GameOverSet()
    {
        // Only stops the coroutine; a popup that is already open stays as it is.
        Timing.KillCoroutines(_corhandle);
    }
}
