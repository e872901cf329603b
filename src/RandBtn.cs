/*
 * Handles one option button of a random-event panel: m_EventIndex picks the event, m_BtnIndex
 * picks the option and m_EffectValue scales the effect. Each Init call starts a half-second click
 * lock and sets interactability from m_Disable. For options that add a fixed card, Init also loads
 * that card into m_Card as a hover preview, which PointerEnter and PointerExit show and hide.
 * BtnClick applies the option through managers reached via GameMgr.Instance (deck, gold,
 * population, advisors, buildings, waves, environment). It then hides the preview and exits the
 * event frame through _RandEvent.RandFrameExit, except after the roulette option.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class RandBtn : MonoBehaviour
{
    /// <summary>
    /// Its text is also reused as the event-slot description in the sandstorm branch of BtnClick,
    /// and its transform is cached into Tf_Text on the first Init.
    /// </summary>
    public Text Txt_Descript;
    public Button Btn_mine;
    [SerializeField]
    private Animator m_Animator;
    /// <summary>
    /// Preview card: Init loads it with a fixed card-database entry for options that add that card,
    /// the pointer handlers show or hide it, and BtnClick hides it after every accepted click.
    /// </summary>
    public Card m_Card;

    /// <summary>
    /// Which option this button is within its event; Init and BtnClick compare it against 0 and 1,
    /// and one event also against 2.
    /// </summary>
    [HideInInspector]
    public int m_BtnIndex;
    /// <summary>
    /// Selects the event whose options BtnClick applies; a value with no branch in BtnClick changes
    /// nothing but still exits the frame.
    /// </summary>
    [HideInInspector]
    public int m_EventIndex;
    /// <summary>
    /// Per-option magnitude whose meaning depends on the branch: a copy count in events 0 and 16, a
    /// gold cost, a max-population or tax change, a leader-level gain, an attack reduction or a
    /// stored price.
    /// </summary>
    [HideInInspector]
    public int m_EffectValue;
    /// <summary>
    /// When true, Init makes the button non-interactable and skips the preview setup, leaving
    /// m_CardCheck false.
    /// </summary>
    [HideInInspector]
    public bool m_Disable;

    /// <summary>
    /// Cached transform of Txt_Descript, filled lazily so Init can reset the label offset on each
    /// call.
    /// </summary>
    Transform Tf_Text;
    /// <summary>
    /// Set for half a second of unscaled time after every Init; while it is set, BtnClick ignores
    /// clicks.
    /// </summary>
    bool m_Lock;
    /// <summary>
    /// True only when m_Card holds a preview for this option; gates PointerEnter and PointerExit.
    /// </summary>
    bool m_CardCheck;

    public void Init()
    {
        // Started first so the click lock applies even when the rest of Init returns early for a
        // disabled button.
        Timing.RunCoroutine(UnLockC());

        if (Tf_Text == null)
        {
            Tf_Text = Txt_Descript.transform;
        }
        // Resets the label to a fixed local offset every time Init runs.
        Tf_Text.localPosition = new Vector3(0, 10, 0);

        if (m_Disable)
        {
            Btn_mine.interactable = false;
        }
        else
        {
            Btn_mine.interactable = true;
        }

        // Cleared before the m_Disable check so a disabled button never shows a preview left over
        // from an earlier event.
        m_CardCheck = false;

        if (m_Disable)
        {
            return;
        }

        // Each preview below uses the same card index that BtnClick adds for that event and
        // option, e.g. event 0 option 0 previews entry 129 and BtnClick adds m_EffectValue copies
        // of 129. Options not listed leave m_CardCheck false, so hovering them shows nothing.
        if (m_EventIndex == 0)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[129]);
            }
        }
        else if (m_EventIndex == 1)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                // The leading zero does not change the value in C#: 012 is index 12, the same
                // index BtnClick passes to SendAddCard for this option.
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[012]);
            }
        }

        else if (m_EventIndex == 5)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[041]);
            }
            else if(m_BtnIndex == 1)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[012]);
            }
        }
        else if (m_EventIndex == 6)
        {
            if (m_BtnIndex == 1)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[039]);
            }
        }
        else if (m_EventIndex == 10)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[043]);
            }
        }
        else if (m_EventIndex == 15)
        {
            if(m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[084]);
            }
        }
        else if (m_EventIndex == 16)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[085]);
            }
        }
        else if(m_EventIndex == 18)
        {
            if(m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[121]);
            }
        }
        else if(m_EventIndex == 19)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[086]);
            }
        }
        else if (m_EventIndex == 20)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[136]);
            }
        }
        else if (m_EventIndex == 21)
        {
            if (m_BtnIndex == 0)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[140]);
            }
            else if(m_BtnIndex == 1)
            {
                m_CardCheck = true;
                m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[086]);
            }
        }
    }
    /// <summary>
    /// Holds m_Lock while summing Time.unscaledDeltaTime up to 0.5 seconds, so the delay still
    /// elapses when the time scale is zero.
    /// </summary>
    IEnumerator<float> UnLockC()
    {
        m_Lock = true;
        float _time = 0;
        while(_time < 0.5f)
        {
            _time += Time.unscaledDeltaTime;
            yield return 0;
        }
        m_Lock = false;
    }

    /// <summary>
    /// Applies the option picked by m_EventIndex and m_BtnIndex, then hides the preview and, unless
    /// _norand was set, exits the event frame passing _close; while m_Lock is set it does nothing
    /// at all.
    /// </summary>
    public void BtnClick()
    {
        if(m_Lock)
        {
            return;
        }

        m_CardCheck = false;

        // Cleared before any effect runs, for every event and option, including ones with no
        // branch below.
        GameMgr.Instance._RandEvent.m_Ready = false;

        // _close is set by the options that open the deck view and is passed to RandFrameExit;
        // _norand skips RandFrameExit for the roulette option.
        bool _close = false;
        bool _norand = false;

        if (m_EventIndex == 0)
        {
            if(m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                // m_EffectValue copies: with 3 the list holds 129 three times and all go in one
                // SendAddCard call; zero or a negative value sends an empty list.
                for(int i = 0; i < m_EffectValue; i++)
                {
                    _list.Add(129);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
        }
        else if (m_EventIndex == 1)
        {
            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._CurDeck.SendAddCard(12);
            }
            else if(m_BtnIndex == 1)
            {
                // Leader level rises by a fixed 1 here, unlike event 11 where it rises by
                // m_EffectValue; InfoTxtUpdate refreshes the shown value.
                GameMgr.Instance._HeroAbility.m_LeaderLevel += 1;
                GameMgr.Instance._HeroAbility.InfoTxtUpdate();

                // m_EffectValue is negated, so a positive setting lowers the population cap.
                GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
            }
        }
        else if (m_EventIndex == 2)
        {
            if(m_BtnIndex == 0)
            {
                //세율 하락
                GameMgr.Instance._GoldUI.TaxValueUpdate(-m_EffectValue);
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
            }
        }
        else if (m_EventIndex == 3)
        {
            if(m_BtnIndex == 0)
            {
                GameMgr.Instance._AdvisorUI.GetAdvisor(Advisor.Revolutionist);
            }
        }
        else if (m_EventIndex == 4)
        {
            if(m_BtnIndex == 0)
            {
                // Swaps Army and Product cards in the shown, current and drop piles: each Army
                // card is rewritten with a Product entry and each Product card with an Army entry,
                // other types untouched. GetKindIndex is called anew for each card, and each pile
                // is walked once, so a swapped card is not swapped back.
                for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type == CardType.Army)
                    {
                        GameMgr.Instance._CurDeck.ShowCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Product)]);
                    }
                    else if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type == CardType.Product)
                    {
                        GameMgr.Instance._CurDeck.ShowCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army)]);
                    }
                }

                for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
                {
                    if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Type == CardType.Army)
                    {
                        GameMgr.Instance._CurDeck.CurCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Product)]);
                    }
                    else if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Type == CardType.Product)
                    {
                        GameMgr.Instance._CurDeck.CurCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army)]);
                    }
                }

                for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
                {
                    if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Type == CardType.Army)
                    {
                        GameMgr.Instance._DropDeck.DropCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Product)]);
                    }
                    else if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Type == CardType.Product)
                    {
                        GameMgr.Instance._DropDeck.DropCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army)]);
                    }
                }
            }
        }
        else if (m_EventIndex == 5)
        {
            if(m_BtnIndex == 0)
            {
                GameMgr.Instance._CurDeck.SendAddCard(41);
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._CurDeck.SendAddCard(12);
            }
        }
        else if (m_EventIndex == 6)
        {
            if (m_BtnIndex == 0)
            {
                // Charges m_EffectValue gold, then sets every wall whose m_Repair is false to
                // level 2; walls with m_Repair set are skipped.
                GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GoldType.Event);

                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Wall[i].m_Repair)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].SetLevel(2);
                    }
                }
            }
            else if (m_BtnIndex == 1)
            {
                // Adds two copies of card 39 in one call, matching the preview Init sets for this
                // option.
                List<int> _list = new List<int>();
                _list.Add(39);
                _list.Add(39);

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
        }
        else if (m_EventIndex == 7)
        {
            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._AdvisorUI.GetAdvisor(Advisor.Architect);

                GameMgr.Instance._WallMgr.m_ExtendEnable = false;
            }
        }
        else if (m_EventIndex == 8)
        {
            if (m_BtnIndex == 0)
            {
                // The deck-view options set the view's mode flag first, then open it with
                // SetDeleteView(false); _close tells RandFrameExit this path was taken.
                _close = true;
                GameMgr.Instance._DeckViewMgr.m_SacrificeCheck = true;
                GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
            }
            else if (m_BtnIndex == 1)
            {
                // Raises max population by m_EffectValue (not negated here), removes card 43 from
                // the current deck, then calls SetCardPosNow(true).
                GameMgr.Instance._PopUI.MaxPopUpdate(m_EffectValue);

                GameMgr.Instance._CurDeck.DeleteCard(43);
                GameMgr.Instance._CurDeck.SetCardPosNow(true);
            }
        }
        else if(m_EventIndex == 9)
        {
            if (m_BtnIndex == 0)
            {
                // Adds a single card of the index GetKindIndex returns for Product (option 0) or
                // Build (option 1).
                GameMgr.Instance._CurDeck.SendAddCard(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Product));
            }
            else if (m_BtnIndex == 1)
            {
                GameMgr.Instance._CurDeck.SendAddCard(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Build));
            }
        }
        else if (m_EventIndex == 10)
        {
            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._CurDeck.SendAddCard(43);
            }
        }
        else if (m_EventIndex == 11)
        {
            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._HeroAbility.m_LeaderLevel += m_EffectValue;
                GameMgr.Instance._HeroAbility.InfoTxtUpdate();
            }
            else if (m_BtnIndex == 1)
            {
                // Collects Army cards with m_Upgrade false from the shown, current and drop piles,
                // then upgrades one picked uniformly; with none found, nothing changes.
                List<Card> _list = new List<Card>();

                for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                {
                    if(GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type == CardType.Army && !GameMgr.Instance._CurDeck.ShowCardList[i].m_Upgrade)
                    {
                        _list.Add(GameMgr.Instance._CurDeck.ShowCardList[i]);
                    }
                }

                for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
                {
                    if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Type == CardType.Army && !GameMgr.Instance._CurDeck.CurCardList[i].m_Upgrade)
                    {
                        _list.Add(GameMgr.Instance._CurDeck.CurCardList[i]);
                    }
                }

                for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
                {
                    if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Type == CardType.Army && !GameMgr.Instance._DropDeck.DropCardList[i].m_Upgrade)
                    {
                        _list.Add(GameMgr.Instance._DropDeck.DropCardList[i]);
                    }
                }

                if (_list.Count != 0)
                {
                    // Random.Range with ints excludes the upper bound, so with 4 candidates the
                    // pick is index 0 to 3.
                    Card _card = _list[Random.Range(0, _list.Count)];

                    // The three saved transform values are copied out before SetUpgradeInfo and
                    // written back after it, so the card keeps its stored angle and positions
                    // whatever that call does to them.
                    Quaternion _angle = _card.m_SaveAngle;
                    Vector3 _originPos = _card.m_SavePos;
                    Vector3 _focusPos = _card.m_SavePos_save;

                    _card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_card.m_Info.Index]);

                    _card.m_SaveAngle = _angle;
                    _card.m_SavePos = _originPos;
                    _card.m_SavePos_save = _focusPos;

                    // The upgrade effect and the green line check run only when the chosen card is
                    // in ShowCardList; cards in the other piles are upgraded without them.
                    if (GameMgr.Instance._CurDeck.ShowCardList.Contains(_card))
                    {
                        _card.m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);

                        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
                    }
                }
            }
        }
        else if (m_EventIndex == 12)
        {
            if(m_BtnIndex == 0)
            {
                _close = true;
                GameMgr.Instance._DeckViewMgr.m_CopyCheck = true;
                GameMgr.Instance._DeckViewMgr.SetDeleteView(false);

                // Option 0 also charges m_EffectValue gold, after opening the view in copy mode.
                GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GoldType.Event);
            }
            else if(m_BtnIndex == 1)
            {
                // Copies one random card into the current deck: a pile is chosen at random first,
                // then a card within it, and that card's database index is sent to SendAddCard.
                int _selectIndex = 0;
                int _probMin = 0;
                int _probMax = 2;
                int _probDrop;

                if(GameMgr.Instance._DropDeck.DropCardList.Count != 0)
                {
                    _probDrop = 1;
                }
                else
                {
                    _probDrop = 0;
                }

                // With a non-empty drop pile this is Random.Range(0, 3), giving 0 (current), 1
                // (shown) or 2 (drop) evenly; with an empty drop pile it is Random.Range(0, 2), so
                // the drop pile cannot be chosen.
                int _prob = Random.Range(_probMin, _probMax + _probDrop);
                // An empty pile gives way to the next one that has cards, so a card is copied
                // whenever any pile holds one.
                if (_prob == 0 && GameMgr.Instance._CurDeck.CurCardList.Count == 0) _prob = 1;
                // 2 * _probDrop sends the pick to the drop pile only when it has cards and to 0
                // otherwise. E.g. with current and shown empty and drop holding 5, every roll ends
                // as 2.
                if (_prob == 1 && GameMgr.Instance._CurDeck.ShowCardList.Count == 0) _prob = 2 * _probDrop;
                int _count = 0;

                if(_prob == 0)
                {
                    // With every pile empty, no card is copied.
                    _count = GameMgr.Instance._CurDeck.CurCardList.Count;
                    if (_count != 0)
                    {
                        _selectIndex = GameMgr.Instance._CurDeck.CurCardList[Random.Range(0, _count)].m_Info.Index;
                    }
                }
                else if(_prob == 1)
                {
                    _count = GameMgr.Instance._CurDeck.ShowCardList.Count;
                    if (_count != 0)
                    {
                        _selectIndex = GameMgr.Instance._CurDeck.ShowCardList[Random.Range(0, _count)].m_Info.Index;
                    }
                }
                else
                {
                    _count = GameMgr.Instance._DropDeck.DropCardList.Count;
                    // No count check here: _prob can only be 2 when _probDrop was 1, which
                    // requires a non-empty drop pile.
                    _selectIndex = GameMgr.Instance._DropDeck.DropCardList[Random.Range(0, _count)].m_Info.Index;
                }

                // _count doubles as the guard, so the initial 0 in _selectIndex is never sent.
                if (_count != 0)
                {
                    GameMgr.Instance._CurDeck.SendAddCard(_selectIndex);
                }
            }
        }
        else if (m_EventIndex == 13)
        {
            if (m_BtnIndex == 0)
            {
                // Spawns eight enemies, three pairs plus one more pair, of kinds tied to the map
                // theme; any other theme spawns nothing. Each pair calls MakeEnemy once with true
                // and once with false.
                if (GameMgr.Instance._GroundTileMgr.m_MapThema == 0)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        GameMgr.Instance._WaveMgr.MakeEnemy(4, true, -99f);
                        GameMgr.Instance._WaveMgr.MakeEnemy(4, false, -99f);
                    }
                    GameMgr.Instance._WaveMgr.MakeEnemy(5, true, -99f);
                    GameMgr.Instance._WaveMgr.MakeEnemy(5, false, -99f);
                }
                else if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Desert)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        GameMgr.Instance._WaveMgr.MakeEnemy(23, true, -99f);
                        GameMgr.Instance._WaveMgr.MakeEnemy(23, false, -99f);
                    }
                    GameMgr.Instance._WaveMgr.MakeEnemy(25, true, -99f);
                    GameMgr.Instance._WaveMgr.MakeEnemy(25, false, -99f);
                }
            }
            else if (m_BtnIndex == 1)
            {
                // Passes the negative of the whole current gold amount as an Event change.
                GameMgr.Instance._GoldUI.SetGoldValue(-GameMgr.Instance._GoldUI.m_GoldValue, GoldType.Event);
            }

        }
        else if (m_EventIndex == 14)
        {
            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._EnvMgr.m_LeafEffect.LeafEffectActive(true, 30);
                GameMgr.Instance._EnvMgr.m_LeafEffect.MakeSeed(30f, 10);
            }
        }

        else if (m_EventIndex == 15)
        {
            if(m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for(int i = 0; i < 3; i++)
                {
                    _list.Add(84);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
            else if(m_BtnIndex == 1)
            {
                // Option 1 applies a poison fog and sets the plague flag on _RandEvent instead of
                // adding cards.
                GameMgr.Instance._EnvMgr.m_FogSystem.PoisonFogSet(0.4f);

                GameMgr.Instance._RandEvent.m_PlagueCheck = true;
            }
        }
        else if (m_EventIndex == 16)
        {
            if(m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for (int i = 0; i < m_EffectValue; i++)
                {
                    _list.Add(85);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
            else if (m_BtnIndex == 1)
            {
                // Sets the flood flag on _RandEvent and lowers max population by m_EffectValue.
                GameMgr.Instance._RandEvent.m_FloodCheck = true;

                GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
            }
        }
        else if (m_EventIndex == 18)
        {
            if (m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for (int i = 0; i < 1; i++)
                {
                    _list.Add(121);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
        }
        else if (m_EventIndex == 19)
        {
            if(m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for (int i = 0; i < 3; i++)
                {
                    _list.Add(86);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
        }
        else if (m_EventIndex == 20)
        {
            if (m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for (int i = 0; i < 1; i++)
                {
                    _list.Add(136);
                }

                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
        }
        else if (m_EventIndex == 21)
        {
            if (m_BtnIndex == 0)
            {
                // Both options act only when current gold covers m_EffectValue; otherwise nothing
                // is added or charged, yet the frame still exits below. The card is sent before
                // the gold is taken.
                if(GameMgr.Instance._GoldUI.m_GoldValue >= m_EffectValue)
                {
                    List<int> _list = new List<int>();
                    
                    for (int i = 0; i < 1; i++)
                    {
                        _list.Add(140);
                    }
                    
                    GameMgr.Instance._CurDeck.SendAddCard(_list);

                    GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GoldType.Event);
                }
            }
            else if(m_BtnIndex == 1)
            {
                if (GameMgr.Instance._GoldUI.m_GoldValue >= m_EffectValue)
                {
                    List<int> _list = new List<int>();

                    for (int i = 0; i < 1; i++)
                    {
                        _list.Add(86);
                    }

                    GameMgr.Instance._CurDeck.SendAddCard(_list);

                    GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GoldType.Event);
                }
            }
        }
        else if(m_EventIndex == 22)
        {
            if(m_BtnIndex == 0)
            {
                GameMgr.Instance._AdvisorUI.GetAllRandomAdvisor();
            }
        }
        else if (m_EventIndex == 23)
        {
            if(m_BtnIndex == 0 || m_BtnIndex == 1)
            {
                // Random.Range(0, 10) yields 0 to 9, so this branch runs half the time; otherwise
                // the option does nothing.
                if (UnityEngine.Random.Range(0, 10) < 5)
                {
                    // Pools every card from the current, shown and drop piles, deletes one at
                    // random, then upgrades one random card from the rest whose m_Info.Upgrade is
                    // false.
                    List<Card> _list = new List<Card>();

                    for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
                    {
                        _list.Add(GameMgr.Instance._CurDeck.CurCardList[i]);
                    }

                    for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
                    {
                        _list.Add(GameMgr.Instance._CurDeck.ShowCardList[i]);
                    }

                    for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
                    {
                        _list.Add(GameMgr.Instance._DropDeck.DropCardList[i]);
                    }

                    int _random = UnityEngine.Random.Range(0, _list.Count);

                    GameMgr.Instance._CurDeck.DeleteCard(_list[_random], true);

                    // The deleted card is taken out of the pool so it cannot also be the one
                    // upgraded.
                    _list.RemoveAt(_random);

                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (_list[i].m_Info.Upgrade)
                        {
                            // i-- keeps the index on the element that shifts into the removed
                            // slot, so adjacent upgraded cards are all removed.
                            _list.RemoveAt(i--);
                        }
                    }

                    _random = _list.Count != 0 ? UnityEngine.Random.Range(0, _list.Count) : 0;


                    if (_list.Count != 0)
                    {
                        _list[_random].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_list[_random].m_Info.Index]);

                        // As in event 11, the upgrade effect and SetCardPosNow run only for a card
                        // in ShowCardList, but here the green line check runs whichever pile held
                        // the card.
                        if (GameMgr.Instance._CurDeck.ShowCardList.Contains(_list[_random]))
                        {
                            _list[_random].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
                            GameMgr.Instance._CurDeck.SetCardPosNow(true);
                        }

                        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
                    }
                }
            }
        }
        else if (m_EventIndex == 24)
        {
            int _count = 0;
            int _max = GameMgr.Instance._BuildingMgr.List_Building.Count;
            int _random = 0;

            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._GoldUI.SetGoldValue(-GameMgr.Instance._GoldUI.m_GoldValue, GoldType.Event);

                // The int cast rounds the share down: with 7 buildings, option 0 targets (int)1.4
                // = 1 and option 1 targets (int)3.5 = 3. Option 0 also takes all gold.
                _count = (int)(GameMgr.Instance._BuildingMgr.List_Building.Count * 0.2f);
            }
            else if (m_BtnIndex == 1)
            {
                _count = (int)(GameMgr.Instance._BuildingMgr.List_Building.Count * 0.5f);
            }

            // Tries random indices until _count buildings without m_Destroy have been destroyed or
            // 50 tries are used, so fewer may fall when most are already destroyed. Other option
            // indices leave _count at 0 and skip the loop.
            for (int mainCount = 0, tryCount = 0; mainCount < _count && _count != 0 && tryCount < 50; tryCount++)
            {
                _random = UnityEngine.Random.Range(0, _max);

                if (!GameMgr.Instance._BuildingMgr.List_Building[_random].m_Destroy)
                {
                    GameMgr.Instance._BuildingMgr.List_Building[_random].BuildingDestroy();
                    mainCount++;
                }
            }

            // The shake runs for every option of this event, including ones that destroy nothing.
            GameMgr.Instance._ScreenScroll.CameraShake(8);
        }

        else if (m_EventIndex == 25)
        {
            // Halves gold before the option check, so every option pays; the int cast rounds the
            // loss down, e.g. 125 gold loses 62.
            GameMgr.Instance._GoldUI.SetGoldValue(-(int)(GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);

            if (m_BtnIndex == 0)
            {
                GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Army);
            }
            else if (m_BtnIndex == 1)
            {
                GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Build);
            }
            else if (m_BtnIndex == 2)
            {
                GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Admin);
            }
        }

        else if (m_EventIndex == 26)
        {
            if (m_BtnIndex == 0)
            {
                // Stores the butterfly flag and m_EffectValue as its price on _RandEvent; nothing
                // else happens now.
                GameMgr.Instance._RandEvent.m_ButterFly = true;
                GameMgr.Instance._RandEvent.m_ButterFlyPrice = m_EffectValue;
            }
        }
        else if (m_EventIndex == 27)
        {
            if(m_BtnIndex == 0)
            {
                GameMgr.Instance._GoldUI.SetGoldValue(-(int)(GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
                // Both option branches of events 27 and 28 add 15 to the altar timer; they differ
                // in the cost paid alongside it.
                GameMgr.Instance._WaveMgr.m_AltarTime += 15f;
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._WaveMgr.m_AltarTime += 15f;

                GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
            }
        }
        else if (m_EventIndex == 28)
        {
            if(m_BtnIndex == 0)
            {
                for(int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
                {
                    // Lowers m_Attack by m_EffectValue on each unit in List_OurUnit at this
                    // moment.
                    GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Attack -= m_EffectValue;
                }

                GameMgr.Instance._WaveMgr.m_AltarTime += 15f;
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._GoldUI.SetGoldValue(-(int)(GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
                GameMgr.Instance._WaveMgr.m_AltarTime += 15f;
            }
        }
        else if(m_EventIndex == 29)
        {
            // The sandstorm and SandStormOff(120) run for both options, before the option check.
            GameMgr.Instance._EnvMgr.m_FogSystem.SandStormSet();
            GameMgr.Instance._EnvMgr.m_FogSystem.SandStormOff(120);

            if(m_BtnIndex == 0)
            {
                GameMgr.Instance._PoolMgr.m_SandStormCheck = true;

                // The callback clears m_SandStormCheck, so the flag stays set until it is invoked;
                // it goes to EventSlotSet with the event title, this button's description text and
                // m_EffectValue.
                EffectActive ac = (Card card) =>
                {
                    GameMgr.Instance._PoolMgr.m_SandStormCheck = false;
                };

                GameMgr.Instance._SlotMgr.EventSlotSet(GameMgr.Instance._RandEvent.GetTitle(m_EventIndex), Txt_Descript.text, m_EffectValue, "Card/illuste/RandEvent/Event_Illust_Random_29", ac);
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._GoldUI.SetGoldValue(-(int)(GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
            }
        }
        else if (m_EventIndex == 30)
        {
            if(m_BtnIndex == 0)
            {
                List<int> _list = new List<int>();

                for (int i = 0; i < 1; i++)
                {
                    _list.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Product));
                }
                
                GameMgr.Instance._CurDeck.SendAddCard(_list);
            }
            else if(m_BtnIndex == 1)
            {
                GameMgr.Instance._AdvisorUI.GetAllRandomAdvisor();
            }
        }
        else if (m_EventIndex == 31)
        {
            if (m_BtnIndex == 0)
            {
                // Charges m_EffectValue gold and starts the roulette; _norand makes this method
                // skip RandFrameExit.
                _norand = true;

                GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
                GameMgr.Instance._RandEvent.m_roulette.RouletteStart();
            }
        }
        // Reached for every handled or unhandled event, so the preview never stays visible after a
        // click.
        m_CardCheck = false;
        m_Card.gameObject.SetActive(false);

        if (!_norand)
        {
            GameMgr.Instance._RandEvent.RandFrameExit(_close);
        }
    }

    /// <summary>
    /// Shows m_Card only when Init found a preview for this option; PointerExit hides it under the
    /// same condition.
    /// </summary>
    public void PointerEnter()
    {
        if (m_CardCheck)
        {
            m_Card.gameObject.SetActive(true);
        }
    }
    public void PointerExit()
    {
        if (m_CardCheck)
        {
            m_Card.gameObject.SetActive(false);
        }
    }
}
