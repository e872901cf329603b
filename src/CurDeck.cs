/*
 * Manages a card game's draw pile (CurCardList), a staging list (ReadyCardList) and the visible
 * hand (ShowCardList), and moves pooled Card objects between them and the drop deck's DropCardList
 * with tweened animations. Most operations are MEC coroutines that put an id into List_CorCheck
 * when they start and remove it when they finish. CorCheck is true only while that list is empty,
 * and queued work waits on it, so operations run one after another. A draw stages cards through
 * MakeDrawList and deals them one by one with CardSend. When the pile runs dry, DeckSwap returns
 * the discards to it and the draw restarts for the rest. A paid redraw charges gold, discards the
 * hand, restarts the cooldown in ReDrawC and draws again.
 */
#region USING

using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using MEC;

#endregion

public class CurDeck : MonoBehaviour
{
    #region PUBLIC
    /// <summary>
    /// When false, ShufferCurList and ShuffleReadyList return without reordering. Both also skip
    /// shuffling while the tutorial manager reports m_TutorialOff as false.
    /// </summary>
    public bool m_Shuffle;
    /// <summary>
    /// Every card is taken from this pool with GetNextObj and goes back to it through CardAddPool.
    /// </summary>
    public MemoryPool Pool_Card;
    /// <summary>
    /// Its fillAmount also holds the redraw cooldown state. ReDrawC sets it to 1 and drains it to
    /// 0. DrawCurDeck treats 0 as "cooldown finished".
    /// </summary>
    public Image Img_FadeBack;
    public GameObject pf_Card;
    /// <summary>
    /// Parent of every deck and hand card, so CurDeckCardPos and the fan positions are local to
    /// this transform.
    /// </summary>
    public Transform Tf_Hand;
    public Transform Tf_Fly;

    public Text Txt_CardNum;
    /// <summary>
    /// Shows m_CurCardNum; it is rewritten by MakeCurDeck and CurDeckNumSet.
    /// </summary>
    public TextMeshProUGUI Tm_CardNum;
    public GameObject Obj_DrawBtn;
    public ButtonInfoUI m_BtnInfo;
    /// <summary>
    /// Shows m_DrawCost. DrawCostTxtColorSet turns it red when the player's gold is below the cost.
    /// </summary>
    public Text Txt_Redraw;
    /// <summary>
    /// Whole seconds left on the redraw cooldown, written every frame by ReDrawC.
    /// </summary>
    public Text Txt_DrawTime;
    public ParticleSystem Part_Effect;
    public GameObject Obj_loopEffect;
    public Image Img_DeckIcon;
    public Sprite Spr_DrawDisable;
    public Sprite Spr_Drawable;
    public GameObject Obj_Warning;
    public GameObject Obj_InfoBox;
    public GameObject Obj_CurDeckInfoBox;
    public GameObject Obj_CurDeckGlow;

    public CardDraw_UI m_CardDrawUI;
    public CardCraftEffect m_CraftEffect;
    public Material[] Mat_Font;

    [Header("------------조작용 변수-----------")]
    public int m_DrawCardNum;
    /// <summary>
    /// Card ids for the starting deck, read by MakeCurDeck. Values below 1000 index List_CardDB;
    /// values of 1000 and above index List_CardUpDB at value minus 1000. For example, 1003 picks
    /// List_CardUpDB[3].
    /// </summary>
    public int[] CardNums;
    /// <summary>
    /// Draw pile. Cards here are inactive, face down and scaled to 0.1 at CurDeckCardPos.
    /// </summary>
    [HideInInspector] public List<Card> CurCardList = new List<Card>();
    /// <summary>
    /// Cards taken out of the pile (by MakeDrawList, MakeArmyList or MakeReadyList) and waiting to
    /// be dealt. CardSend always deals element 0.
    /// </summary>
    [HideInInspector] public List<Card> ReadyCardList = new List<Card>();
    /// <summary>
    /// The hand. A card's position in this list sets its fan slot and its key-number label. The
    /// draw code never lets it grow past 10.
    /// </summary>
    [HideInInspector] public List<Card> ShowCardList = new List<Card>();
    /// <summary>
    /// Ids of the running coroutines. An empty list means the deck is idle. The single-card
    /// SendFishCardC uses the fixed id 7 instead of GetCorID.
    /// </summary>
    [HideInInspector] public List<int> List_CorCheck = new List<int>();
    /// <summary>
    /// Base redraw cooldown in seconds, set to 15 in Awake. ReDrawC adds it only when basic_time is
    /// true.
    /// </summary>
    [HideInInspector] public float m_DrawCoolTime = 0f;
    /// <summary>
    /// Extra seconds added to the next cooldown. It is reset to 0 by a paid redraw and when a
    /// cooldown finishes.
    /// </summary>
    [HideInInspector] public float m_OnceDrawCoolTime = 0f;

    /// <summary>
    /// Gold charged for a paid redraw, as computed by SetDrawCost (wave-scaled value, Chronicler
    /// discount, plus m_ThiefValue).
    /// </summary>
    [HideInInspector] public int m_DrawCost;
    /// <summary>
    /// Local resting position of pile cards and the end point of every "add to deck" flight.
    /// </summary>
    [HideInInspector] public Vector3 CurDeckCardPos;
    /// <summary>
    /// Per-wave cost factor, set to 20 in Awake. The cost before modifiers is this value times the
    /// wave index. For example, wave 3 gives 60.
    /// </summary>
    [HideInInspector] public int m_DrawMulValue;
    Vector3 CurDeckCardPos_save;
    /// <summary>
    /// False until the first DrawCurDeck call. That first call deals without charging gold,
    /// discarding or starting a cooldown.
    /// </summary>
    bool m_FirstDraw = false;
    /// <summary>
    /// True while a draw is under way. DrawCurDeck refuses to run while it is set, and the draw
    /// coroutines clear it once the whole hand has been dealt.
    /// </summary>
    [HideInInspector] public bool m_DrawBtnCheck = false;
    /// <summary>
    /// True after the first draw and after a cooldown finishes. While true, the next redraw does
    /// not charge gold. ReDrawC sets it false when a new cooldown starts.
    /// </summary>
    bool m_DrawFree = false;
    /// <summary>
    /// Pile count shown to the player. It is changed only by MakeCard and CurDeckNumSet, and it
    /// still counts cards moved into ReadyCardList until CardSend deals them.
    /// </summary>
    private int m_CurCardNum = 0;

    /// <summary>
    /// Draw phase. DrawCurDeckC sets Draw while dealing, SwapDraw when it must restart after
    /// reshuffling discards, and Stand when done. SwapDrawCheck makes queued coroutines wait during
    /// SwapDraw.
    /// </summary>
    [HideInInspector] public CurDeckState m_CurDeckState;

    /// <summary>
    /// Count of redraws that were charged gold. ATT_DrawNum below counts every redraw after the
    /// first draw.
    /// </summary>
    [HideInInspector] public int ATT_PayDraw;
    [HideInInspector] public int ATT_DrawNum;
    /// <summary>
    /// Flat amount added to the draw cost after the Chronicler discount.
    /// </summary>
    [HideInInspector] public int m_ThiefValue;
    /// <summary>
    /// World rotation of the first pile card, captured in MakeCurDeck. Each card is given this
    /// rotation just before it flies into the hand.
    /// </summary>
    Quaternion CardDrawRotValue;
    #endregion

    #region PRIVATE
    /// <summary>
    /// Handle of the latest SetCardPos layout. Callers kill it before starting a new layout, then
    /// wait on the new handle.
    /// </summary>
    CoroutineHandle m_Corhandle1;
    CoroutineHandle m_Corhandle2;
    /// <summary>
    /// Handle of the cooldown coroutine ReDrawC. ReDraw and paid redraws kill it so only one
    /// cooldown runs at a time.
    /// </summary>
    [HideInInspector] public CoroutineHandle m_Corhandle3;
    /// <summary>
    /// Handle of the last CardDropToCur started by DeckSwap.
    /// </summary>
    CoroutineHandle m_Corhandle4;
    Transform Tf;
    /// <summary>
    /// While non-zero, cards entering ReadyCardList through ReadyListTypeCheck, and discards pulled
    /// into the hand by CardDropToShowC, are switched to their upgraded info.
    /// </summary>
    [HideInInspector] public int m_CardType1 = 0;
    int m_FontIndex;
    /// <summary>
    /// Extra cards added to the next first draw or redraw. It is reset to 0 right after being used.
    /// </summary>
    [HideInInspector] public int m_PlusDraw = 0;
    #endregion

    /// <summary>
    /// Registers this component as GameMgr.Instance._CurDeck, so GameMgr must already exist when
    /// this object wakes.
    /// </summary>
    void Awake()
    {
        ATT_DrawNum = 0;
        ATT_PayDraw = 0;
        Tf = transform;
        m_DrawMulValue = 20;
        GameMgr.Instance._CurDeck = this;

        // Local position under Tf_Hand where the pile sits. The copy in CurDeckCardPos_save keeps
        // the starting value.
        CurDeckCardPos = new Vector3(-870f, -470f, 0f);
        CurDeckCardPos_save = CurDeckCardPos;
        if (m_DrawCardNum == 0)
            m_DrawCardNum = 5;
        m_DrawCoolTime = 15f;
    }
    void Start()
    {
        // Start uses the multiplier once, the same rule DrawCurDeck applies at wave 0, so the
        // first displayed cost is not zero.
        SetDrawCost(m_DrawMulValue);
    }

