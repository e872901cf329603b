/*
 * Holds one shared, lazily created object that links the scene's managers together and carries the
 * rules for playing a card. Managers store themselves into its public fields, as DeckMgr does in
 * Awake, so a field stays null until its owner has registered. CardUseEnableCheck tells whether a
 * card can be afforded in gold and population. CardUse then spends the gold, applies the card
 * through the matching manager and moves it out of the hand through _CurDeck, without repeating
 * that check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMgr
{
    #region Manager

    public TitleMgr _TitleMgr;                      //Title 자원관리자
    public BGMMgr _BgmMgr;                          //게임 배경음 관리자
    public SfxMgr _SfxMgr;                          //게임 효과음 관리자
    public EventMgr _EventMgr;                      //게임 이벤트 관리자
    public EventFrame _FixEvent;                    //FixEvent 관리자
    public ScreenScroll _ScreenScroll;              //배경 풍경 관리자
    public TutorialMgr _TutorialMgr;                //튜토리얼 시스템 관리자
    public EnvMgr _EnvMgr;
    public HeroAbility _HeroAbility;                //주인공 능력치 관리자
    public CursorMgr _CursorMgr;                    //UI커서
    public KeyMap _KeyMap;                          //단축키 관리자
    public DarkFowSys _DarkFow;                     //시야차단 시스템
    public BEffectMgr _BEffectMgr;                  //전투 이펙트 관리자

    public DeckMgr _DeckMgr;                        //배치된 카드들의 인포를 담고 있는 리스트
    public CurDeck _CurDeck;                        //카드 덱 관리자
    public DropDeck _DropDeck;                      //드랍덱 관리자
    public DeckViewMgr _DeckViewMgr;

    public GoldUI _GoldUI;                          //골드를 생성, 카드 Cost 체크, 골드 UI 활성화 스크립트
    public PopulationUI _PopUI;                     //유저 Pop 상한치 체크 가능, Pop 생성량 카드 Cost 체크, 유저 Pop UI 활성화 스크립트
    public RewardUI _RewardUI;
    public ExitButtonUI _ExitUI;                    //메뉴창 활성화, UI애니메이터 재생, 카드제거, 카드 추가버튼

    public UnitCanvasMgr _UCanvsMgr;                //유닛 Canvas 관리자
    public AlarmMgr _AlarmMgr;                      //경고 알림 스크립트
    public AdvisorUI _AdvisorUI;                    //고문관 UI 관리자
    public AdvisorChoice _AdChoice;                 //고문관 선택지 UI 관리자

    public RandEvent _RandEvent;                    //랜덤 이벤트 관리자

    public WaveMgr _WaveMgr;                        //웨이브 진행 및 웨이브 시간, 유닛을 생성할 시간 체크
    public PoolMgr _PoolMgr;                        //유닛을 생성시킬 풀 스크립트

    public BuildUIMgr _BuildUIMgr;
    public UnitUIMgr _UnitUIMgr;
    public BuildingMgr _BuildingMgr;                //건물체크, 건물 생성자
    public GroundTileMgr _GroundTileMgr;            //배경(땅), 성벽 생성자
    public WallMgr _WallMgr;
    public SlotMgr _SlotMgr;                        //설치할 건물과 유닛 리스트, 유닛을 배치시킬 슬롯 리스트
    public ProductMgr _ProductMgr;                  //생산 카드 디파인, 효과 스크립트
    public AdminMgr _AdminMgr;                      //행정 카드 디파인, 효과 스크립트
    public DisturbMgr _DisturbMgr;                  //방해 카드 디파인, 효과 스크립트


    #endregion
    /// <summary>
    /// Created on the first read of Instance; the private constructor keeps any other code from
    /// making a second one.
    /// </summary>
    private static GameMgr _instance = null;
    public Vector3 MousePos;

    //-----[ Script Value ]-----//
    public int SelectOfShowCardID;                  //카드를 알림을 하는 카드정보 ID
    public int CorID;                               //코루틴 카운트
    public Card SelectOfCard;                       //선택된 카드
    public bool UI_ExitException;                   //UI_Exit 예외처리
    public MonsterInfoBox _MonsterInfoBox;
    public GameTransMgr _TransMgr;

    bool m_FirstWall;

    //스킬용
    [HideInInspector]
    public CardType m_BeforeCardType;

    //구버전
    public bool UI_Interaction = true;          //마우스 조작 체크 변수

    private GameMgr()
    {
        UI_Interaction = true;
    }

    /// <summary>
    /// Creates the object on first access; every later read returns that same object.
    /// </summary>
    public static GameMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameMgr();
            }
            return _instance;
        }
    }

    public string GunLongAtk = "attack_fire";
    public string GunShortAtk = "attack_melee";
    public string GunReload = "attack_reload";

    public string UnitIdle = "idle";
    public string UnitMove = "run";

    /// <summary>
    /// CorID 0~999 반환, 999 초과시 0 리셋
    /// </summary>
    /// <returns></returns>
    public int GetCorID()
    {
        // Post-increment returns the old value: at 999 the call returns 999 and leaves 1000, which
        // the next call resets to 0 before returning it.
        if (CorID > 999)
        {
            CorID = 0;
        }
        return CorID++;
    }

    public void BulletTimeSet(bool value)
    {
        // A time scale of 0 is left alone, so slow motion neither starts nor ends while paused.
        // Passing false restores the scale saved on Func.Instance.cocos2d rather than 1.
        if (Time.timeScale != 0)
        {
            if (value)
            {
                Func.Instance.SetTimeScale(0.2f);
            }
            else
            {
                Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
            }
        }
    }

    /// <summary>
    /// Checks the card's current cost, not its base cost, against gold, and PopCost against
    /// population where the type uses it. Army cards, most Product cards and most Admin cards need
    /// both, while Build and Disturb cards need only gold. Types not listed fall through to false.
    /// </summary>
    public bool CardUseEnableCheck(Card _card)
    {
        int m_NeedGold = _card.m_CurCost;
        if(_card.m_Info.Type.Equals(CardType.Product))
        {
            // Card 6 also needs at least Effect_ValueA + 1 cards in ShowCardList; with
            // Effect_ValueA 2, that is at least 3.
            if (_card.m_Info.Index == 6)
            {
                if (_GoldUI.GoldEnableCheck(m_NeedGold) && _PopUI.PopNumCheck(_card.m_Info.PopCost) && _CurDeck.ShowCardList.Count >= _card.m_Info.Effect_ValueA + 1)
                {
                    return true;
                }
            }
            else if (_card.m_Info.Index == 7)
            {
                // Card 7 also needs at least two cards in ShowCardList.
                if (_CurDeck.ShowCardList.Count >= 2 && _GoldUI.GoldEnableCheck(m_NeedGold) && _PopUI.PopNumCheck(_card.m_Info.PopCost))
                {
                    return true;
                }
            }
            else
            {
                if (_GoldUI.GoldEnableCheck(m_NeedGold) && _PopUI.PopNumCheck(_card.m_Info.PopCost))
                {
                    return true;
                }
            }
        }
        else if (_card.m_Info.Type.Equals(CardType.Army))
        {
            if (_GoldUI.GoldEnableCheck(m_NeedGold) && _PopUI.PopNumCheck(_card.m_Info.PopCost))
            {
                return true;
            }
        }
        else if (_card.m_Info.Type.Equals(CardType.Build))
        {
            if (_GoldUI.GoldEnableCheck(m_NeedGold))
            {
                return true;
            }
        }
        else if (_card.m_Info.Type.Equals(CardType.Admin))
        {
            // Admin ids 23, 117, 140, 40, 41 and 42 are checked for gold only; every other Admin
            // card also needs population.
            if (_card.m_Info.Index == 23 || _card.m_Info.Index == 117 || _card.m_Info.Index == 140)
            {
                if (_GoldUI.GoldEnableCheck(m_NeedGold))
                {
                    return true;
                }
            }
            else if (_card.m_Info.Index == 40 || _card.m_Info.Index == 41 || _card.m_Info.Index == 42)
            {
                if (_GoldUI.GoldEnableCheck(m_NeedGold))
                {
                    return true;
                }
            }
            else
            {
                if (_GoldUI.GoldEnableCheck(m_NeedGold) && _PopUI.PopNumCheck(_card.m_Info.PopCost))
                {
                    return true;
                }
            }
		}
        else if (_card.m_Info.Type.Equals(CardType.Disturb))
        {
            // Disturb card 125 can never be played this way, whatever the gold.
            if(_card.m_Info.Index == 125)
            {
                return false;
            }
            else if (_GoldUI.GoldEnableCheck(m_NeedGold))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the card's current cost in gold, counts the play and applies the Admin bonuses to
    /// _HeroAbility.m_SaveTime. It then runs the type's effect and takes the card out of the hand.
    /// Build cards leave through CardUseAndDelete; every other type goes through a drop call.
    /// </summary>
    public void CardUse(Card _card)
    {
        // Wall card 18 aimed at a wall under repair does nothing and returns before any gold is
        // spent or the card is touched.
        if (_card.m_Info.Type.Equals(CardType.Build) && _card.m_Building == null && _card.m_Info.Index == 18 && _card.m_Wall != null && _card.m_Wall.m_Repair)
        {
            return;
        }
        // While m_Admin63Num is above 0, each played card is copied before its effect runs, and
        // one waiting slot in List_Admin63Slot is marked over and removed. The copies are sent
        // back at the end of this method.
        if (_AdminMgr.m_Admin63Num > 0)
        {
            _AdminMgr.List_Admin63.Add(_CurDeck.CopyCard(_card));

            _AdminMgr.m_Admin63Num--;
            if (_AdminMgr.List_Admin63Slot.Count != 0)
            {
                _AdminMgr.List_Admin63Slot[0].m_SlotOver = true;
                _AdminMgr.List_Admin63Slot.RemoveAt(0);
            }
        }

        // Captured here and stored in m_BeforeCardType only after the effects have run, so the
        // effects still see the previous card's type.
        CardType t_CurCardType = _card.m_Info.Type;

        //골드 소비
        _GoldUI.SetGoldValue(-_card.m_CurCost, GoldType.Card);
        //카드 사용 기록
        _card.m_CardRecord.ATT_Play++;

        // The Scientist leader adds 5 to m_SaveTime per Admin card, and universities add
        // GetListValue of their list on top, so both can apply to one play.
        if(SaveData.LeaderIndex == LeaderKind.Scientist && _card.m_Info.Type == CardType.Admin)
        {
            _HeroAbility.m_SaveTime += 5f;
        }
        if (_BuildingMgr.List_University.Count != 0 && _card.m_Info.Type == CardType.Admin)
        {
            _HeroAbility.m_SaveTime += _BuildingMgr.GetListValue(_BuildingMgr.List_University);
        }

        if (_card.m_Info.Type.Equals(CardType.Product))
        {
            _ProductMgr.ProductEffect(_card);
            _PopUI.SetPopNum(_card.m_Info.PopCost);

            _CurDeck.CardUseAndDrop(_card);
        }
        else if (_card.m_Info.Type.Equals(CardType.Army))
        {
            // The unit is made at the first entry of List_Wall, which must exist for Army cards.
            _PoolMgr.MakeUnit(_card, _card.List_Wall[0]);
            _PopUI.SetPopNum(_card.m_Info.PopCost);
            
            _CurDeck.CardUseAndDrop(_card);
        }
        else if (_card.m_Info.Type.Equals(CardType.Admin))
        {
            _PopUI.SetPopNum(_card.m_Info.PopCost);
            _AdminMgr.AdminCardCheck(_card);
            // Admin card 69 leaves the hand through SpecialCardUseAndDrop instead of the usual
            // drop.
            if (_card.m_Info.Index == 69)
            {
                _CurDeck.SpecialCardUseAndDrop(_card);
            }
            else
            {
                _CurDeck.CardUseAndDrop(_card);
            }
        }
        else if (_card.m_Info.Type.Equals(CardType.Build))
        {
            // Without a target building, the card either raises an existing wall or builds
            // something new; with one, it levels that building up.
            if (_card.m_Building == null)
            {
                _card.m_TileCheck = true;
                if (_card.m_Info.Index == 18 && _card.m_Wall != null)
                {
                    if (!_card.m_Wall.m_Repair)
                    {
                        // Pre-increment raises m_level before SetLevel reads it, so a level-2 wall
                        // is set to level 3.
                        _card.m_Wall.SetLevel(++_card.m_Wall.m_level);
                        _CurDeck.CardUseAndDelete(_card);
                    }
                }
                else
                {
                    // The first card 18 placed without a target wall calls fixed event 2 once;
                    // m_FirstWallCheck keeps it from firing again.
                    if (!_WallMgr.m_FirstWallCheck && _card.m_Info.Index == 18)
                    {
                        _WallMgr.m_FirstWallCheck = true;
                        _EventMgr.m_FixEvent.EventCall(2, 4f);
                    }
                    _BuildingMgr.Build(_card);
                    _CurDeck.CardUseAndDelete(_card);
                }
            }
            else
            {
                _card.m_Building.BuildingLevelUp();
                // After levelling, card 129 adds one new copy of itself to the deck, in upgraded
                // form if the played card was upgraded.
                if (_card.m_Info.Index == 129)
                {
                    if (_card.m_Info.Upgrade)
                    {
                        List<int> t_List = new List<int>();
                        for (int i = 0; i < 1; i++)
                        {
                            t_List.Add(129);
                        }
                        _CurDeck.SendAddUpgradeCard(t_List);
                    }
                    else
                    {
                        List<int> t_List = new List<int>();
                        for (int i = 0; i < 1; i++)
                        {
                            t_List.Add(129);
                        }
                        _CurDeck.SendAddCard(t_List);
                    }
                }
                 _CurDeck.CardUseAndDelete(_card);
            }
        }
        else if(_card.m_Info.Type.Equals(CardType.Disturb))
        {
            _DisturbMgr.DisturbCardCheck(_card);
            _CurDeck.CardUseAndDrop(_card);
        }
        _CurDeck.ShowLineCheck(CardLine.Green);
        m_BeforeCardType = t_CurCardType;

        // The copies queued above are sent together through SendFishCard and the queue is cleared,
        // so each copy is sent only once.
        if(_AdminMgr.List_Admin63.Count > 0)
        {
            List<Card> t_List = new List<Card>();
            for (int i = 0; i < _AdminMgr.List_Admin63.Count; i++)
            {
                t_List.Add(_AdminMgr.List_Admin63[i]);
            }
            _CurDeck.SendFishCard(t_List, 1, true);
            _AdminMgr.List_Admin63.Clear();
        }
    }
}