    /// <summary>
    /// Builds the pile and schedules the opening hand. CardNums must have at least one entry,
    /// because CurCardList[0] is read to capture the draw rotation.
    /// </summary>
    public void MakeCurDeck()
    {
        for (int i = 0; i < CardNums.Length; i++)
            MakeCard(CardNums[i], true);

        // With the General leader, MaxPopUpdate is called with m_GeneralValue once for every Army
        // card in the starting pile.
        if (SaveData.LeaderIndex == LeaderKind.General)
        {
            for (int i = 0; i < CurCardList.Count; i++)
            {
                if (CurCardList[i].m_Info.Type.Equals(CardType.Army))
                    GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
            }
        }
        CardDrawRotValue = CurCardList[0].m_Tf.rotation;
        // MakeCard has already incremented m_CurCardNum once per card, so 12 ids show 12.
        Tm_CardNum.text = m_CurCardNum.ToString();

        Obj_loopEffect.SetActive(true);
        // FirstDraw blocks the draw button during its 2 second wait, then triggers the free first
        // draw.
        Timing.RunCoroutine(FirstDraw(2.0f));
    }
    /// <summary>
    /// Takes a pooled card, fills it from the base or upgraded DB (index 1000 and above selects
    /// List_CardUpDB[index - 1000]), and parks it face down (z 180), scaled 0.1 and hidden at the
    /// pile position. Only when CurDeck is true is it added to the pile and counted; otherwise the
    /// caller owns the card.
    /// </summary>
    public Card MakeCard(int index, bool CurDeck)
    {
        Card new_card;
        GameObject card;
        card = Pool_Card.GetNextObj(CurDeckCardPos);
        new_card = card.GetComponent<Card>();
        if (index < 1000)
            new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
        else
            new_card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[index - 1000]);
        new_card.m_TrailEffect.SetActive(false);
        new_card.m_Tf.SetParent(Tf_Hand);
        new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 180f);
        new_card.m_Tf.localScale = new Vector3(0.1f, 0.1f, 1);
        new_card.m_Tf.localPosition = CurDeckCardPos;
        // With the Revolutionist advisor, the card's MouseCost is set to 0 and its cost display is
        // refreshed.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
        {
            new_card.m_Info.MouseCost = 0;
            new_card.CostInfoUpdate();
        }
        if (CurDeck)
        {
            CurCardList.Add(new_card);
            m_CurCardNum++;
        }
        new_card.gobj.SetActive(false);

        return new_card;
    }
    /// <summary>
    /// Same setup as MakeCard, but the card is flagged m_OneUse, placed at the caller's x and y,
    /// and never added to any list.
    /// </summary>
    public Card MakeOneUseCard(int index, Vector3 pos)
    {
        Card new_card;
        GameObject card;
        card = Pool_Card.GetNextObj(CurDeckCardPos);
        new_card = card.GetComponent<Card>();
        if (index < 1000)
            new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
        else
            new_card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[index - 1000]);
        new_card.m_OneUse = true;
        new_card.m_TrailEffect.SetActive(false);
        new_card.m_Tf.SetParent(Tf_Hand);
        new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 180f);
        new_card.m_Tf.localScale = new Vector3(0.1f, 0.1f, 1);
        new_card.m_Tf.localPosition = new Vector3(pos.x, pos.y, 0);

        new_card.gobj.SetActive(false);
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
        {
            new_card.m_Info.MouseCost = 0;
            new_card.CostInfoUpdate();
        }
        return new_card;
    }
    /// <summary>
    /// 덱 추가
    /// </summary>
    /// <param name="index"></param>
    public void AddCard(int index)
    {

        // Accepts only a base-DB index in range; any other value is logged and nothing is created.
        // Unlike MakeCurDeck, this path also bumps m_AddCardNum and refreshes the fortress.
        if (index >= 0 && index < GameMgr.Instance._DeckMgr.List_CardDB.Count)
        {
            Card new_card;
            GameObject card;
            card = Pool_Card.GetNextObj(CurDeckCardPos);
            new_card = card.GetComponent<Card>();
            new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
            new_card.m_TrailEffect.SetActive(false);
            new_card.m_Tf.SetParent(Tf_Hand);
            new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 180f);
            new_card.m_Tf.localScale = new Vector3(0.1f, 0.1f, 1);
            new_card.m_Tf.localPosition = CurDeckCardPos;
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
            {
                new_card.m_Info.MouseCost = 0;
                new_card.CostInfoUpdate();
            }
            CurCardList.Add(new_card);
            // Unlike MakeCard, this goes through CurDeckNumSet so the label updates at once.
            CurDeckNumSet(1);
            new_card.gobj.SetActive(false);
            GameMgr.Instance._EventMgr.m_AddCardNum++;
            if (new_card.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
                GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
            // Every path that adds a card to the pile ends with FortressUpdate after the list has
            // changed.
            GameMgr.Instance._BuildingMgr.FortressUpdate();
        }
        else
            Log_Controller.ErLog("Error : AddCard Fail... 없는 index 입니다");
    }
    public void AddCardDelay(int index, bool upgrade)
    {
        Timing.RunCoroutine(AddCardC(index, upgrade));
    }
    /// <summary>
    /// Adds the card to CurCardList straight away, but only raises the shown count after 1.8
    /// seconds. Its id stays registered for that time, so queued draws wait. The index is not
    /// range-checked here.
    /// </summary>
    IEnumerator<float> AddCardC(int index, bool upgrade)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);
        GameObject card;
        Card new_card;
        card = Pool_Card.GetNextObj(CurDeckCardPos);
        new_card = card.GetComponent<Card>();
        if (upgrade)
            new_card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[index]);
        else
            new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
        new_card.m_Tf.SetParent(Tf_Hand);
        new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 180f);
        new_card.m_Tf.localScale = new Vector3(0.1f, 0.1f, 1);
        new_card.m_Tf.localPosition = CurDeckCardPos;
        new_card.m_TrailEffect.SetActive(false);

        CurCardList.Add(new_card);
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
        {
            new_card.m_Info.MouseCost = 0;
            new_card.CostInfoUpdate();
        }
        yield return Timing.WaitForSeconds(1.8f);
        CurDeckNumSet(1);

        new_card.gobj.SetActive(false);
        if (new_card.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
            GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
        GameMgr.Instance._BuildingMgr.FortressUpdate();
        List_CorCheck.Remove(_id);
    }
    //-------------------추가------------------   
    public CoroutineHandle SendAddCard(Card _card, bool CorCheck)
    {
        // Returns the handle so the caller can wait until the card has landed in the pile.
        return Timing.RunCoroutine(SendAddCardC(_card, CorCheck));
    }
    public CoroutineHandle SendCraftCard(Card _card)
    {
        return Timing.RunCoroutine(SendCraftCardC(_card));
    }

    public void SendAddCard(int index)
    {
        Timing.RunCoroutine(SendAddCardC(index, false, false));
    }

    public void SendAddUpgradeCard(int index)
    {
        Timing.RunCoroutine(SendAddCardC(index, true, false));
    }

    public void SendAddUpgradeFreeCard(int index)
    {
        Timing.RunCoroutine(SendAddCardC(index, true, true));
    }
    public void SendAddUpgradeCard(List<int> _list)
    {
        Timing.RunCoroutine(SendAddCardC(_list, true));
    }
    public void SendAddFreeCard(int index, bool upgrade)
    {
        Timing.RunCoroutine(SendAddCardC(index, upgrade, true));
    }
    /// <summary>
    /// A list of two or more uses the batch animation. A single id uses the one-card path. An empty
    /// list does nothing.
    /// </summary>
    public void SendAddCard(List<int> _list)
    {
        if (_list.Count > 1)
            Timing.RunCoroutine(SendAddCardC(_list, false));
        else if (_list.Count == 1)
            Timing.RunCoroutine(SendAddCardC(_list[0], false, false));
    }

    /// <summary>
    /// Flies an existing card (one that just played the craft effect) into the pile. The steps take
    /// 0.3 s of effect, a 0.7 s fade, a 0.2 s pause and a 0.5 s flight before the card joins
    /// CurCardList.
    /// </summary>
    IEnumerator<float> SendCraftCardC(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        _card.m_Tf.SetParent(Tf_Hand);
        // Z is zeroed so the Bezier start point on the next lines lies in the hand plane.
        _card.m_Tf.localPosition = new Vector3(_card.m_Tf.localPosition.x, _card.m_Tf.localPosition.y, 0f);
        m_CraftEffect.PlayCardCraft();
        _card.SetState(CardState.Used);
        yield return Timing.WaitForSeconds(0.3f);
        _card.CardFadeIn(0.7f);
        yield return Timing.WaitForSeconds(0.7f);
        m_CraftEffect.Exit();
        yield return Timing.WaitForSeconds(0.2f);

        GameMgr.Instance._SfxMgr.PlaySfx(40);
        // The three tweens run together: turn face down, arc through the control point (-600, 100)
        // to the pile, and shrink to 0.1. This ends at the same pose as a resting pile card, so
        // hiding it afterwards is seamless.
        Func.Instance.cocos2d.RotationTo(0.45f, new Vector3(0, 0f, 180f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.5f, new Vector3(_card.m_Tf.localPosition.x, _card.m_Tf.localPosition.y, 0), new Vector3(-600f, 100, 0f), CurDeckCardPos, ref _card.gobj);
        Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.1f, 0.1f), ref _card.gobj);
        yield return Timing.WaitForSeconds(0.5f);

        _card.m_TrailEffect.SetActive(false);
        CurCardList.Add(_card);
        CurDeckNumSet(1);

        _card.gobj.SetActive(false);
        if (_card.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
            GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
        GameMgr.Instance._BuildingMgr.FortressUpdate();
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Waits until the deck is idle, then creates all cards face up at scale 0.7, fading in. After
    /// 0.8 seconds they all fly to the pile in the same frame and are added after a further 0.5
    /// seconds.
    /// </summary>
    IEnumerator<float> SendAddCardC(List<int> _list, bool upgrade)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck())
            yield return 0f;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);
        List<Card> _cardlist = new List<Card>();
        for (int i = 0; i < _list.Count; i++)
        {
            GameObject card;
            Card new_card;
            card = Pool_Card.GetNextObj(new Vector3(0f, 0f, 0f));
            new_card = card.GetComponent<Card>();
            if (upgrade)
                new_card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_list[i]]);
            else
                new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[_list[i]]);

            new_card.SetState(CardState.Used);
            new_card.m_CardUI.CardSetTransparent(0f);
            new_card.CardFadeIn(0.8f);
            new_card.m_Tf.SetParent(Tf_Hand);
            new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 0f);
            new_card.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
            // Cards are stacked 5 units apart to the left, so three cards sit at x 0, -5 and -10.
            new_card.m_Tf.localPosition = new Vector3(i * -5f, 0, 0f);
            new_card.m_TrailEffect.SetActive(true);

            _cardlist.Add(new_card);
        }
        yield return Timing.WaitForSeconds(0.8f);

        for (int i = 0; i < _list.Count; i++)
        {
            _cardlist[i].m_Tf.localPosition = new Vector3(_cardlist[i].m_Tf.localPosition.x, _cardlist[i].m_Tf.localPosition.y, 0f);
            GameMgr.Instance._SfxMgr.PlaySfx(40);
            Func.Instance.cocos2d.RotationTo(0.45f, new Vector3(0, 0f, 180f), ref _cardlist[i].gobj);
            Func.Instance.cocos2d.BezierMoveLocal(0.5f, _cardlist[i].m_Tf.localPosition, new Vector3(-600f, 100, 0f), CurDeckCardPos, ref _cardlist[i].gobj);
            Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.1f, 0.1f), ref _cardlist[i].gobj);
        }
        yield return Timing.WaitForSeconds(0.5f);

        // List, counter, population and fortress updates happen per card, only after every flight
        // has finished.
        for (int i = 0; i < _cardlist.Count; i++)
        {
            CurCardList.Add(_cardlist[i]);
            CurDeckNumSet(1);
            _cardlist[i].gobj.SetActive(false);
            if (_cardlist[i].m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
                GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
            GameMgr.Instance._BuildingMgr.FortressUpdate();
        }
        yield return Timing.WaitForSeconds(0.2f);
        for (int i = 0; i < _cardlist.Count; i++)
            _cardlist[i].m_TrailEffect.SetActive(false);

        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// One-card version of the batch add. When free is true, MouseCost is set to 0 and the card is
    /// refreshed before it is shown.
    /// </summary>
    IEnumerator<float> SendAddCardC(int index, bool upgrade, bool free)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck())
            yield return 0f;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        GameObject card;
        Card new_card;
        card = Pool_Card.GetNextObj(new Vector3(0f, 0f, 0f));
        new_card = card.GetComponent<Card>();
        if (upgrade)
            new_card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[index]);
        else
            new_card.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
        new_card.SetState(CardState.Used);
        new_card.m_CardUI.CardSetTransparent(0f);
        new_card.CardFadeIn(0.8f);
        new_card.m_Tf.SetParent(Tf_Hand);
        new_card.m_Tf.localRotation = Quaternion.Euler(0, 0, 0f);
        new_card.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
        new_card.m_Tf.localPosition = new Vector3(0, 0, 0f);
        new_card.m_TrailEffect.SetActive(true);
        if(free)
        {
            new_card.m_Info.MouseCost = 0;
            new_card.Refresh();
        }
        yield return Timing.WaitForSeconds(0.8f);

        GameMgr.Instance._SfxMgr.PlaySfx(40);
        Func.Instance.cocos2d.RotationTo(0.45f, new Vector3(0, 0f, 180f), ref card);
        Func.Instance.cocos2d.BezierMoveLocal(0.5f, new_card.m_Tf.localPosition, new Vector3(-600f, 100, 0f), CurDeckCardPos, ref card);
        Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.1f, 0.1f), ref card);
        yield return Timing.WaitForSeconds(0.5f);

        new_card.m_TrailEffect.SetActive(false);
        CurCardList.Add(new_card);
        CurDeckNumSet(1);

        new_card.gobj.SetActive(false);
        if (new_card.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
            GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
        GameMgr.Instance._BuildingMgr.FortressUpdate();
        yield return Timing.WaitForSeconds(0.2f);
        new_card.m_TrailEffect.SetActive(false);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// With CorCheck true, waits for the deck to be idle. With false, it starts at once with a 0.3
    /// second scale to 0.7 and registers its id afterwards, so it can run alongside another
    /// registered coroutine.
    /// </summary>
    IEnumerator<float> SendAddCardC(Card _card, bool CorCheck)
    {
        if (CorCheck)
        {
            while (!GameMgr.Instance._CurDeck.CorCheck())
                yield return 0f;
        }
        else
        {
            _card.m_TrailEffect.SetActive(true);
            _card.m_Tf.localRotation = Quaternion.Euler(0, 0, 0f);
            Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, 0f), 0.3f, ref _card.gobj);
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.7f, 0.7f), ref _card.gobj);
            yield return Timing.WaitForSeconds(0.3f);
        }

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        // The card is re-parented and snapped to the hand centre at scale 0.7 before its flight,
        // whatever pose it came in with.
        _card.m_Tf.SetParent(Tf_Hand);
        _card.m_Tf.localRotation = Quaternion.Euler(0, 0, 0f);
        _card.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
        _card.m_Tf.localPosition = new Vector3(0, 0, 0f);
        _card.m_TrailEffect.SetActive(true);
        yield return Timing.WaitForSeconds(0.4f);
        GameMgr.Instance._SfxMgr.PlaySfx(40);
        Func.Instance.cocos2d.RotationTo(0.45f, new Vector3(0, 0f, 180f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.5f, _card.m_Tf.localPosition, new Vector3(-600f, 100, 0f), CurDeckCardPos, ref _card.gobj);
        Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.1f, 0.1f), ref _card.gobj);
        yield return Timing.WaitForSeconds(0.5f);

        _card.m_TrailEffect.SetActive(false);
        CurCardList.Add(_card);
        CurDeckNumSet(1);

        _card.gobj.SetActive(false);
        if (_card.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
            GameMgr.Instance._PopUI.MaxPopUpdate(GameMgr.Instance._HeroAbility.m_GeneralValue);
        GameMgr.Instance._BuildingMgr.FortressUpdate();
        List_CorCheck.Remove(_id);
    }

    //-------------------삭----------------------   
    public void DeleteCard(Card _card, bool burn)
    {
        Timing.RunCoroutine(DeleteCardC(_card, burn));
    }

    /// <summary>
    /// Removes the card from every list that holds it (pile, hand, staging, discards) and adjusts
    /// each counter. It then pays JunkShop gold, optionally plays the burn, and returns the card to
    /// the pool. With the Priest advisor, it finally upgrades one random non-upgraded card.
    /// </summary>
    IEnumerator<float> DeleteCardC(Card _card, bool burn)
    {
        if (CurCardList.Contains(_card))
        {
            CurCardList.Remove(_card);
            CurDeckNumSet(-1);
        }
        if (ShowCardList.Contains(_card))
            ShowCardUpdate(_card, false);

        if (ReadyCardList.Contains(_card))
            ReadyCardList.Remove(_card);

        if (GameMgr.Instance._DropDeck.DropCardList.Contains(_card))
        {
            GameMgr.Instance._DropDeck.DropCardList.Remove(_card);
            GameMgr.Instance._DropDeck.SetDropCardNum(-1);
        }
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.JunkShop))
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.JunkShop), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        // The burn only plays on a visible card, so the card is reactivated at (0, 20), scale 0.8,
        // with its collider off. The 0.75 second wait covers the 0.7 second burn.
        if (burn)
        {
            _card.m_Tf.localPosition = new Vector3(0, 20f, 0);
            _card.m_Tf.localScale = new Vector3(0.8f, 0.8f, 1);
            _card.m_Tf.localRotation = Quaternion.identity;
            _card.SaveInfoInit();
            _card.m_Collider.enabled = false;
            _card.gameObject.SetActive(true);
            _card.LineOff();
            _card.CardBurn_RT(0.7f, true);
            yield return Timing.WaitForSeconds(0.75f);
        }
        CardAddPool(_card);
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Priest))
        {
            // 삭제한 카드를 제외한 나머지 승급 리스트에 추가
            List<Card> _list = new List<Card>();
            for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
            {
                if (!GameMgr.Instance._CurDeck.CurCardList[i].m_Upgrade)
                {
                    if (GameMgr.Instance._CurDeck.CurCardList[i] != _card)
                        _list.Add(GameMgr.Instance._CurDeck.CurCardList[i]);
                }
            }
            for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            {
                if (!GameMgr.Instance._CurDeck.ShowCardList[i].m_Upgrade)
                {
                    if (GameMgr.Instance._CurDeck.ShowCardList[i] != _card)
                        _list.Add(GameMgr.Instance._CurDeck.ShowCardList[i]);
                }
            }
            for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
            {
                if (!GameMgr.Instance._DropDeck.DropCardList[i].m_Upgrade)
                {
                    if (GameMgr.Instance._DropDeck.DropCardList[i] != _card)
                        _list.Add(GameMgr.Instance._DropDeck.DropCardList[i]);

                }
            }
            // Random.Range with ints excludes the maximum. When the list is empty it returns 0,
            // which is why the Count check below guards the indexing.
            int rd_num = Random.Range(0, _list.Count);
            if (_list.Count != 0)
            {
                // The card's base Index selects its upgraded entry. For example, Index 12 becomes
                // List_CardUpDB[12].
                _list[rd_num].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_list[rd_num].m_Info.Index]);

                // Only a card in the hand gets the upgrade effect and a refresh of its highlight
                // lines.
                if (ShowCardList.Contains(_list[rd_num]))
                {
                    _list[rd_num].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
                    ShowLineCheck(CardLine.Green);
                }
                GameMgr.Instance._CurDeck.SetCardPosNow(true);
            }
        }
        if (burn)
            GameMgr.Instance._CurDeck.SetCardPosNow(true);
    }
    /// <summary>
    /// Removes every copy whose Index matches from the pile, the hand and the discards. Then, if
    /// the Priest advisor is active, it upgrades one random card per removed copy. For example, two
    /// copies in the pile and one in the hand give cnt 3 and up to three upgrades.
    /// </summary>
    public void DeleteCard(int index)
    {
        int num = CurCardList.Count;
        int cnt = 0;
        for (int i = 0; i < num; i++)
        {
            if (CurCardList[i].m_Info.Index == index)
            {
                CardAddPool(CurCardList[i]);
                // RemoveAt(i--) together with num-- makes the loop re-check the card that shifts
                // into slot i, so adjacent copies are not skipped.
                CurCardList.RemoveAt(i--);
                CurDeckNumSet(-1);
                num--;
                cnt++;
            }
        }
        num = ShowCardList.Count;
        for (int i = 0; i < num; i++)
        {
            if (ShowCardList[i].m_Info.Index == index)
            {
                CardAddPool(ShowCardList[i]);
                // ShowCardRemove hides the key-number labels instead of renumbering them.
                ShowCardRemove(i--);
                num--;
                cnt++;
            }
        }
        num = GameMgr.Instance._DropDeck.DropCardList.Count;
        for (int i = 0; i < num; i++)
        {
            if (GameMgr.Instance._DropDeck.DropCardList[i].m_Info.Index == index)
            {
                CardAddPool(GameMgr.Instance._DropDeck.DropCardList[i]);
                GameMgr.Instance._DropDeck.DropCardList.RemoveAt(i--);
                GameMgr.Instance._DropDeck.SetDropCardNum(-1);
                num--;
                cnt++;
            }
        }

        // The candidate list is rebuilt on every pass, so a card upgraded in one pass is no longer
        // picked in the next.
        for (int i = 0; i < cnt; i++)
        {
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Priest))
            {
                // 삭제한 카드를 제외한 나머지 승급 리스트에 추가
                List<Card> _list = new List<Card>();
                for (int j = 0; j < GameMgr.Instance._CurDeck.CurCardList.Count; j++)
                {
                    if (!GameMgr.Instance._CurDeck.CurCardList[j].m_Upgrade)
                        _list.Add(GameMgr.Instance._CurDeck.CurCardList[j]);
                }
                for (int j = 0; j < GameMgr.Instance._CurDeck.ShowCardList.Count; j++)
                {
                    if (!GameMgr.Instance._CurDeck.ShowCardList[j].m_Upgrade)
                        _list.Add(GameMgr.Instance._CurDeck.ShowCardList[j]);
                }
                for (int j = 0; j < GameMgr.Instance._DropDeck.DropCardList.Count; j++)
                {
                    if (!GameMgr.Instance._DropDeck.DropCardList[j].m_Upgrade)
                        _list.Add(GameMgr.Instance._DropDeck.DropCardList[j]);

                }
                int rd_num = Random.Range(0, _list.Count);
                if (_list.Count != 0)
                {
                    _list[rd_num].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_list[rd_num].m_Info.Index]);

                    if (ShowCardList.Contains(_list[rd_num]))
                    {
                        _list[rd_num].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
                        ShowLineCheck(CardLine.Green);
                    }
                    GameMgr.Instance._CurDeck.SetCardPosNow(true);
                }
            }
        }
    }
    //---------------덱 코스트 & 드로우--------------   
    public void UpdateDrawCost()
    {
        // Same as DrawCostUpdate. For example, wave 3 and a multiplier of 20 pass 60 before the
        // discount and m_ThiefValue are applied.
        SetDrawCost(m_DrawMulValue * GameMgr.Instance._WaveMgr.m_WaveIndex);
    }
    public void DrawCostTxtColorSet()
    {
        if (m_DrawCost > GameMgr.Instance._GoldUI.m_GoldValue)
            Txt_Redraw.color = Collector.Color_Red;
        else
            Txt_Redraw.color = Collector.Color_Basic;

    }
    /// <summary>
    /// With Chronicler, the value is scaled by (1 - percent) and rounded up. For example, 60 with
    /// 0.25 gives 45. m_ThiefValue is added afterwards, so the discount never reduces it.
    /// </summary>
    public void SetDrawCost(int value)
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Chronicler))
            value = Mathf.CeilToInt(value * (1 - GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Chronicler)));
        m_DrawCost = value + m_ThiefValue;

        Txt_Redraw.text = m_DrawCost.ToString();
        DrawCostTxtColorSet();
    }

    public void DrawCostUpdate()
    {
        SetDrawCost(m_DrawMulValue * GameMgr.Instance._WaveMgr.m_WaveIndex);
    }
    /// <summary>
    /// Holds m_DrawBtnCheck true during the delay so the player cannot start a draw, then clears it
    /// just before DrawCurDeck, which would otherwise reject the call.
    /// </summary>
    IEnumerator<float> FirstDraw(float time)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        m_DrawBtnCheck = true;
        yield return Timing.WaitForSeconds(time);
        m_DrawBtnCheck = false;
        DrawCurDeck();
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// True only when no registered coroutine is running. Most queued operations poll this each
    /// frame.
    /// </summary>
    public bool CorCheck()
    {
        return List_CorCheck.Count == 0 ? true : false;
    }
    public bool CorNumCheck(int num)
    {
        return List_CorCheck.Contains(num);
    }
    public bool SwapDrawCheck()
    {
        return m_CurDeckState == CurDeckState.SwapDraw ? true : false;
    }
    /// <summary>
    /// Starts dealing with no idle check of its own; DrawCurDeckC waits for List_CorCheck to empty.
    /// type is passed to ReadyListTypeCheck: 1 upgrades the dealt cards and 3 discounts them.
    /// </summary>
    public void DrawCard(int num, int type)
    {
        if (num > 0)
        {
            Timing.RunCoroutine(DrawCurDeckC(num, type));
        }
    }
    public void DrawCard_CorCheck(int num)
    {
        if (num > 0)
            Timing.RunCoroutine(DrawCard_CorCheckC(num, 0));
    }
    public void DrawCard_Discount(int num)
    {
        if (num > 0)
            Timing.RunCoroutine(DrawCard_CorCheckC(num, 3));
    }
    public void DrawCardSkill_CorCheck(int num, int type)
    {
        if (num > 0)
            Timing.RunCoroutine(DrawCard_CorCheckC(num, type));
    }
    /// <summary>
    /// Waits for an idle deck, no SwapDraw and no selected card, then trims the request to fit a
    /// 10-card hand. For example, a hand of 8 with num 4 deals 2, and a full hand deals nothing.
    /// </summary>
    IEnumerator<float> DrawCard_CorCheckC(int num, int type)
    {
        while (!CorCheck() || SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0)
            yield return 0f;
        if (ShowCardList.Count + num >= 10)
        {
            if(10 - ShowCardList.Count >= 1)
                Timing.RunCoroutine(DrawCurDeckC(10 - ShowCardList.Count, type));
        }
        else
            Timing.RunCoroutine(DrawCurDeckC(num, type));
    }
    /// <summary>
    /// Deals whatever is already staged in ReadyCardList; an empty list starts nothing.
    /// </summary>
    public void DrawReadyCard()
    {
        if (ReadyCardList.Count != 0)
            Timing.RunCoroutine(DrawReadyDeckC());
    }
    /// <summary>
    /// Handler for the draw button. It is rejected while paused, after game over, during a draw,
    /// during a tutorial action, with a card selected, or when timeScale is not 1, and three of
    /// those reasons are logged. Otherwise it goes ahead if the cooldown has drained, the player
    /// can afford m_DrawCost, or this is the first draw.
    /// </summary>
    public void DrawCurDeck()
    {
        if (GameMgr.Instance._KeyMap.m_Pause || GameMgr.Instance._EventMgr.m_GameOver || m_DrawBtnCheck || GameMgr.Instance._TutorialMgr.m_STutoActCheck || GameMgr.Instance.SelectOfShowCardID != 0 || Time.timeScale != 1f)
        {
            if (GameMgr.Instance.SelectOfShowCardID != 0)
                Log_Controller.Log("Error : 카드 아이디가 남아있습니다. id = " + GameMgr.Instance.SelectOfShowCardID);
            else if (m_DrawBtnCheck)
                Log_Controller.Log("Error : 드로우 버튼이 True입니다.");
            else if (GameMgr.Instance._TutorialMgr.m_STutoActCheck)
                Log_Controller.Log("Error : 튜토리얼 체크가 켜져 있습니다.");
            return;
        }
        if (Img_FadeBack.fillAmount == 0f || GameMgr.Instance._GoldUI.m_GoldValue >= m_DrawCost || m_FirstDraw == false)
        {
            // Cancels any card-selection state (tiles, walls, selected id) before the hand
            // changes.
            ShortCutKey();
            m_DrawBtnCheck = true;
            GameMgr.Instance._DeckViewMgr.m_DeckViewLock = true;
            // First draw: deals m_DrawCardNum plus m_PlusDraw straight from the pile with no cost
            // and no discard, and leaves m_DrawFree true so the next redraw is free.
            if (m_FirstDraw == false)
            {
                Img_FadeBack.fillAmount = 0f;
                m_BtnInfo.BoxOff();
                m_FirstDraw = true;
                DrawCard(m_DrawCardNum + m_PlusDraw, 0);
                if (m_PlusDraw != 0)
                    m_PlusDraw = 0;
                m_DrawFree = true;
            }
            else
            {
                if (GameMgr.Instance._WaveMgr.m_Pharaoh != null)// 파라오 스킬 횟수 체크
                    GameMgr.Instance._WaveMgr.m_Pharaoh.SkillStackCheck();
                ATT_DrawNum++;
                GameMgr.Instance._SfxMgr.PlaySfx(11);
                // Going ahead while the cooldown still runs needs gold and finds m_DrawFree false,
                // so it is charged. Going ahead after the cooldown finds m_DrawFree true, so it is
                // not.
                if (m_DrawFree == false)
                {
                    ATT_PayDraw++;
                    m_OnceDrawCoolTime = 0f;
                    GameMgr.Instance._GoldUI.SetGoldValue(-m_DrawCost, GoldType.Draw);
                }

                // Stops the running cooldown before ShowCardDrop starts a fresh one through
                // ReDraw(true).
                Timing.KillCoroutines(m_Corhandle3);
                ShowCardDrop();
                // At wave 0 the multiplier is used once, so the cost does not drop to 0.
                if (GameMgr.Instance._WaveMgr.m_WaveIndex == 0)
                    SetDrawCost(m_DrawMulValue);
                else
                    SetDrawCost(m_DrawMulValue * GameMgr.Instance._WaveMgr.m_WaveIndex);
            }
        }
        else
            GameMgr.Instance._GoldUI.GoldEnableCheck(m_DrawCost, Mid_Alarm.Gold);
    }
    /// <summary>
    /// Restarts the cooldown. Killing the old handle first ensures only one ReDrawC drives
    /// Img_FadeBack.
    /// </summary>
    public void ReDraw(bool basic_time)
    {
        Timing.KillCoroutines(m_Corhandle3);
        m_Corhandle3 = Timing.RunCoroutine(ReDrawC(basic_time));
    }
    /// <summary>
    /// Counts var_time up each frame, at double speed with the Staff advisor and an empty hand. The
    /// fill is 1 - var_time / total, where total is base (when basic_time) plus once minus the
    /// factory value. For example, 15 + 0 - 3 = 12 seconds: after 4.5 seconds the text reads 8 and
    /// the fill is 0.625. Image clamps fillAmount at 0, which ends the loop.
    /// </summary>
    IEnumerator<float> ReDrawC(bool basic_time)
    {
        Obj_Warning.SetActive(true);
        Img_DeckIcon.sprite = Spr_DrawDisable;
        Part_Effect.gameObject.SetActive(false);
        Obj_loopEffect.SetActive(false);
        Obj_InfoBox.SetActive(false);
        m_BtnInfo.BoxOn();
        m_DrawFree = false;
        float var_time = 0f;
        Img_FadeBack.fillAmount = 1f;
        int text_num = 0;
        float parent_time = 0f;
        while (Img_FadeBack.fillAmount != 0f)
        {
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Staff) && ShowCardList.Count == 0)
                var_time += Time.deltaTime * 2f;
            else
                var_time += Time.deltaTime;
            if (basic_time)
                text_num = Mathf.CeilToInt((m_DrawCoolTime + m_OnceDrawCoolTime - GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Factory)) - var_time);
            else
                text_num = Mathf.CeilToInt((m_OnceDrawCoolTime - GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Factory)) - var_time);
            // Values from 0 to 199 are read from the Defines.Arr_Int string table. Negative values
            // show as 0, and anything larger is formatted on the spot.
            if (text_num >= 0 && text_num <= 199)
                Txt_DrawTime.text = Defines.Arr_Int[text_num];
            else if (text_num < 0)
            {
                text_num = 0;
                Txt_DrawTime.text = Defines.Arr_Int[text_num];
            }
            else
                Txt_DrawTime.text = text_num.ToString();
            if (basic_time)
                parent_time = (m_DrawCoolTime + m_OnceDrawCoolTime - GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Factory));
            else
                parent_time = (m_OnceDrawCoolTime - GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Factory));
            // A negative total is replaced by 1 second, so the bar still drains and the loop can
            // end.
            if (parent_time < 0f)
                parent_time = 1f;
            if (basic_time)
                Img_FadeBack.fillAmount = 1f - var_time / parent_time;
            else
                Img_FadeBack.fillAmount = 1f - var_time / parent_time;
            yield return 0f;
        }
        // When the cooldown ends, the next redraw becomes free and the drawable visuals return.
        m_OnceDrawCoolTime = 0f;
        m_BtnInfo.BoxOff();
        m_DrawFree = true;
        GameMgr.Instance._SfxMgr.PlaySfx(44);
        Part_Effect.gameObject.SetActive(true);
        Obj_loopEffect.SetActive(true);
        Obj_Warning.SetActive(false);
        Img_DeckIcon.sprite = Spr_Drawable;
    }
    /// <summary>
    /// Shuffles the pile, then moves cards from its front into ReadyCardList: CardNum cards, or the
    /// whole pile when it holds fewer. Staged cards have their lines cleared, type modifiers
    /// applied and are shuffled again.
    /// </summary>
    public void MakeDrawList(int CardNum, int type)
    {
        ShufferCurList();

        if (CardNum <= CurCardList.Count)
        {
            for (int j = 0; j < CardNum; j++)
            {
                // Always index 0, because Remove shifts the next card into the front slot.
                Card card = CurCardList[0];
                CurCardList[0].SetState(CardState.Used);
                ReadyCardList.Add(card);
                CurCardList.Remove(card);
            }
        }
        else
        {
            int cnt = CurCardList.Count;
            for (int j = 0; j < cnt; j++)
            {
                Card card = CurCardList[0];
                ReadyCardList.Add(card);
                CurCardList.Remove(card);
            }
        }
        for (int i = 0; i < ReadyCardList.Count; i++)
            ReadyCardList[i].LineOff();
        ReadyListTypeCheck(type);
        ShuffleReadyList();
    }
    /// <summary>
    /// Type 1, or a non-zero m_CardType1, switches every staged non-upgraded card to its upgraded
    /// info and marks m_TypeSkill 1. Otherwise, type 3 sets m_Discount to half of MouseCost rounded
    /// up; for example, 5 gives 3.
    /// </summary>
    public void ReadyListTypeCheck(int type)
    {
        if (type == 1 || m_CardType1 != 0)
        {
            for (int i = 0; i < ReadyCardList.Count; i++)
            {
                if (!ReadyCardList[i].m_Info.Upgrade)
                {
                    ReadyCardList[i].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[ReadyCardList[i].m_Info.Index]);
                    ReadyCardList[i].m_TypeSkill = 1;
                }
            }
        }
        else if (type == 3)
        {
            for (int i = 0; i < ReadyCardList.Count; i++)
            {
                ReadyCardList[i].m_Discount = Mathf.CeilToInt(ReadyCardList[i].m_Info.MouseCost * 0.5f);
                ReadyCardList[i].Refresh();
            }
        }
    }
    /// <summary>
    /// Scans the pile in order and stages Army cards until ReadyCardList holds CardNum cards or the
    /// scan reaches the end. Cards already staged count toward CardNum.
    /// </summary>
    public void MakeArmyList(int CardNum)
    {
        int num = 0;
        while (num < CurCardList.Count && ReadyCardList.Count < CardNum)
        {
            if (CurCardList[num].m_Info.Type.Equals(CardType.Army))
            {
                Card card = CurCardList[num];
                ReadyCardList.Add(card);
                // The card is removed and num stays, so the card that shifts into slot num is
                // checked next.
                CurCardList.Remove(card);
            }
            else
                num++;
        }
    }
    /// <summary>
    /// Fisher-Yates shuffle: each slot i swaps with a random slot k from i to n-1. A new
    /// System.Random is created on every call.
    /// </summary>
    void ShuffleReadyList()
    {
        if (!m_Shuffle || ReadyCardList.Count == 0 || !GameMgr.Instance._TutorialMgr.m_TutorialOff)
            return;

        int n = ReadyCardList.Count;
        int k;
        Card temp;
        System.Random rng = new System.Random();
        for (int i = 0; i < n; i++)
        {
            k = rng.Next(n - i) + i;
            temp = ReadyCardList[i];
            ReadyCardList[i] = ReadyCardList[k];
            ReadyCardList[k] = temp;
        }
    }
    /// <summary>
    /// Same Fisher-Yates shuffle as ShuffleReadyList, applied to the pile, under the same m_Shuffle
    /// and tutorial gates.
    /// </summary>
    void ShufferCurList()
    {
        if (!m_Shuffle || CurCardList.Count == 0 || !GameMgr.Instance._TutorialMgr.m_TutorialOff)
            return;

        int n = CurCardList.Count;
        int k;
        Card temp;
        System.Random rng = new System.Random();
        for (int i = 0; i < n; i++)
        {
            k = rng.Next(n - i) + i;
            temp = CurCardList[i];
            CurCardList[i] = CurCardList[k];
            CurCardList[k] = temp;
        }
    }
    /// <summary>
    /// Stages pile cards by their positions. The cards are collected before any removal, because
    /// removing by position would shift later indices; for example, with [0, 2], removing slot 0
    /// first would move the wanted card to slot 1.
    /// </summary>
    public void MakeReadyList(List<int> _list)
    {
        List<Card> _cardList = new List<Card>();
        for (int i = 0; i < _list.Count; i++)
            _cardList.Add(CurCardList[_list[i]]);
        for (int i = 0; i < _cardList.Count; i++)
        {
            ReadyCardList.Add(_cardList[i]);
            CurCardList.Remove(_cardList[i]);
        }
        ShuffleReadyList();
    }
    /// <summary>
    /// Spacing between fan slots in units that callers multiply by 100. 1920 / _num is integer
    /// division, and _num must be at least 1. Worked values: 1 to 4 cards give 1.92, 5 gives 1.92,
    /// 6 gives 1.6, 7 gives 1.37, 8 gives 1.44 and 10 gives 1.152.
    /// </summary>
    float ReturnGap(int _num)
    {
        if (_num <= 4)
            return ((1920 / _num) * 0.001f) * _num;
        else if (_num <= 7)
            return ((1920 / _num) * 0.005f);
        else
            return ((1920 / _num) * 0.006f);
    }
    /// <summary>
    /// The only path that changes m_CurCardNum after setup; the label is rewritten each time.
    /// </summary>
    public void CurDeckNumSet(int value)
    {
        m_CurCardNum += value;
        Tm_CardNum.text = m_CurCardNum.ToString();
    }
    public void SendFishCard(Card obj)
    {
        Timing.RunCoroutine(SendFishCardC(obj));
    }
    public CoroutineHandle SendFishCard(List<Card> _list, int fish, bool cor)
    {
        return Timing.RunCoroutine(SendFishCardC(_list, fish, cor));
    }
    /// <summary>
    /// Optionally waits (for at most Defines.CutNum frames) for an idle deck. It then pools cards
    /// from the end of _list until the hand plus the list is at most 10; for example, a hand of 8
    /// and 4 new cards pools the last 2. The rest fly into new hand slots 0.05 seconds apart.
    /// </summary>
    IEnumerator<float> SendFishCardC(List<Card> _list, int fish, bool cor)
    {
        int CutNum = 0;
        if (cor)
        {
            while (++CutNum < Defines.CutNum && (!CorCheck() || SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0))
                yield return 0f;
        }

        if (_list.Count + ShowCardList.Count > 10)
        {
            int cnt = 0;
            while (_list.Count != 0 && _list.Count + ShowCardList.Count > 10)
            {
                CardAddPool(_list[_list.Count - 1]);
                _list.RemoveAt(_list.Count - 1);
                cnt++;
            }
        }
        if (_list.Count != 0)
        {
            // data 넣기
            var _id = GameMgr.Instance.GetCorID();
            List_CorCheck.Add(_id);
            ShowCardLock(true);
            for (int i = 0; i < _list.Count; i++)
            {
                // index is the hand size after this card is added. xpos = (index - (index + 1) /
                // 2) * gap puts the new card at the right end of a fan centred on 0. For example,
                // a hand of 3 gives index 4, gap 1.92 and xpos 2.88, so angle is -11.52, yplus is
                // 0.576 and the target is (288, -507.6).
                int index = ShowCardList.Count + 1;
                float gap = ReturnGap(index);
                float xpos = (index - (index + 1) * 0.5f) * gap * 1f;
                float angle = xpos * -4f;
                float yplus = Func.Instance.Abs(angle * 0.05f);
                if (index >= 8)
                    yplus += 0.15f;
                // The centre card of an odd-sized fan gets a fixed 0.15 lift in place of the
                // angle-based value.
                if (xpos == 0f)
                    yplus = 0.15f;

                if (!_list[i].gobj.activeSelf)
                    _list[i].gobj.SetActive(true);
                _list[i].m_Tf.SetParent(Tf_Hand);
                _list[i].m_TrailEffect.SetActive(true);
                _list[i].m_Tf.SetAsLastSibling();
                _list[i].m_Tf.rotation = CardDrawRotValue;
                _list[i].SetState(CardState.Used);
                if (!_list[i].gameObject.activeSelf)
                    _list[i].gameObject.SetActive(true);
                ShowCardUpdate(_list[i], true);
                // fish 0 makes the card one-use and fish 1 gives it the OneSkill type; any other
                // value leaves it unchanged.
                if (fish == 0)
                    _list[i].m_OneUse = true;
                else if (fish == 1)
                    _list[i].CardSkillSet(CardSkillType.OneSkill);
                // The tween target is the slot angle shifted by 180 degrees, and mirrored for
                // left-side slots. For example, -11.52 becomes -191.52, while a left slot's 11.52
                // becomes 168.48.
                angle -= 180f;
                if (xpos < 0f)
                    angle *= -1f;
                GameMgr.Instance._SfxMgr.PlaySfx(40);
                Func.Instance.cocos2d.RotationTo(0.25f, new Vector3(0f, 0f, angle), ref _list[i].gobj);
                Func.Instance.cocos2d.BezierMoveLocal(0.3f, _list[i].m_Tf.localPosition, new Vector3(-620f, 250f, 0), new Vector3(xpos, -4.5f - yplus, 0) * 100f, ref _list[i].gobj);
                Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.5f, 0.5f), ref _list[i].gobj);
                _list[i].TrailEffectSet(false, 0.6f);
                yield return Timing.WaitForSeconds(0.05f);
            }

            yield return Timing.WaitForSeconds(0.25f);
            for (int i = 0; i < _list.Count; i++)
                _list[i].GreenLineCheck();
            Timing.KillCoroutines(m_Corhandle1);
            m_Corhandle1 = SetCardPos(true);
            // The hand stays locked until the relayout coroutine has finished, so the player
            // cannot grab a card while it is still moving.
            while (Timing.IsRunning(m_Corhandle1))
                yield return 0f;
            ShowCardLock(false);
            GameMgr.Instance.BulletTimeSet(false);
            List_CorCheck.Remove(_id);
        }
    }
    /// <summary>
    /// Adds one card to the hand as one-use, using the fixed id 7 in List_CorCheck. If the hand
    /// already holds 10 cards, the card goes straight back to the pool.
    /// </summary>
    IEnumerator<float> SendFishCardC(Card obj)
    {
        int CutNum = 0;
        while (++CutNum < Defines.CutNum && (!CorCheck() || SwapDrawCheck()))
            yield return 0f;

        if (ShowCardList.Count < 10)
        {
            List_CorCheck.Add(7);
            ShowCardLock(true);
            int index = ShowCardList.Count + 1;
            float gap = ReturnGap(index);
            float xpos = (index - (index + 1) * 0.5f) * gap * 1f;
            float angle = xpos * -4f;
            float yplus = Func.Instance.Abs(angle * 0.05f);
            if (index >= 8)
                yplus += 0.15f;
            if (xpos == 0f)
                yplus = 0.15f;

            if (!obj.gobj.activeSelf)
                obj.gobj.SetActive(true);
            obj.m_TrailEffect.SetActive(true);
            obj.m_Tf.SetAsLastSibling();
            obj.m_Tf.rotation = CardDrawRotValue;
            ShowCardUpdate(obj, true);
            obj.m_OneUse = true;
            angle -= 180f;
            if (xpos < 0f)
                angle *= -1f;
            GameMgr.Instance._SfxMgr.PlaySfx(40);
            Func.Instance.cocos2d.RotationTo(0.25f, new Vector3(0f, 0f, angle), ref obj.gobj);
            Func.Instance.cocos2d.BezierMoveLocal(0.3f, obj.m_Tf.localPosition, new Vector3(-620f, 250f, 0), new Vector3(xpos, -4.5f - yplus, 0) * 100f, ref obj.gobj);
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.5f, 0.5f), ref obj.gobj);
            obj.TrailEffectSet(false, 0.6f);

            yield return Timing.WaitForSeconds(0.3f);

            obj.GreenLineCheck();
            Timing.KillCoroutines(m_Corhandle1);
            m_Corhandle1 = SetCardPos(true);
            while (Timing.IsRunning(m_Corhandle1))
                yield return 0f;
            ShowCardLock(false);
            GameMgr.Instance.BulletTimeSet(false);
            List_CorCheck.Remove(7);
        }
        else
            CardAddPool(obj);
    }
    /// <summary>
    /// Deals _list[0] into fan slot index and removes it from _list. It returns 1, which callers
    /// add up as the number of cards dealt. The pile counter drops only when _list is
    /// ReadyCardList, since staged cards are still counted as pile cards.
    /// </summary>
    public int CardSend(int index, List<Card> _list)
    {
        float gap = ReturnGap(index);
        float xpos = (index - (index + 1) * 0.5f) * gap * 1f;
        float angle = xpos * -4f;
        float yplus = Func.Instance.Abs(angle * 0.05f);
        // At 8 or more cards, the first and last slots (judged by the hand size before this card
        // joins) get an extra 0.15 drop.
        if (ShowCardList.Count >= 8)
        {
            if (index == 1 || index - 1 == ShowCardList.Count)
                yplus += 0.15f;
        }
        if (xpos == 0f)
            yplus = 0.15f;

        Card temp_card;
        temp_card = _list[0];
        if (!temp_card.gobj.activeSelf)
            temp_card.gobj.SetActive(true);
        if (_list == ReadyCardList)
            CurDeckNumSet(-1);
        temp_card.m_TrailEffect.SetActive(true);
        temp_card.m_Tf.SetAsLastSibling();
        temp_card.m_Tf.rotation = CardDrawRotValue;
        // Army cards have m_Discount raised by their own MouseCost while List_Admin49 has entries.
        if (temp_card.m_Info.Type == CardType.Army && GameMgr.Instance._AdminMgr.List_Admin49.Count != 0)
        {
            temp_card.m_Discount += temp_card.m_Info.MouseCost;
            temp_card.Refresh();
        }
        ShowCardUpdate(temp_card, true);
        angle -= 180f;
        if (xpos < 0f)
            angle *= -1f;
        GameMgr.Instance._SfxMgr.PlaySfx(40);
        Func.Instance.cocos2d.RotationTo(0.15f, new Vector3(0f, 0f, angle), ref temp_card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.2f, temp_card.m_Tf.localPosition, new Vector3(-620f, -100, 0), new Vector3(xpos, -4.5f - yplus, 0) * 100f, ref temp_card.gobj);
        Func.Instance.cocos2d.ScaleTo(0.2f, new Vector2(0.5f, 0.5f), ref temp_card.gobj);

        _list.Remove(temp_card);
        temp_card.TrailEffectSet(false, 0.4f);
        return 1;
    }
    public CoroutineHandle SetCardPos(bool all)
    {
        return Timing.RunCoroutine(SetCardPosC(all));
    }
    public void SetCardPosNow(bool all)
    {
        SetCardPosNowC(all);
    }
    /// <summary>
    /// Tweens every hand card over 0.1 seconds to its fan slot and records the target with
    /// SaveFutureInfo. With all false, the last card is skipped so one still flying in is not
    /// redirected. It stays registered for 0.15 seconds so queued work waits for the motion.
    /// </summary>
    IEnumerator<float> SetCardPosC(bool all)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        if (ShowCardList.Count != 0)
        {
            float gap = ReturnGap(ShowCardList.Count);
            float xpos;
            float angle;
            float yplus;
            Card _card;
            for (int i = 1; i <= ShowCardList.Count; i++)
            {
                if (i != ShowCardList.Count || all)
                {
                    _card = ShowCardList[i - 1];
                    xpos = (i - (ShowCardList.Count + 1) * 0.5f) * gap * 1f;
                    angle = xpos * -4f;
                    yplus = Func.Instance.Abs(angle * 0.05f);
                    // Example with 8 cards (gap 1.44): slot 1 has xpos -5.04 and angle 20.16, so
                    // yplus is 1.008 + 0.15 and the target is (-504, -565.8).
                    if (ShowCardList.Count >= 8)
                    {
                        if (i == 1 || i == ShowCardList.Count)
                            yplus += 0.15f;
                    }
                    if (xpos == 0f)
                        yplus = 0.15f;
                    Vector3 _newPos = new Vector3(xpos * 100f, (-4.5f - yplus) * 100f, 0);
                    Vector3 _newAngle = new Vector3(0f, 0f, angle);
                    ShowCardList[i - 1].Cor_Move = Func.Instance.cocos2d.MoveByLocal(_newPos, 0.1f, ref _card.gobj);
                    ShowCardList[i - 1].Cor_Rotate = Func.Instance.cocos2d.RotationBy(0.1f, _newAngle, ref _card.gobj);
                    _card.SaveFutureInfo(_newPos, _newAngle);
                }
            }
        }
        SetShowCardSiblingSort();
        yield return Timing.WaitForSeconds(0.15f);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Moves hand cards to the end of the sibling order in list order, so later cards draw on top.
    /// It then caches each card's sibling index.
    /// </summary>
    public void SetShowCardSiblingSort()
    {
        for (int i = 0; i < ShowCardList.Count; i++)
            ShowCardList[i].m_Tf.SetAsLastSibling();
        for (int i = 0; i < ShowCardList.Count; i++)
            ShowCardList[i].m_SiblingIndex = ShowCardList[i].m_Tf.GetSiblingIndex();
    }
    /// <summary>
    /// Same fan math as SetCardPosC, applied instantly with SaveMyInfo(0). The id is added and
    /// removed within the same call.
    /// </summary>
    public void SetCardPosNowC(bool all)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        if (ShowCardList.Count != 0)
        {
            float gap = ReturnGap(ShowCardList.Count);
            float xpos;
            float angle;
            float yplus;
            Card _card;
            for (int i = 1; i <= ShowCardList.Count; i++)
            {
                if (i != ShowCardList.Count || all)
                {
                    _card = ShowCardList[i - 1];
                    xpos = (i - (ShowCardList.Count + 1) * 0.5f) * gap * 1f;
                    angle = xpos * -4f;
                    yplus = Func.Instance.Abs(angle * 0.05f);
                    if (ShowCardList.Count >= 8)
                    {
                        if (i == 1 || i == ShowCardList.Count)
                            yplus += 0.15f;
                    }
                    if (xpos == 0f)
                        yplus = 0.15f;

                    _card.m_Tf.localPosition = new Vector3(xpos * 100f, (-4.5f - yplus) * 100f, 0);
                    _card.m_Tf.localRotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
                    _card.SaveMyInfo(0f);
                }
            }
        }

        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Sends every discard back to the pile, always taking element 0 and removing it at once. All
    /// the flights start in the same frame with identical waits, so the returned handle of the last
    /// one finishes together with the rest.
    /// </summary>
    public CoroutineHandle DeckSwap()
    {
        int count = GameMgr.Instance._DropDeck.DropCardList.Count;
        Card _dCard;
        for (int i = 0; i < count; i++)
        {
            _dCard = GameMgr.Instance._DropDeck.DropCardList[0];
            m_Corhandle4 = Timing.RunCoroutine(CardDropToCur(_dCard));
            GameMgr.Instance._DropDeck.DropCardList.Remove(_dCard);
        }
        return m_Corhandle4;
    }

    /// <summary>
    /// The discard counter drops when the flight starts. The card joins the pile, and the pile
    /// counter rises, only after 0.35 seconds.
    /// </summary>
    IEnumerator<float> CardDropToCur(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);
        yield return Timing.WaitForSeconds(0.1f);

        _card.gobj.SetActive(true);
        _card.m_TrailEffect.SetActive(true);
        GameMgr.Instance._SfxMgr.PlaySfx(41);
        GameMgr.Instance._DropDeck.SetDropCardNum(-1);
        _card.m_Tf.localScale = new Vector3(0.1f, 0.1f, 1);
        Func.Instance.cocos2d.RotationBy(0.15f, new Vector3(0, 0f, 90f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.2f, _card.m_Tf.localPosition, new Vector3(621f, -63f + Random.Range(-200f, 200f), 0), new Vector3(304f, -476f + Random.Range(-100f, 200f), 0f), CurDeckCardPos, ref _card.gobj);
        yield return Timing.WaitForSeconds(0.25f);
        _card.gobj.SetActive(false);
        _card.m_TrailEffect.SetActive(false);
        CurCardList.Add(_card);
        CurDeckNumSet(1);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Core dealing coroutine. It waits for an idle deck, then clamps the request to fit a 10-card
    /// hand and to what the pile and discards hold together. For example, a hand of 7 asking for 5
    /// gets 3, and with only 1 pile card and 1 discard it gets 2.
    /// </summary>
    IEnumerator<float> DrawCurDeckC(int CardNum, int type)
    {
        while (List_CorCheck.Count != 0)
            yield return 0f;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        if (!m_CurDeckState.Equals(CurDeckState.SwapDraw))
            m_CurDeckState = CurDeckState.Draw;
        GameMgr.Instance.BulletTimeSet(false);

        if (ShowCardList.Count + CardNum >= 10)
            CardNum = 10 - ShowCardList.Count;

        int DrawNum = CardNum > CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count ?
            CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count : CardNum;

        if (DrawNum != 0)
        {
            ShowCardLock(true);
            MakeDrawList(DrawNum, type);
            int keepNum = 0;
            int plusDrawNum = 0;
            if (ShowCardList.Count != 0)
                keepNum = ShowCardList.Count;

            // Fills slots keepNum+1 to keepNum+DrawNum. A full hand sends the staged card to the
            // discards, which still counts as drawn. A staged card is dealt. If the staging list
            // is empty but discards exist, they are swapped into the pile and the loop stops.
            // Otherwise the loop ends.
            for (int i = 1 + keepNum; i <= DrawNum + keepNum; i++)
            {
                if (ShowCardList.Count == 10)
                {
                    plusDrawNum++;
                    CurDeckNumSet(-1);
                    Timing.RunCoroutine((CardCurToDrop(ReadyCardList[0])));
                    yield return Timing.WaitForSeconds(1.2f);
                    SetCardPos(false);
                }
                else if (ReadyCardList.Count >= 1)
                {
                    plusDrawNum += (CardSend(i, ReadyCardList));
                    yield return Timing.WaitForSeconds(0.1f);
                    SetCardPos(true);
                }
                else if (GameMgr.Instance._DropDeck.DropCardList.Count != 0)
                {
                    //버림 덱 -> 현재 덱 스왑후 드로우!! 끝~
                    DeckSwap();
                    yield return Timing.WaitForSeconds(0.5f);
                    break;
                }
                else
                    break;
            }
            yield return Timing.WaitForSeconds(0.5f);

            // A shortfall means the pile ran out and the discards were swapped in. SwapDraw holds
            // queued coroutines while DrawCard deals the rest once this coroutine unregisters. For
            // example, asking for 5 with 2 in the pile deals 2, swaps, then deals 3.
            if (plusDrawNum != DrawNum)
            {
                m_CurDeckState = CurDeckState.SwapDraw;
                DrawCard(DrawNum - plusDrawNum, type);
            }
            else
            {
                m_CurDeckState = CurDeckState.Draw;
                for (int i = 0; i < ShowCardList.Count; i++)
                    ShowCardList[i].SaveMyInfo(0f);
                GameMgr.Instance._DeckViewMgr.m_DeckViewLock = false;
                m_DrawBtnCheck = false;
                // While the tutorial is on, tutorial 0 runs the first time and the hand stays
                // locked; otherwise the hand is unlocked.
                if (!GameMgr.Instance._TutorialMgr.m_TutorialOff)
                {
                    if (!GameMgr.Instance._TutorialMgr.m_TutorialCheck[0])
                        GameMgr.Instance._TutorialMgr.RunTutorial(0);
                }
                else
                    ShowCardLock(false);
            }
        }
        // Stand and a fresh green-line pass happen only when no continuation draw is pending.
        if (!m_CurDeckState.Equals(CurDeckState.SwapDraw))
        {
            m_CurDeckState = CurDeckState.Stand;
            ShowLineCheck(CardLine.Off);
            ShowLineCheck(CardLine.Green);
        }
        Timing.KillCoroutines(m_Corhandle1);
        m_Corhandle1 = SetCardPos(true);
        while (Timing.IsRunning(m_Corhandle1))
            yield return 0f;

        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Green lines are refreshed only while the deck view is unlocked; Off clears every hand card.
    /// Other values do nothing.
    /// </summary>
    public void ShowLineCheck(CardLine _line)
    {
        if (_line == CardLine.Green && !GameMgr.Instance._DeckViewMgr.m_DeckViewLock)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
                ShowCardList[i].GreenLineCheck();
        }
        else if (_line == CardLine.Off)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
                ShowCardList[i].LineOff();
        }

    }
    /// <summary>
    /// Only CardLine.Off is handled: it clears lines on the hand, pile and discards.
    /// </summary>
    public void AllLineCheck(CardLine _line)
    {
        if (_line == CardLine.Off)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
                ShowCardList[i].LineOff();

            for (int i = 0; i < CurCardList.Count; i++)
                CurCardList[i].LineOff();

            for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
                GameMgr.Instance._DropDeck.DropCardList[i].LineOff();
        }
    }

    /// <summary>
    /// Deals cards already staged by MakeArmyList or MakeReadyList. Type 0 is used, so only
    /// m_CardType1 can upgrade them. Layouts skip the last card while it is still in flight, and
    /// the final dealt card saves its pose with a 0.3 delay. Any shortfall is drawn from the pile
    /// afterwards.
    /// </summary>
    IEnumerator<float> DrawReadyDeckC()
    {
        while (!CorCheck() || SwapDrawCheck() || Time.timeScale != 1f)
            yield return 0f;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        ShowCardLock(true);
        ReadyListTypeCheck(0);
        int DrawNum = ReadyCardList.Count;
        if (DrawNum != 0)
        {
            int keepNum = 0;
            int plusDrawNum = 0;
            if (ShowCardList.Count != 0)
                keepNum = ShowCardList.Count;

            for (int i = 1 + keepNum; i <= DrawNum + keepNum; i++)
            {
                if (ShowCardList.Count == 10)
                {
                    plusDrawNum++;
                    CurDeckNumSet(-1);
                    Timing.RunCoroutine((CardCurToDrop(ReadyCardList[0])));
                    yield return Timing.WaitForSeconds(1.2f);
                    SetCardPos(false);

                    if (i == DrawNum + keepNum)
                        ShowCardList[ShowCardList.Count - 1].SaveMyInfo(0.3f);
                }
                else if (ReadyCardList.Count >= 1)
                {
                    plusDrawNum += (CardSend(i, ReadyCardList));
                    yield return Timing.WaitForSeconds(0.15f);
                    SetCardPos(false);

                    if (i == DrawNum + keepNum)
                        ShowCardList[ShowCardList.Count - 1].SaveMyInfo(0.3f);
                }
                else if (GameMgr.Instance._DropDeck.DropCardList.Count != 0)
                {
                    //버림 덱 -> 현재 덱 스왑후 드로우!! 끝~
                    DeckSwap();
                    yield return Timing.WaitForSeconds(0.5f);
                    break;
                }
                else
                    break;
            }
            yield return Timing.WaitForSeconds(0.5f);
            if (plusDrawNum != DrawNum)
                DrawCard(DrawNum - plusDrawNum, 0);
            else
            {
                for (int i = 0; i < ShowCardList.Count; i++)
                    ShowCardList[i].SaveMyInfo(0f);
                GameMgr.Instance._DeckViewMgr.m_DeckViewLock = false;
                m_DrawBtnCheck = false;
                ShowCardLock(false);
            }
        }
        List_CorCheck.Remove(_id);
        ShowLineCheck(CardLine.Off);
        ShowLineCheck(CardLine.Green);
    }
    public void ShowCardDrop()
    {
        Timing.RunCoroutine(ShowCardDropC());
    }
    public CoroutineHandle ShowCardDrop(int num, bool c_check)
    {
        return Timing.RunCoroutine(ShowCardDropC(num, c_check));
    }
    public void MerchantCardDrop()
    {
        Timing.RunCoroutine(MerChantCardDropC());
    }
    /// <summary>
    /// Discards the whole hand and deals num, after waiting for an idle deck.
    /// </summary>
    public void AdminEffect77(int num)
    {
        ShowCardDrop(num, true);
    }
    /// <summary>
    /// Cancels selection and targeting state: tile highlights, hand card states, the selected id,
    /// wall markers and wall-ready highlights, then releases screen lock 5.
    /// </summary>
    public void ShortCutKey()
    {
        GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, 0);
        for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
            GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();

        GameMgr.Instance.SelectOfShowCardID = 0;
        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; i++)
        {
            GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(false);
            GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(false);
            GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
        }
        for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; i++)
            GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(5);
    }
    /// <summary>
    /// Discards the whole hand 0.1 seconds apart with no cost, cooldown or redraw. Hand cards with
    /// Index 68 add their Effect_ValueB to a draw that follows.
    /// </summary>
    IEnumerator<float> MerChantCardDropC()
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        ShortCutKey();

        ShowCardLock(true);
        int p68 = 0;
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            ShowCardList[i].m_TrailEffect.SetActive(true);
            if (ShowCardList[i].m_Info.Index == 68)
                p68 += ShowCardList[i].m_Info.Effect_ValueB;
        }
        int count = ShowCardList.Count;
        for (int i = 0; i < count; i++)
        {
            // Always indexes the last card, relying on CardShowToDropC to remove it from
            // ShowCardList before its first wait.
            Timing.RunCoroutine(CardShowToDropC(ShowCardList[ShowCardList.Count - 1], true));
            yield return Timing.WaitForSeconds(0.1f);
        }
        GameMgr.Instance._HeroAbility.InfoTxtUpdate();
        if (p68 != 0)
            DrawCard_CorCheck(p68);

        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Discards every hand card except _card (matched by m_ID), all in the same frame. The Index 68
    /// bonus still counts _card itself. The id is added and removed within this call.
    /// </summary>
    public void AllCardDrop(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        int p68 = 0;
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            if (ShowCardList[i] != _card)
            {
                ShowCardList[i].LineOff();
                ShowCardList[i].m_Collider.enabled = false;
                ShowCardList[i].m_TrailEffect.SetActive(true);
            }
            if (ShowCardList[i].m_Info.Index == 68)
                p68 += ShowCardList[i].m_Info.Effect_ValueB;
        }
        int count = ShowCardList.Count;
        List<Card> _list = new List<Card>();
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            if (ShowCardList[i].m_ID != _card.m_ID)
                _list.Add(ShowCardList[i]);
        }
        for (int i = 0; i < _list.Count; i++)
            Timing.RunCoroutine(CardShowToDropC(_list[i], true));
        if (p68 != 0)
            DrawCard_CorCheck(p68);

        List_CorCheck.Remove(_id);
    }
    public void CardShowToDrop(Card _card, bool all)
    {
        Timing.RunCoroutine(CardShowToDropC(_card, all));
    }
    /// <summary>
    /// A normal card leaves the hand and joins DropCardList at once; the discard counter and the
    /// Stable gold follow after its 0.4 second flight. A one-use card is burned instead. A lone
    /// discard (all false) of an Index 68 card draws its Effect_ValueB immediately; batch callers
    /// pass true and add those bonuses themselves.
    /// </summary>
    IEnumerator<float> CardShowToDropC(Card _card, bool all)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        if (!_card.gobj.activeSelf)
            _card.gobj.SetActive(true);

        if (!_card.m_OneUse)
        {
            ShowCardUpdate(_card, false);
            GameMgr.Instance._DropDeck.DropCardList.Add(_card);
            _card.SetState(CardState.Used);
            GameMgr.Instance._SfxMgr.PlaySfx(41);
            Func.Instance.cocos2d.ScaleTo(0.35f, new Vector2(0.1f, 0.1f), ref _card.gobj);
            Func.Instance.cocos2d.RotationBy(0.2f, new Vector3(0f, 0f, -90), ref _card.gobj);

            Func.Instance.cocos2d.BezierMoveLocal(0.4f, _card.m_Tf.localPosition, new Vector3(_card.m_Tf.localPosition.x + 100 + Random.Range(-100f, 200f), _card.m_Tf.localPosition.y + 400 + Random.Range(-100f, 200f), 0), new Vector3(_card.m_Tf.localPosition.x + 400 + Random.Range(-100f, 100), _card.m_Tf.localPosition.y - 250 + Random.Range(-100f, 200f), 0), GameMgr.Instance._DropDeck.m_DropDeckPos, ref _card.gobj);

            yield return Timing.WaitForSeconds(0.4f);
            if (GameMgr.Instance._BuildingMgr.List_Stable.Count != 0)
                GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Stable), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Stable);
            _card.PlusReset();
            GameMgr.Instance._DropDeck.SetDropCardNum(1);
            _card.gobj.SetActive(false);
            _card.m_TrailEffect.SetActive(false);
        }
        else
            Timing.RunCoroutine(OneUseCardDeleteC(_card));
        if (!all && _card.m_Info.Index == 68)
            DrawCard_CorCheck(_card.m_Info.Effect_ValueB);

        List_CorCheck.Remove(_id);
    }
    public void DropToShow(Card _card)
    {
        Timing.RunCoroutine(CardDropToShowC(_card));
    }
    /// <summary>
    /// Pulls a specific card from the discards into a new hand slot, after waiting for an idle
    /// deck, no SwapDraw, timeScale 1 and no selected card. It uses the same slot and angle math as
    /// SendFishCardC.
    /// </summary>
    IEnumerator<float> CardDropToShowC(Card obj)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
            yield return 0;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        ShowCardLock(true);
        GameMgr.Instance._DropDeck.SetDropCardNum(-1);
        GameMgr.Instance._DropDeck.DropCardList.Remove(obj);
        if (!obj.m_Info.Upgrade && m_CardType1 != 0)
        {
            obj.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[obj.m_Info.Index]);
            obj.m_TypeSkill = 1;
        }
        //간격
        int index = ShowCardList.Count + 1;
        float gap = ReturnGap(index);
        float xpos = (index - (index + 1) * 0.5f) * gap * 1f;
        float angle = xpos * -4f;
        float yplus = Func.Instance.Abs(angle * 0.05f);
        if (ShowCardList.Count >= 8)
        {
            if (index == 1 || index == ShowCardList.Count)
                yplus += 0.15f;
        }
        if (xpos == 0f)
            yplus = 0.15f;
        //실제 덱
        if (!obj.gobj.activeSelf)
            obj.gobj.SetActive(true);
        obj.m_TrailEffect.SetActive(true);
        obj.m_Tf.SetAsLastSibling();
        obj.m_Tf.rotation = CardDrawRotValue;
        if (obj.m_Info.Type == CardType.Army && GameMgr.Instance._AdminMgr.List_Admin49.Count != 0)
        {
            obj.m_Discount += obj.m_Info.MouseCost;
            obj.Refresh();
        }
        ShowCardUpdate(obj, true);
        angle -= 180f;
        if (xpos < 0f)
            angle *= -1f;
        GameMgr.Instance._SfxMgr.PlaySfx(40);
        Func.Instance.cocos2d.RotationTo(0.25f, new Vector3(0f, 0, angle), ref obj.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.3f, obj.m_Tf.localPosition, new Vector3(-620f, 250, 0), new Vector3(xpos, -4.5f - yplus, 0) * 100f, ref obj.gobj);
        Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.5f, 0.5f), ref obj.gobj);
        obj.TrailEffectSet(false, 0.6f);
        yield return Timing.WaitForSeconds(0.3f);

        obj.GreenLineCheck();
        Timing.KillCoroutines(m_Corhandle1);
        m_Corhandle1 = SetCardPos(true);
        while (Timing.IsRunning(m_Corhandle1))
            yield return 0f;

        ShowCardLock(false);
        GameMgr.Instance.BulletTimeSet(false);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Used when the hand is full during a draw. The card grows to 0.5, slides by (-680, -250),
    /// then arcs to the discard pile. It is removed from the pile and staging lists only once the
    /// flight ends.
    /// </summary>
    IEnumerator<float> CardCurToDrop(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);
        if (!_card.gobj.activeSelf)
            _card.gobj.SetActive(true);

        CurDeckNumSet(-1);
        _card.SetState(CardState.Used);
        _card.m_TrailEffect.SetActive(true);
        GameMgr.Instance._SfxMgr.PlaySfx(41);
        Func.Instance.cocos2d.ScaleTo(0.2f, new Vector2(0.5f, 0.5f), ref _card.gobj);
        Func.Instance.cocos2d.RotationBy(0.2f, new Vector3(0f, 0, 0), ref _card.gobj);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(-680f, -250f), 0.2f, ref _card.gobj);
        yield return Timing.WaitForSeconds(0.4f);
        Func.Instance.cocos2d.RotationBy(0.5f, new Vector3(0f, 0, -90f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.5f, _card.m_Tf.localPosition, new Vector3(_card.m_Tf.localPosition.x + 800f + Random.Range(-100f, 100f), _card.m_Tf.localPosition.y + 550f + Random.Range(-100f, 100f), 0f), GameMgr.Instance._DropDeck.m_DropDeckPos, ref _card.gobj);
        Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref _card.gobj);
        yield return Timing.WaitForSeconds(0.5f);

        CurCardList.Remove(_card);
        ReadyCardList.Remove(_card);
        GameMgr.Instance._DropDeck.DropCardList.Add(_card);
        GameMgr.Instance._DropDeck.SetDropCardNum(1);
        yield return Timing.WaitForSeconds(0.2f);

        _card.gobj.SetActive(false);
        _card.m_TrailEffect.SetActive(false);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Paid-redraw body: waits for an idle deck, pays Wharf gold, restarts the cooldown, then
    /// discards the hand 0.1 seconds apart. The new draw is m_DrawCardNum plus the Index 68 bonus
    /// plus m_PlusDraw. When the pile and discards hold fewer than m_DrawCardNum, their total is
    /// used instead of m_DrawCardNum; for example, 3 cards and a bonus of 2 request 5.
    /// </summary>
    IEnumerator<float> ShowCardDropC()
    {
        while (!CorCheck() || SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0 || Time.timeScale != 1f)
            yield return 0f;

        if (GameMgr.Instance._BuildingMgr.List_Wharf.Count != 0)
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Wharf), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Wharf);
        ReDraw(true);

        ShowCardLock(true);
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        int p68 = 0;
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            ShowCardList[i].LineOff();
            ShowCardList[i].m_Collider.enabled = false;
            ShowCardList[i].m_TrailEffect.SetActive(true);
            if (ShowCardList[i].m_Info.Index == 68)
                p68 += ShowCardList[i].m_Info.Effect_ValueB;
        }
        int count = ShowCardList.Count;
        for (int i = 0; i < count; i++)
        {
            Timing.RunCoroutine(CardShowToDropC(ShowCardList[ShowCardList.Count - 1], true));
            yield return Timing.WaitForSeconds(0.1f);
        }
        yield return Timing.WaitForSeconds(0.5f);
        List_CorCheck.Remove(_id);
        // The discarded hand is already in DropCardList by now, because each discard joins it
        // before its first wait.
        if (CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count >= m_DrawCardNum)
            DrawCard(m_DrawCardNum + p68 + m_PlusDraw, 0);
        else
            DrawCard(CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count + p68 + m_PlusDraw, 0);
        if (m_PlusDraw != 0)
            m_PlusDraw = 0;
    }
    /// <summary>
    /// Same as ShowCardDropC, but draws num in place of m_DrawCardNum, leaves the cooldown, Wharf
    /// gold and m_PlusDraw alone, and waits for idle only when c_check is true.
    /// </summary>
    IEnumerator<float> ShowCardDropC(int num, bool c_check)
    {
        if (c_check)
        {
            while (!CorCheck() || SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0 || Time.timeScale != 1f)
                yield return 0f;
        }

        ShowCardLock(true);
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        int p68 = 0;
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            ShowCardList[i].LineOff();
            ShowCardList[i].m_Collider.enabled = false;
            ShowCardList[i].m_TrailEffect.SetActive(true);
            if (ShowCardList[i].m_Info.Index == 68)
                p68 += ShowCardList[i].m_Info.Effect_ValueB;
        }
        int count = ShowCardList.Count;
        for (int i = 0; i < count; i++)
        {
            Timing.RunCoroutine(CardShowToDropC(ShowCardList[ShowCardList.Count - 1], true));
            yield return Timing.WaitForSeconds(0.1f);
        }
        yield return Timing.WaitForSeconds(0.5f);
        List_CorCheck.Remove(_id);
        if (CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count >= m_DrawCardNum)
            DrawCard(num + p68, 0);
        else
            DrawCard(CurCardList.Count + GameMgr.Instance._DropDeck.DropCardList.Count + p68, 0);
    }
    public CoroutineHandle DropCard(int num)
    {
        return Timing.RunCoroutine(DropCardC(num));
    }
    /// <summary>
    /// Discards up to num random hand cards 0.05 seconds apart, stopping early if the hand empties.
    /// It relayouts after 0.4 seconds and does not register an id.
    /// </summary>
    IEnumerator<float> DropCardC(int num)
    {
        ShowCardLock(true);
        int count = num;
        for (int i = 0; i < count && ShowCardList.Count != 0; i++)
        {
            Card _dCard = ShowCardList[Random.Range(0, ShowCardList.Count)];
            Timing.RunCoroutine(CardShowToDropC(_dCard, false));
            yield return Timing.WaitForSeconds(0.05f);
        }

        yield return Timing.WaitForSeconds(0.4f);

        Timing.KillCoroutines(m_Corhandle1);
        m_Corhandle1 = SetCardPos(true);
        while (Timing.IsRunning(m_Corhandle1))
            yield return 0f;

        ShowCardLock(false);
    }
    public void DropCard(Card _card)
    {
        Timing.RunCoroutine(DropCardC(_card));
    }
    /// <summary>
    /// Discards Effect_ValueC random hand cards other than _ExceptCard, capped at the number of
    /// other cards. For example, a hand of 6 that includes it, with ValueC 9, discards 5. A pick of
    /// the excepted card is retried, and all picks together stop at 50.
    /// </summary>
    IEnumerator<float> DropCardC(Card _ExceptCard)
    {
        while (!CorCheck() || SwapDrawCheck())
            yield return 0f;

        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        ShowCardLock(true);
        int count = _ExceptCard.m_Info.Effect_ValueC <= (ShowCardList.Count + (ShowCardList.Contains(_ExceptCard) ? -1 : 0)) ?
            _ExceptCard.m_Info.Effect_ValueC : ShowCardList.Count - 1;

        int while_num = 0;

        for (int i = 0; i < count && while_num < 50; i++)
        {
            while_num++;
            Card _dCard = ShowCardList[Random.Range(0, ShowCardList.Count)];
            if (_dCard != _ExceptCard)
            {
                Timing.RunCoroutine(CardShowToDropC(_dCard, false));
                yield return Timing.WaitForSeconds(0.1f);
            }
            else
                i--;
        }
        if (while_num >= 50)
            Log_Controller.Log("Error : while_num is over 50");
        yield return Timing.WaitForSeconds(1.85f);

        Timing.KillCoroutines(m_Corhandle1);
        m_Corhandle1 = SetCardPos(true);
        while (Timing.IsRunning(m_Corhandle1))
            yield return 0f;

        ShowCardLock(false);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// While a card is selected, pushes the other hand cards outward from its slot by (0.5 - 0.1 *
    /// distance) * 100. A neighbour moves 40 units, a card 5 slots away does not move, and cards
    /// farther away shift inward. They are restored to scale 0.5 and their saved angle.
    /// </summary>
    public void FlyCardSetting()
    {
        Card _card;
        int index = -1;
        int num = 0;
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            _card = ShowCardList[i];
            if (_card.m_ID == GameMgr.Instance.SelectOfShowCardID)
                index = i;
        }
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            if (index != i)
            {
                _card = ShowCardList[i];
                num = i > index ? (i - index) : (index - i);
                if (i > index)
                    _card.m_Tf.localPosition = new Vector3(_card.m_SavePos.x + (0.5f - num * 0.1f) * 100f, _card.m_SavePos.y, 0);
                else
                    _card.m_Tf.localPosition = new Vector3(_card.m_SavePos.x - (0.5f - num * 0.1f) * 100f, _card.m_SavePos.y, 0);
                _card.m_Tf.localScale = new Vector2(0.5f, 0.5f);
                _card.m_Tf.rotation = _card.m_SaveAngle;
            }
        }
    }
    /// <summary>
    /// Puts every unselected hand card back at the position saved by SaveMyInfo or SaveFutureInfo.
    /// </summary>
    public void ReturnSavePos()
    {
        for (int i = 0; i < ShowCardList.Count; i++)
        {
            Card _card = ShowCardList[i];
            if (_card.m_ID != GameMgr.Instance.SelectOfShowCardID)
                _card.m_Tf.localPosition = _card.m_SavePos;
        }
    }
    /// <summary>
    /// One-use and OneSkill cards burn. Others use a Unity coroutine with real-time waits and _RT
    /// tweens, so the discard animation plays at normal speed even when Time.timeScale is not 1.
    /// </summary>
    public void CardUseAndDrop(Card _card)
    {
        if (_card.m_OneUse)
            Timing.RunCoroutine(OneUseCardDeleteC(_card));
        else if (_card.m_OneSkill)
            Timing.RunCoroutine(OneUseCardDeleteC(_card));
        else
            StartCoroutine(CardUseAndDropC(_card));
    }
    /// <summary>
    /// Like CardUseAndDrop but without the OneSkill check. Its coroutine adds the card to
    /// DropCardList before the animation rather than after it.
    /// </summary>
    public void SpecialCardUseAndDrop(Card _card)
    {
        if (_card.m_OneUse)
            Timing.RunCoroutine(OneUseCardDeleteC(_card));
        else
            StartCoroutine(CardUseAndDrop2C(_card));
    }
    /// <summary>
    /// Burns the card, takes it out of the hand and relayouts. After 0.8 seconds it pays JunkShop
    /// gold and returns the card to the pool.
    /// </summary>
    IEnumerator<float> OneUseCardDeleteC(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        _card.LineOff();
        _card.SetState(CardState.Used);
        _card.CardBurn_RT(0.7f, true);
        GameMgr.Instance._SfxMgr.PlaySfx(43);
        ShowCardUpdate(_card, false);
        SetCardPos(true);
        yield return Timing.WaitForSeconds(0.8f);
        if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.JunkShop))
        GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.JunkShop), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        CardUseAndDelete(_card);

        List_CorCheck.Remove(_id);
    }
    IEnumerator CardUseAndDropC(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        _card.TrailEffectSet(true, 0f);
        _card.SetState(CardState.Used);
        ShowCardUpdate(_card, false);
        SetCardPos(true);
        GameMgr.Instance._SfxMgr.PlaySfx(41);
        Func.Instance.cocos2d.ScaleTo_RT(0.2f, new Vector2(0.5f, 0.5f), ref _card.gobj);
        yield return new WaitForSecondsRealtime(0.4f);
        Func.Instance.cocos2d.RotationBy_RT(0.3f, new Vector3(0f, 0, -179f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal_RT(0.3f, new Vector3(_card.m_Tf.localPosition.x, _card.m_Tf.localPosition.y, 0), new Vector3(600f, 267, 0), GameMgr.Instance._DropDeck.m_DropDeckPos, ref _card.gobj);
        Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(0f, 0f), ref _card.gobj);
        yield return new WaitForSecondsRealtime(0.3f);
        GameMgr.Instance._DropDeck.DropCardList.Add(_card);
        GameMgr.Instance._DropDeck.SetDropCardNum(1);
        yield return new WaitForSecondsRealtime(0.1f);
        _card.PlusReset();
        _card.gobj.SetActive(false);
        _card.m_TrailEffect.SetActive(false);
        _card.SetLine(CardLine.Off);

        List_CorCheck.Remove(_id);
    }

    IEnumerator CardUseAndDrop2C(Card _card)
    {
        var _id = GameMgr.Instance.GetCorID();
        List_CorCheck.Add(_id);

        _card.TrailEffectSet(true, 0f);
        _card.SetState(CardState.Used);
        GameMgr.Instance._DropDeck.DropCardList.Add(_card);
        ShowCardUpdate(_card, false);
        SetCardPos(true);
        GameMgr.Instance._SfxMgr.PlaySfx(41);
        Func.Instance.cocos2d.RotationBy_RT(0.3f, new Vector3(0f, 0, -179f), ref _card.gobj);
        Func.Instance.cocos2d.BezierMoveLocal_RT(0.3f, new Vector3(_card.m_Tf.localPosition.x, _card.m_Tf.localPosition.y, 0), new Vector3(600f, 267, 0), GameMgr.Instance._DropDeck.m_DropDeckPos, ref _card.gobj);
        Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(0f, 0f), ref _card.gobj);
        yield return new WaitForSecondsRealtime(0.3f);
        GameMgr.Instance._DropDeck.SetDropCardNum(1);
        yield return new WaitForSecondsRealtime(0.1f);
        _card.PlusReset();
        _card.gobj.SetActive(false);
        _card.m_TrailEffect.SetActive(false);
        _card.SetLine(CardLine.Off);
        List_CorCheck.Remove(_id);
    }
    /// <summary>
    /// Removes the card from the hand if it is still there, snapping the layout, and returns it to
    /// the pool.
    /// </summary>
    public void CardUseAndDelete(Card _card)
    {
        if (ShowCardList.Contains(_card))
        {
            ShowCardUpdate(_card, false);
            SetCardPosNow(true);
        }
        var _carRecord = new CardRecord();
        _carRecord.ATT_Index = _card.m_Info.Index;
        _carRecord.ATT_Delete = 1;
        _carRecord.ATT_Play = _card.m_CardRecord.ATT_Play;
        CardAddPool(_card);
    }
    /// <summary>
    /// With true, a selected hand card is reverted through CardStateBack, and every hand and pile
    /// card is set to Used. With false, only hand cards go back to Show.
    /// </summary>
    public void ShowCardLock(bool value)
    {
        if (value)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
            {
                if (ShowCardList[i].m_ID == GameMgr.Instance.SelectOfShowCardID)
                    ShowCardList[i].CardStateBack(true, true);
                ShowCardList[i].SetState(CardState.Used);
            }
            for (int i = 0; i < CurCardList.Count; i++)
                CurCardList[i].SetState(CardState.Used);
        }
        else
        {
            for (int i = 0; i < ShowCardList.Count; i++)
                ShowCardList[i].SetState(CardState.Show);
        }
    }
    /// <summary>
    /// Returns distinct random hand positions. num must be between 1 and ShowCardList.Count,
    /// otherwise the while loop can never reach num.
    /// </summary>
    public List<int> GetShowListRandomIndex(int num)
    {
        List<int> index = new List<int>();
        index.Add(Random.Range(0, ShowCardList.Count));
        while (num != index.Count)
        {
            int rd_num = Random.Range(0, ShowCardList.Count);
            if (!index.Contains(rd_num))
                index.Add(rd_num);
        }
        return index;
    }
    public void AllListRefresh()
    {
        for (int i = 0; i < ReadyCardList.Count; i++)
            ReadyCardList[i].Refresh();
        for (int i = 0; i < ShowCardList.Count; i++)
            ShowCardList[i].Refresh();
        for (int i = 0; i < CurCardList.Count; i++)
            CurCardList[i].Refresh();
        for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
            GameMgr.Instance._DropDeck.DropCardList[i].Refresh();
    }
    public void ReDrawBoxCheck()
    {
        if (!m_BtnInfo.m_BoxCol.enabled)
            Obj_InfoBox.SetActive(true);
    }
    /// <summary>
    /// Adds or removes the card and, when CardNumLook is on, relabels the hand so slot i shows i+1
    /// and the tenth slot shows "0".
    /// </summary>
    public void ShowCardUpdate(Card _card, bool add)
    {
        if (add)
        {
            ShowCardList.Add(_card);
            if (SaveData.Instance.m_SaveData.CardNumLook)
            {
                for (int i = 0; i < ShowCardList.Count; i++)
                {
                    if (!ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.activeSelf)
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(true);
                    if ((i + 1) == 10)
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = "0";
                    else
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = (i + 1).ToString();
                }
            }
        }
        else
        {
            ShowCardList.Remove(_card);
            if (SaveData.Instance.m_SaveData.CardNumLook)
            {
                _card.m_CardUI.Txt_CardKeyNum.gameObject.SetActive(false);
                for (int i = 0; i < ShowCardList.Count; i++)
                {
                    if (!ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.activeSelf)
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(true);
                    if ((i + 1) == 10)
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = "0";
                    else
                        ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = (i + 1).ToString();
                }
            }
        }
    }
    /// <summary>
    /// Removing by position hides all the labels instead of renumbering them; ShowCardNumRefresh
    /// puts them back.
    /// </summary>
    public void ShowCardRemove(int num)
    {
        ShowCardList.RemoveAt(num);
        if (SaveData.Instance.m_SaveData.CardNumLook)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
                ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(false);
        }
    }
    public void ShowCardNumRefresh()
    {
        if (SaveData.Instance.m_SaveData.CardNumLook)
        {
            for (int i = 0; i < ShowCardList.Count; i++)
            {
                if (!ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.activeSelf)
                    ShowCardList[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(true);
                if ((i + 1) == 10)
                    ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = "0";
                else
                    ShowCardList[i].m_CardUI.Txt_CardKeyNum.text = (i + 1).ToString();
            }
        }
    }
    public void PrintAllCorList()
    {
        Log_Controller.Log("---- All List_Cor Num ----");
        for (int i = 0; i < List_CorCheck.Count; i++)
            Log_Controller.Log("CorNum : " + List_CorCheck[i]);
    }
    /// <summary>
    /// Releases every coroutine waiting on CorCheck. Coroutines still running later remove ids that
    /// are no longer in the list, which List.Remove tolerates.
    /// </summary>
    public void DeleteAllCorList()
    {
        List_CorCheck.Clear();
    }
    /// <summary>
    /// Returns a card to the pool: re-parents it under the pool, resets it with InitCard(false) and
    /// restores its alpha. It does not touch any deck list, so callers remove the card first.
    /// </summary>
    public void CardAddPool(Card _card)
    {
        _card.m_TrailEffect.SetActive(false);
        _card.m_Tf.SetParent(Pool_Card.transform);
        _card.InitCard(false);
        Pool_Card.AddObj(_card.gameObject);
        _card.m_CardUI.CardAlphaReset();
    }
    /// <summary>
    /// Builds a hidden pooled copy with the same info, permanent and temporary stat bonuses and
    /// discount, but its own ID. It takes the source card's position, scale and rotation.
    /// </summary>
    public Card CopyCard(Card _card)
    {
        Card copyCard = Pool_Card.GetNextObj().GetComponent<Card>();
        if (!_card.m_Info.Upgrade)
            copyCard.SetInfo(_card.m_Info);
        else
            copyCard.SetUpgradeInfo(_card.m_Info);
        copyCard.m_Info = _card.m_Info;
        copyCard.m_EternalAtk = _card.m_EternalAtk;
        copyCard.m_EternalHp = _card.m_EternalHp;
        copyCard.m_Discount = _card.m_Discount;
        copyCard.m_PlusAtk = _card.m_PlusAtk;
        copyCard.m_PlusHP = _card.m_PlusHP;
        copyCard.SetNewID();
        copyCard.CardUpdate();
        copyCard.Refresh();
        copyCard.SetLine(CardLine.Off);
        copyCard.gameObject.SetActive(false);

        copyCard.m_Tf.position = _card.m_Tf.position;
        copyCard.m_Tf.localScale = _card.m_Tf.localScale;
        copyCard.m_Tf.localRotation = _card.m_Tf.localRotation;
        return copyCard;
    }
    public void CurDeckPointerExit()
    {
        Obj_CurDeckInfoBox.SetActive(false);
        Obj_CurDeckGlow.SetActive(false);
    }
    void OnDestroy()
    {
        // Stops the tracked handles; other coroutines started here are not tracked by a handle.
        Timing.KillCoroutines(m_Corhandle1);
        Timing.KillCoroutines(m_Corhandle2);
        Timing.KillCoroutines(m_Corhandle3);
        Timing.KillCoroutines(m_Corhandle4);
    }
}
