/*
 * Binds a CardInfo record to one card's UI and runs its drag-to-play input. Set-info methods reset
 * the card through InitCard, assign m_Info, let SpecialValueCheck adjust it and fill sprites and
 * text. CostInfoUpdate and Refresh then derive m_CurCost, m_Atk and m_HP, coloured against the
 * database entry. Input runs in four steps. OnMouseEnter lifts the card on hover and records it in
 * GameMgr's SelectOfShowCardID and SelectOfCard. MouseDown sets m_ClickCheck and highlights
 * targets, Update follows the mouse while dragging, and OnMouseUp runs CardUseCheck and
 * FieldCheck, then calls GameMgr.CardUse or CardStateBack. m_State chooses each handler's branch,
 * and the GameMgr selection is shared by all cards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

/// <summary>
/// Cards are reinitialised in place rather than rebuilt. FixSetInfo, FixSetInfoHide, SetInfo and
/// SetInfo_ForStatis all begin with InitCard. SetUpgradeInfo calls it only on a card whose m_Tf is
/// still null, and SetInfoHide never does. Any new per-card field that must not carry over between
/// uses has to be reset in InitCard.
/// </summary>
public class Card : MonoBehaviour
{
    public CardUI m_CardUI;
    public GameObject m_TrailEffect;

    /// <summary>
    /// Six slots, marked true in order by SetFieldEnable and cleared by FieldInit. Only the first
    /// m_FieldIndex slots can ever be marked.
    /// </summary>
    [HideInInspector]
    public bool[] m_FieldEnable = new bool[6];
    /// <summary>
    /// Upper bound for m_FieldCurIndex in SetFieldEnable. With the default 1, only slot 0 can
    /// become true.
    /// </summary>
    [HideInInspector]
    public int m_FieldIndex = 1;
    /// <summary>
    /// Ground tiles currently under the dragged card. MouseDown empties the list at the start of a
    /// Show drag, and FieldCheck treats a non-empty list as a valid ground target for Build cards
    /// and the ground-target Admin indices. In the tutorial, Update calls TriggerExit on entries
    /// whose DistanceX from the card exceeds 0.4.
    /// </summary>
    [HideInInspector]
    public List<GroundTile> List_gTile = new List<GroundTile>();
    /// <summary>
    /// Walls under the dragged card. FieldCheck needs at least one entry for Army cards and for the
    /// wall-target Admin indices, and for the latter it also reads m_Repair on entry 0. MouseDown
    /// clears it when a drag starts.
    /// </summary>
    [HideInInspector]
    public List<Wall> List_Wall = new List<Wall>();

    /// <summary>
    /// Its local size is switched between 377 x 553 (normal) and 2000 x 2800 (shrunken Army card
    /// while dragging). InitCard, GreenLineCheck and SetState fetch it from the GameObject when it
    /// is unassigned.
    /// </summary>
    public BoxCollider2D m_Collider;
    /// <summary>
    /// Outline animator; SetLine, GreenLineCheck, BlueLineCheck, LineOff and the Reward and Dic
    /// handlers show or hide its GameObject and play its "Green" or "Blue" state.
    /// </summary>
    public Animator m_Outline;
    /// <summary>
    /// Tooltip owner; shown on hover and hidden on press, release, cancel and return to hand.
    /// FixSetInfo, SetInfo, SetUpgradeInfo and the Reward handlers check it for null, while the
    /// mouse handlers call it without a check.
    /// </summary>
    public CardToolTipMgr m_ToolTipMgr;

    /// <summary>
    /// Current card data. SpecialValueCheck, DropCheck and SetUpgradeInfo write modified values
    /// into it, so every derived label must be read after those writes.
    /// </summary>
    [HideInInspector]
    public CardInfo m_Info;
    /// <summary>
    /// Cached transform. InitCard fills it on first use, and SetUpgradeInfo uses a null value to
    /// detect a card that has never been initialised.
    /// </summary>
    [HideInInspector]
    public Transform m_Tf;
    /// <summary>
    /// Null until the first InitCard. That call uses the null test to cache the GameObject,
    /// transform and collider only once.
    /// </summary>
    [HideInInspector]
    public GameObject gobj;

    /// <summary>
    /// Per-card identity used for GameMgr.Instance.SelectOfShowCardID. Because IDs come from a
    /// pre-incremented counter starting at 0, the first card gets 1, and 0 stays free to mean no
    /// card selected.
    /// </summary>
    [HideInInspector]
    public int m_ID;
    /// <summary>
    /// Shared by every Card instance; InitCard(true) and SetNewID pre-increment it, so IDs only
    /// grow within a run.
    /// </summary>
    private static int m_StaticNum = 0;

    /// <summary>
    /// True while this card is hovered and lifted in the hand. OnMouseEnter sets it, and MouseExit,
    /// a successful use or CardStateBack clear it. MouseExit only acts when it is true.
    /// </summary>
    private bool m_MouseCheck = false;
    /// <summary>
    /// True from a successful MouseDown until release or cancel; Update does nothing unless it is
    /// set, and OnMouseUp and the cancel methods only act when it is set and this card holds the
    /// selection.
    /// </summary>
    [HideInInspector]
    public bool m_ClickCheck = false;
    private bool m_ScrollLockCheck = false;
    /// <summary>
    /// Hand position recorded in the Show branch of OnMouseEnter just before the card is reparented
    /// to the fly layer; the tutorial use path in OnMouseUp restores it with SetSiblingIndex.
    /// </summary>
    [HideInInspector]
    public int m_SiblingIndex;
    /// <summary>
    /// Rest rotation in the hand, written by SaveInfo or SaveFutureInfo and reapplied by
    /// CardStateBack, MouseExit and the tutorial return paths.
    /// </summary>
    [HideInInspector]
    public Quaternion m_SaveAngle;
    /// <summary>
    /// Rest local position with z forced to 0 when saved; ZWriteSet10 later moves only this copy's
    /// z to -10.
    /// </summary>
    [HideInInspector]
    public Vector3 m_SavePos;
    /// <summary>
    /// Copy of m_SavePos taken in the same save calls. ZWriteSet10 does not touch it, so it keeps
    /// the z of 0 that was saved.
    /// </summary>
    [HideInInspector]
    public Vector3 m_SavePos_save;
    /// <summary>
    /// Next m_FieldEnable slot that SetFieldEnable will mark. FieldInit clears the flags but does
    /// not reset this counter.
    /// </summary>
    [HideInInspector]
    public int m_FieldCurIndex = 0;
    /// <summary>
    /// Building the card is over. FieldCheck accepts a Build card when this building's card index
    /// matches its own, and it is the required target for indices 23, 117, 131 and 140. The cancel
    /// paths turn off its glow, and every return path sets it back to null.
    /// </summary>
    [HideInInspector]
    public Building m_Building;
    /// <summary>
    /// Wall slot used by index 18. FieldCheck checks it against live enemies, and CardUseCheck
    /// nulls it when an index-18 drop fails; InitCard also clears it.
    /// </summary>
    [HideInInspector]
    public WallReady m_WallReady;
    /// <summary>
    /// Existing wall used by index 18; when set, FieldCheck accepts the drop without the enemy
    /// scan. CardStateBack clears it.
    /// </summary>
    [HideInInspector]
    public Wall m_Wall;

    /// <summary>
    /// Set by CardSkillSet(OneSkill), which also starts the one-skill type effect; OneUseCheck
    /// clears it again for upgraded indices 104 and 140.
    /// </summary>
    [HideInInspector]
    public bool m_OneUse = false;
    /// <summary>
    /// Set by OneUseCheck for a fixed list of indices; InitCard clears it before each new setup.
    /// </summary>
    [HideInInspector]
    public bool m_OneSkill = false;
    /// <summary>
    /// DropCheck reverts an upgraded card to its base entry only when this is 1. InitCard resets it
    /// to 0.
    /// </summary>
    [HideInInspector]
    public int m_TypeSkill = 0;

    /// <summary>
    /// Chooses which branch each input handler runs (Tuto, Show, View, Dic, Used). Use SetState so
    /// the collider follows the state.
    /// </summary>
    [HideInInspector]
    public CardState m_State;
    /// <summary>
    /// Set only through CardLockSet; while true the Dic handlers ignore hover and click.
    /// </summary>
    private bool m_CardLock = false;
    /// <summary>
    /// Outline state. Off when idle, Green when GameMgr.CardUseEnableCheck passes, Blue while
    /// dragging. MouseDown in Show starts a drag only from Green and otherwise calls NoLineCheck.
    /// </summary>
    [HideInInspector]
    public CardLine m_Line;

    /// <summary>
    /// Gate for Reward_PointerEnter and Reward_PointerExit; no other handler reads it.
    /// </summary>
    [HideInInspector]
    public bool RewardCheck;

    /// <summary>
    /// MEC coroutine handles for this card's motion; AllKillCor stops all three, and a successful
    /// Show use stops Cor_Move and Cor_Rotate.
    /// </summary>
    [HideInInspector]
    public CoroutineHandle Cor_Rotate;
    [HideInInspector]
    public CoroutineHandle Cor_Move;
    [HideInInspector]
    public CoroutineHandle Cor_Scale;
    
    
    /// <summary>
    /// Chooses whether CostInfoUpdate and Refresh compare against List_CardDB or List_CardUpDB.
    /// SetInfo sets it false and SetUpgradeInfo sets it true.
    /// </summary>
    [HideInInspector]
    public bool m_Upgrade = false;

    /// <summary>
    /// Army stats computed by Refresh from m_Info values plus bonuses and advisors; only Army cards
    /// update them.
    /// </summary>
    [HideInInspector]
    public int m_Atk;
    [HideInInspector]
    public int m_HP;
    /// <summary>
    /// Temporary stat bonuses added before advisor scaling; PlusReset and InitCard clear them.
    /// </summary>
    [HideInInspector]
    public int m_PlusAtk = 0;
    [HideInInspector]
    public int m_PlusHP = 0;
    /// <summary>
    /// Lasting stat bonuses. InitCard keeps them only during an alchemist change, and DropCheck
    /// carries them across a revert for Army cards.
    /// </summary>
    [HideInInspector]
    public int m_EternalAtk = 0;
    [HideInInspector]
    public int m_EternalHp = 0;
    /// <summary>
    /// Flat amount subtracted from MouseCost at the start of CostInfoUpdate, before any percentage;
    /// PlusReset and InitCard clear it.
    /// </summary>
    [HideInInspector]
    public int m_Discount = 0;
    /// <summary>
    /// Final cost shown on the card and passed to GoldEnableCheck by NoLineCheck; CostInfoUpdate
    /// never leaves it below 0.
    /// </summary>
    [HideInInspector]
    public int m_CurCost;

    /// <summary>
    /// Own unit targeted by an index-86 card. Update picks it by distance while dragging, and
    /// CardUseCheck accepts indices 69, 86, 93 and 110 when it or m_Butterfly is set.
    /// </summary>
    [HideInInspector]
    public GameUnit m_Unit;

    /// <summary>
    /// Butterfly target for index 86. Update searches for one only when no unit and no butterfly
    /// are held, and drops it once DistanceX exceeds 0.5.
    /// </summary>
    [HideInInspector]
    public Butterfly m_Butterfly;

    [HideInInspector]
    public bool m_TileCheck;
    /// <summary>
    /// Two-step release flag for upgraded index 55. The first valid release sets it, returns the
    /// card to the hand and calls AdminCardCheck, and the next valid release clears it and uses the
    /// card.
    /// </summary>
    [HideInInspector]
    public bool m_AlchemistCheck = false;
    /// <summary>
    /// When true, the next InitCard keeps the ID, eternal stats, saved pose, outline state and
    /// collider state, then clears the flag, so it affects exactly one reinitialisation.
    /// </summary>
    [HideInInspector]
    public bool m_AlchemistChange = false;

    /// <summary>
    /// InitCard replaces this with a new record; SetInfo and SetUpgradeInfo then write the index
    /// and upgrade flag into it.
    /// </summary>
    [HideInInspector]
    public CardRecord m_CardRecord;

    /// <summary>
    /// Resets per-use state so a reused card starts clean. Passing true draws a new ID, unless an
    /// alchemist change is pending. For example, two fresh SetInfo calls give IDs 1 and 2, while
    /// FixSetInfo leaves the ID as it was.
    /// </summary>
    public void InitCard(bool id)
    {
        if (gobj == null)
        {
            gobj = gameObject;
            m_Tf = transform;
            m_Collider = GetComponent<BoxCollider2D>();
        }

        m_CardUI.Txt_CardDescript.material = null;

        if (m_CardUI.m_TypeEffect != null)
        {
            m_CardUI.m_TypeEffect.EffectOff();
        }

        m_Upgrade = false;
        m_OneUse = false;
        m_OneSkill = false;

        m_MouseCheck = false;
        m_ClickCheck = false;
        m_ScrollLockCheck = false;

        m_AlchemistCheck = false;
        m_WallReady = null;

        // A new record each time, so index and upgrade data from an earlier use of this card
        // cannot leak into the next one.
        m_CardRecord = new CardRecord();

        m_PlusAtk = 0;
        m_PlusHP = 0;
        m_Discount = 0;

        m_TypeSkill = 0;

        // With an alchemist change pending, identity, eternal stats, saved pose and collider
        // survive; only the flag itself is consumed.
        if (!m_AlchemistChange)
        {
            m_Line = CardLine.Off;

            if (id)
            {
                m_ID = ++m_StaticNum;
            }

            m_EternalAtk = 0;
            m_EternalHp = 0;

            m_SaveAngle = Quaternion.identity;
            m_SavePos = new Vector3(0, 0, 0);
            m_SavePos_save = new Vector3(0, 0, 0);

            // The collider stays off until SetState or GreenLineCheck turns it on, so a freshly
            // set card cannot take clicks before it is placed.
            if (m_Collider != null)
            {
                m_Collider.enabled = false;
            }
        }
        else
        {
            m_AlchemistChange = false;
        }
    }

    /// <summary>
    /// Puts the saved pose back to the origin with no rotation, the same values InitCard writes on
    /// the normal path.
    /// </summary>
    public void SaveInfoInit()
    {
        m_SaveAngle = Quaternion.identity;
        m_SavePos = new Vector3(0, 0, 0);
        m_SavePos_save = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// Draws a fresh ID from the shared counter without any other reset.
    /// </summary>
    public void SetNewID()
    {
        m_ID = ++m_StaticNum;
    }

    /// <summary>
    /// Chooses frame sprites by SaveData.m_SkinIdx: 0 uses the default paths, 1 the Skin folder,
    /// and any other value leaves the current sprites. The card-back path ends with the CardType
    /// value as an integer, so both folders need a sprite for every type.
    /// </summary>
    private void CardImgSet()
    {
        if (SaveData.m_SkinIdx == 0)
        {
            m_CardUI.Img_CardBack.sprite = Func.Instance.LoadSprite("Card/UI/Card" + ((int)m_Info.Type).ToString());
            m_CardUI.Img_CardRarity.sprite = Func.Instance.LoadSprite("Card_Rarity_" + m_Info.Rarity);
            m_CardUI.Img_CardName.sprite = Func.Instance.LoadSprite("Ribbon");
            m_CardUI.Img_CardType.sprite = Func.Instance.LoadSprite("TypeTag");
        }
        else if (SaveData.m_SkinIdx == 1)
        {
            m_CardUI.Img_CardBack.sprite = Func.Instance.LoadSprite("Card/UI/Skin/Card" + ((int)m_Info.Type).ToString());
            m_CardUI.Img_CardRarity.sprite = Func.Instance.LoadSprite("Card/UI/Skin/Card_Rarity_" + m_Info.Rarity);
            m_CardUI.Img_CardName.sprite = Func.Instance.LoadSprite("Card/UI/Skin/NameTag");
            m_CardUI.Img_CardType.sprite = Func.Instance.LoadSprite("Card/UI/Skin/TypeTag");
        }
    }
    /// <summary>
    /// Display-only setup. It calls InitCard(false), so no ID is drawn, and shows MouseCost, ValueA
    /// and ValueB raw, without SpecialValueCheck, discounts or advisors. Tooltips, illustration,
    /// card back, rarity, name colour and type label come straight from the given info.
    /// </summary>
    public void FixSetInfo(CardInfo _cardInfo) //고정정보
    {
        InitCard(false);

        m_Info = _cardInfo;

        m_CardUI.Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_Info.ImageIndex);
        m_CardUI.Img_illuste.material = null;

        if (m_ToolTipMgr != null)
        {
            m_ToolTipMgr.MakeToolTip(m_Info.List_Tooltip);
        }

        m_CardUI.Img_CardBack.sprite = Func.Instance.LoadSprite("Card/UI/Card" + ((int)m_Info.Type).ToString());
        m_CardUI.Img_CardRarity.sprite = Func.Instance.LoadSprite("Card_Rarity_" + m_Info.Rarity);

        m_CardUI.Txt_CardCost.text = m_Info.MouseCost.ToString();
        m_CardUI.Txt_CardName.text = _cardInfo.Name;
        if (_cardInfo.Upgrade)
        {
            m_CardUI.Txt_CardName.color = Collector.m_Col_Green;
        }
        else
        {
            m_CardUI.Txt_CardName.color = Collector.Color_White;
        }

        // DescriptSetting's text can hold the two characters backslash and n; Replace turns each
        // pair into a real line break, so "A\nB" shows on two lines.
        m_Info.DescriptSave = m_Info.DescriptSetting().ToString().Replace(@"\n", "\n");

        m_CardUI.Txt_CardDescript.text = m_Info.DescriptSave;
        SetCardType(_cardInfo);
        m_CardUI.Txt_CardType.text = GetTypeName(_cardInfo.Type);

        m_CardUI.Txt_CardAtk.text = m_Info.Effect_ValueA.ToString();
        m_CardUI.Txt_CardShield.text = m_Info.Effect_ValueB.ToString();
    }
    /// <summary>
    /// Shows a card face with every readable field replaced by question marks and all stat and
    /// population widgets hidden. The illustration is replaced only when first is true, so later
    /// calls keep whatever illustration is already set.
    /// </summary>
    public void FixSetInfoHide(CardInfo _cardInfo, bool first)
    {
        InitCard(false);

        m_Info = _cardInfo;
        m_CardUI.Img_CardBack.sprite = Func.Instance.LoadSprite("Card/UI/Card" + ((int)m_Info.Type).ToString());

        if (first)
        {
            m_CardUI.Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illusteFake");
        }

        m_CardUI.Txt_CardDescript.text = "???";
        m_CardUI.Txt_CardName.text = "???";
        m_CardUI.Txt_CardType.text = "???";
        m_CardUI.Txt_CardCost.text = "?";

        m_CardUI.Img_CardAtk.enabled = false;
        m_CardUI.Txt_CardAtk.enabled = false;
        m_CardUI.Img_CardPop.enabled = false;
        m_CardUI.Txt_CardPop.enabled = false;
        m_CardUI.Img_CardShield.enabled = false;
        m_CardUI.Txt_CardShield.enabled = false;
    }
    /// <summary>
    /// Marks one-skill cards after setup. The listed indices only set m_OneSkill. Indices 104 and
    /// 140 branch on Upgrade: the base card goes through CardSkillSet, while the upgraded card
    /// clears m_OneUse, stops the type effect and sets m_OneSkill. Every other index leaves both
    /// flags as InitCard set them.
    /// </summary>
    private void OneUseCheck()
    {
        if (m_Info.Index == 84)
            m_OneSkill = true;

        else if (m_Info.Index == 85)
            m_OneSkill = true;

        else if (m_Info.Index == 86)
            m_OneSkill = true;

        else if(m_Info.Index == 121)
            m_OneSkill = true;
        else if (m_Info.Index == 136)
            m_OneSkill = true;
        else if (m_Info.Index == 137)
            m_OneSkill = true;
        else if (m_Info.Index == 138)
            m_OneSkill = true;
        else if(m_Info.Index == 140)
        {
            if(!m_Info.Upgrade)
            {
                CardSkillSet(CardSkillType.OneSkill);
            }
            else
            {
                m_OneUse = false;

                if (m_CardUI.m_TypeEffect != null)
                    m_CardUI.m_TypeEffect.EffectOff();

                m_OneSkill = true;
            }
        }
        else if(m_Info.Index == 104)
        {
            if (m_Info.Upgrade)
            {
                m_OneUse = false;

                if (m_CardUI.m_TypeEffect != null)
                    m_CardUI.m_TypeEffect.EffectOff();

                m_OneSkill = true;
            }
            else
            {
                CardSkillSet(CardSkillType.OneSkill);
            }
        }
        else if(m_Info.Index == 144)
        {
            m_OneSkill = true;
        }
    }
    /// <summary>
    /// Only CardSkillType.OneSkill has an effect. m_CardUI.m_TypeEffect is used without a null
    /// check here, unlike in InitCard and OneUseCheck.
    /// </summary>
    public void CardSkillSet(CardSkillType num)
    {
        if (num == CardSkillType.OneSkill)
        {
            m_OneUse = true;
            m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.OneSkill);
        }
    }
    /// <summary>
    /// Writes modifiers straight into m_Info, so it has to run after m_Info has been assigned. The
    /// index-listed ValueA and the Effect_ValueC that Worker scales are always rebuilt from the DB
    /// base, so calling this again does not stack the multiplier.
    /// </summary>
    public void SpecialValueCheck()
    {
        // Writing 0 into m_Info itself means later labels taken from MouseCost also show 0, not
        // just m_CurCost.
        if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
        {
            m_Info.MouseCost = 0;
        }

        if (m_Info.Effect_Type == 2)
        {
            // Ceiling rounding, with the percent given as a fraction. For example, ValueC 10 with
            // a Worker value of 0.25 gives ceil(7.5) = 8. Without Worker the base comes back.
            m_Info.Effect_ValueC = (m_Info.Upgrade ? GameMgr.Instance._DeckMgr.List_CardUpDB : GameMgr.Instance._DeckMgr.List_CardDB)[m_Info.Index].Effect_ValueC;
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Worker))
                m_Info.Effect_ValueC = Mathf.CeilToInt(m_Info.Effect_ValueC * (1 - GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Worker)));
        }

        // With Assassin, ValueA gets both the Assassin percent and the admin amp value. For base
        // 10, Assassin 0.5 and amp 0.25, that is ceil(10 × 1.75) = 18. Without Assassin only the
        // amp applies: ceil(10 × 1.25) = 13. Because of the ceiling, any fractional bonus raises
        // the value by at least 1.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Assassin))
        {
            if (!m_Info.Upgrade)
            {
                if (m_Info.Index == 30 || m_Info.Index == 40 || m_Info.Index == 43 || m_Info.Index == 69 ||
                   m_Info.Index == 91 || m_Info.Index == 93 || m_Info.Index == 110 || m_Info.Index == 114)
                {
                    m_Info.Effect_ValueA = Mathf.CeilToInt(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueA
                             * (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Assassin) + GameMgr.Instance._AdminMgr.GetAmpValue()));
                }
            }
            else
            {
                if (m_Info.Index == 30 || m_Info.Index == 40 || m_Info.Index == 43 || m_Info.Index == 69 ||
                   m_Info.Index == 91 || m_Info.Index == 93 || m_Info.Index == 110 || m_Info.Index == 114)
                {
                    m_Info.Effect_ValueA = Mathf.CeilToInt(GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueA
                             * (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Assassin) + GameMgr.Instance._AdminMgr.GetAmpValue()));
                }
            }
        }
        else
        {
            if (!m_Info.Upgrade)
            {
                if (m_Info.Index == 30 || m_Info.Index == 40 || m_Info.Index == 43 || m_Info.Index == 69 ||
                   m_Info.Index == 91 || m_Info.Index == 93 || m_Info.Index == 110 || m_Info.Index == 114)
                {
                    m_Info.Effect_ValueA = Mathf.CeilToInt(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueA
                             * (1 + GameMgr.Instance._AdminMgr.GetAmpValue()));
                }
            }
            else
            {
                if (m_Info.Index == 30 || m_Info.Index == 40 || m_Info.Index == 43 || m_Info.Index == 69 ||
                   m_Info.Index == 91 || m_Info.Index == 93 || m_Info.Index == 110 || m_Info.Index == 114)
                {
                    m_Info.Effect_ValueA = Mathf.CeilToInt(GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueA
                             * (1 + GameMgr.Instance._AdminMgr.GetAmpValue()));
                }
            }
        }
    }
    /// <summary>
    /// Normal creation path. InitCard(true) gives a new ID and must come before the m_CardRecord
    /// writes, since it replaces the record. SpecialValueCheck runs before DescriptSetting, so the
    /// description shows adjusted numbers. Refresh recomputes stats and cost after SetCardType, and
    /// OneUseCheck runs last on the final info.
    /// </summary>
    public void SetInfo(CardInfo _cardInfo) //기본생산
    {
        m_Upgrade = false;
        InitCard(true);

        // m_Upgrade was set to false just above, so the record always marks a SetInfo card as not
        // upgraded.
        m_CardRecord.ATT_Index = _cardInfo.Index;
        m_CardRecord.ATT_Upgrade = m_Upgrade;
        m_Info = _cardInfo;

        if (m_ToolTipMgr != null)
        {
            m_ToolTipMgr.MakeToolTip(m_Info.List_Tooltip);
        }
        SpecialValueCheck();

        m_CardUI.Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_Info.ImageIndex);
        m_CardUI.Img_illuste.material = null;
        CardImgSet();

        m_CardUI.Txt_CardName.text = _cardInfo.Name;
        // The name colour is reset to white only when a collector exists, so a card set without
        // one keeps its previous name colour.
        if (Func.Instance._collector != null)
        {
            if (!m_CardUI.Txt_CardName.color.Equals(Collector.Color_White))
            {
                m_CardUI.Txt_CardName.color = Collector.Color_White;
            }
        }

        m_Info.DescriptSave = m_Info.DescriptSetting().ToString().Replace(@"\n", "\n");
        m_CardUI.Txt_CardDescript.text = m_Info.DescriptSave;

        m_CardUI.Txt_CardType.text = GetTypeName(_cardInfo.Type);

        CostInfoUpdate();
        SetCardType(_cardInfo);
        Refresh();
        OneUseCheck();
    }
    /// <summary>
    /// Upgrades a card in place. InitCard runs only for a card that was never initialised, so the
    /// ID, saved pose and bonuses of an existing card survive. m_Info must still hold the old card,
    /// because its index is read before being replaced.
    /// </summary>
    public void SetUpgradeInfo(CardInfo _cardInfo) //업그레이드
    {
        if(m_Tf == null)
        {
            InitCard(true);
        }
        m_Upgrade = true;

        m_CardRecord.ATT_Index = _cardInfo.Index;
        m_CardRecord.ATT_Upgrade = m_Upgrade;

        // Some indices carry their earned ValueA into the upgrade. Index 29 keeps it as is, and
        // index 95 doubles it, so 6 becomes 12. Index 97 keeps only the gain over its base entry:
        // a current 8 against a base 5 adds 3, so an upgraded base of 7 becomes 10.
        if (m_Info.Index == 29)
        {
            int ampvalue = m_Info.Effect_ValueA;

            m_Info = _cardInfo;
            m_Info.Effect_ValueA = ampvalue;
        }
        else if(m_Info.Index == 95)
        {
            int mvalue = m_Info.Effect_ValueA;

            m_Info = _cardInfo;
            m_Info.Effect_ValueA = mvalue * 2;
        }
        else if (m_Info.Index == 97)
        {
            int added = m_Info.Effect_ValueA 
                - GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueA;

            m_Info = _cardInfo;
            m_Info.Effect_ValueA += added;
        }
        else
        {
            m_Info = _cardInfo;
        }
        

        if (m_ToolTipMgr != null)
        {
            m_ToolTipMgr.MakeToolTip(m_Info.List_Tooltip);
        }
        // For the eight ValueA-scaled indices, SpecialValueCheck recomputes ValueA from
        // List_CardUpDB, which overwrites a carried-over value.
        SpecialValueCheck();

        m_CardUI.Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_Info.ImageIndex);
        CardImgSet();

        m_CardUI.Txt_CardName.text = _cardInfo.Name;
        m_CardUI.Txt_CardName.color = Collector.m_Col_Green;

        m_Info.DescriptSave = m_Info.DescriptSetting().ToString().Replace(@"\n", "\n");
        m_CardUI.Txt_CardDescript.text = m_Info.DescriptSave;

        m_CardUI.Txt_CardType.text = GetTypeName(_cardInfo.Type);
        SetCardType(_cardInfo);
        Refresh();
        OneUseCheck();
    }
    /// <summary>
    /// Catalogue-style display. Values are shown raw from the given info, the upgrade flag only
    /// picks the name colour, and tooltips come from MakeDicToolTip. A type of None is turned into
    /// Product first, so GetTypeName and the card-back sprite path get a real type.
    /// </summary>
    public void SetInfo_ForStatis(CardInfo _cardInfo, bool upgrade)
    {
        InitCard(false);

        m_Info = _cardInfo;

        if (m_Info.Type == CardType.None)
        {
            m_Info.Type = CardType.Product;
        }

        m_CardUI.Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_Info.ImageIndex);
        CardImgSet();

        if (m_ToolTipMgr != null)
        {
            m_ToolTipMgr.MakeDicToolTip(m_Info.List_Tooltip);
        }

        if (upgrade == false)
        {
            m_CardUI.Txt_CardName.text = _cardInfo.Name;
            m_CardUI.Txt_CardName.color = Collector.Color_White;
        }
        else
        {
            m_CardUI.Txt_CardName.text = _cardInfo.Name;
            m_CardUI.Txt_CardName.color = Collector.m_Col_Green;
        }

        m_Info.DescriptSave = m_Info.DescriptSetting().ToString().Replace(@"\n", "\n");
        m_CardUI.Txt_CardDescript.text = m_Info.DescriptSave;

        m_CardUI.Txt_CardType.text = GetTypeName(_cardInfo.Type);
        m_CardUI.Txt_CardCost.text = _cardInfo.MouseCost.ToString();
        m_CardUI.Txt_CardAtk.text = _cardInfo.Effect_ValueA.ToString();
        m_CardUI.Txt_CardShield.text = _cardInfo.Effect_ValueB.ToString();

        SetCardType(_cardInfo);
    }
    /// <summary>
    /// Cost is built in order: MouseCost minus m_Discount, Revolutionist zeroing, then
    /// type-specific adjustments, then clamping at 0. Example Build card: MouseCost 10, discount 2
    /// gives 8. Woodcutter 0.25 gives ceil(8 × 0.75) = 6, an event surcharge of 3 gives 9, and a
    /// carpenter value of 2 gives 7. Type surcharges are still added after Revolutionist's zero.
    /// </summary>
    public void CostInfoUpdate()
    {
        m_CurCost = m_Info.MouseCost - m_Discount;

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Revolutionist))
        {
            m_CurCost = 0;
        }

        if (m_Info.Type == CardType.Build)
        {
            if (GameMgr.Instance._AdvisorUI != null)
            {
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Woodcutter))
                {
                    m_CurCost = Mathf.CeilToInt(m_CurCost * (1 - GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Woodcutter)));
                }
                if (GameMgr.Instance._FixEvent != null)
                {
                    m_CurCost += GameMgr.Instance._FixEvent.m_BuildPlusPrice;
                }

                if (GameMgr.Instance._BuildingMgr != null)
                {
                    m_CurCost -= GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Carpenter);
                }
            }
        }
        else if (m_Info.Type == CardType.Army)
        {
            if (GameMgr.Instance._AdvisorUI != null && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.QuarterMaster))
            {
                m_CurCost = Mathf.CeilToInt(m_CurCost * (1 - GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.QuarterMaster)));
            }
        }
        else if (m_Info.Type == CardType.Admin)
        {
            if (GameMgr.Instance._FixEvent != null)
            {
                m_CurCost += GameMgr.Instance._FixEvent.m_AdminPlusPrice;
            }
        }
        else if (m_Info.Type == CardType.Product)
        {
            if (GameMgr.Instance._FixEvent != null)
            {
                m_CurCost += GameMgr.Instance._FixEvent.m_ProductPlusPrice;
            }
        }

        // A negative total is floored, so a carpenter value of 5 on a cost of 2 shows 0, not -3.
        if (m_CurCost < 0)
        {
            m_CurCost = 0;
        }

        m_CardUI.Txt_CardCost.text = m_CurCost.ToString();

        // The colour compares the final cost with the database cost for the current upgrade level:
        // green if lower, red if higher, white if equal. With a database cost of 10 and a final
        // cost of 7, the label turns green.
        if (GameMgr.Instance._DeckMgr != null)
        {
            if (!m_Upgrade)
            {
                if (m_CurCost < GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].MouseCost)
                {
                    m_CardUI.Txt_CardCost.color = Collector.m_Col_Green;
                }
                else if (m_CurCost > GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].MouseCost)
                {
                    m_CardUI.Txt_CardCost.color = Collector.Color_Red;
                }
                else
                {
                    m_CardUI.Txt_CardCost.color = Collector.Color_White;
                }
            }
            else
            {
                if (m_CurCost < GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].MouseCost)
                {
                    m_CardUI.Txt_CardCost.color = Collector.m_Col_Green;
                }
                else if (m_CurCost > GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].MouseCost)
                {
                    m_CardUI.Txt_CardCost.color = Collector.Color_Red;
                }
                else
                {
                    m_CardUI.Txt_CardCost.color = Collector.Color_White;
                }
            }
        }
    }
    /// <summary>
    /// For Army cards only, attack and HP are built as the info value plus temporary and eternal
    /// bonuses, then scaled by percentage advisors, then raised by Commander's flat values.
    /// Example: ValueA 4 + PlusAtk 1 + EternalAtk 1 = 6, Blacksmith 0.5 gives 9, Commander +2 gives
    /// 11. HP works the same way with Trainer, so 5 at Trainer 0.5 gives 8. Every card type
    /// refreshes its cost at the end.
    /// </summary>
    public void Refresh()
    {
        if (m_Info.Type == CardType.Army)
        {
            m_Atk = m_Info.Effect_ValueA + m_PlusAtk + m_EternalAtk;
            m_HP = m_Info.Effect_ValueB + m_PlusHP + m_EternalHp;

            if (GameMgr.Instance._AdvisorUI != null)
            {
                float perValue = 1;

                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Blacksmith))
                {
                    perValue += GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Blacksmith);
                }

                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Blacksmith))
                {
                    m_Atk = Mathf.CeilToInt(m_Atk * perValue);
                }

                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Trainer))
                {
                    m_HP = Mathf.CeilToInt(m_HP * (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Trainer)));
                }

                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Commander))
                {
                    m_Atk += GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Commander);
                    m_HP += GameMgr.Instance._AdvisorUI.GetValueB(Advisor.Commander);
                }
            }

            // Both stat labels are coloured against the database entry for the current upgrade
            // level: red below it, green above it, basic when equal.
            m_CardUI.Txt_CardAtk.text = m_Atk.ToString();
            if (GameMgr.Instance._DeckMgr != null)
            {
                if (!m_Upgrade)
                {
                    if (m_Atk < GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueA)
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.Color_Red;
                    }
                    else if (m_Atk > GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueA)
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.m_Col_Green;
                    }
                    else
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.m_Col_Basic;
                    }
                }
                else
                {
                    if (m_Atk < GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueA)
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.Color_Red;
                    }
                    else if (m_Atk > GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueA)
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.m_Col_Green;
                    }
                    else
                    {
                        m_CardUI.Txt_CardAtk.color = Collector.m_Col_Basic;
                    }
                }
            }

            m_CardUI.Txt_CardShield.text = m_HP.ToString();
            if (GameMgr.Instance._DeckMgr != null)
            {
                if (!m_Upgrade)
                {
                    if (m_HP < GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueB)
                    {
                        m_CardUI.Txt_CardShield.color = Collector.Color_Red;
                    }
                    else if (m_HP > GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index].Effect_ValueB)
                    {
                        m_CardUI.Txt_CardShield.color = Collector.m_Col_Green;
                    }
                    else
                    {
                        m_CardUI.Txt_CardShield.color = Collector.m_Col_Basic;
                    }
                }
                else
                {
                    if (m_HP < GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueB)
                    {
                        m_CardUI.Txt_CardShield.color = Collector.Color_Red;
                    }
                    else if (m_HP > GameMgr.Instance._DeckMgr.List_CardUpDB[m_Info.Index].Effect_ValueB)
                    {
                        m_CardUI.Txt_CardShield.color = Collector.m_Col_Green;
                    }
                    else
                    {
                        m_CardUI.Txt_CardShield.color = Collector.m_Col_Basic;
                    }
                }
            }
        }

        CostInfoUpdate();
    }

    /// <summary>
    /// Locking greys the card, hides the description as "???" and shows the chain. Unlocking
    /// restores the material and hides the chain but does not rewrite the description; that needs a
    /// set-info call or CardUpdate.
    /// </summary>
    public void CardLockSet(bool value)
    {
        m_CardLock = value;

        if (value)
        {
            CardGraySet();
            m_CardUI.Txt_CardDescript.text = "???";
            m_CardUI.Img_Chain.gameObject.SetActive(true);
        }
        else
        {
            CardMatDefault();
            m_CardUI.Img_Chain.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Drops the temporary bonuses and discount, then Refresh recomputes stats and cost from what
    /// remains.
    /// </summary>
    public void PlusReset()
    {
        m_PlusAtk = 0;
        m_PlusHP = 0;
        m_Discount = 0;

        Refresh();
    }

    /// <summary>
    /// Index 84 grows ValueA by ValueB each time this runs: with A 3 and B 2, successive calls give
    /// 5, then 7. A card with m_TypeSkill 1 that is upgraded is reset to its base entry through
    /// SetInfo, which draws a new ID. Selected values are then put back, and CardUpdate re-renders
    /// the description with them.
    /// </summary>
    public void DropCheck()
    {
        if(m_Info.Index == 84)
        {
            m_Info.Effect_ValueA += m_Info.Effect_ValueB;
            CardUpdate();
        }

        if (m_TypeSkill == 1 && m_Info.Upgrade)
        {
            if (m_Info.Index == 29)
            {
                int ampvalue = m_Info.Effect_ValueA;

                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);

                m_Info.Effect_ValueA = ampvalue;
            }
            else if(m_Info.Index == 95)
            {
                // Reverses the doubling from SetUpgradeInfo with integer division: 12 becomes 6, 7
                // becomes 3, and 0 or a negative value becomes 0.
                int mvalue = 0;

                if(m_Info.Effect_ValueA > 0)
                {
                    mvalue = m_Info.Effect_ValueA/2;
                }

                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);

                m_Info.Effect_ValueA = mvalue;
            }
            else if(m_Info.Index == 97)
            {
                // Here the full current ValueA is copied onto the base card, not just the gain
                // over the base entry as in SetUpgradeInfo.
                int added = m_Info.Effect_ValueA;

                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);

                m_Info.Effect_ValueA = added;
            }
            else if(m_Info.Index == 105)
            {
                int cost = m_Info.MouseCost;

                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);

                m_Info.MouseCost = cost;
            }
            else if (m_Info.Type == CardType.Army)
            {
                // Eternal bonuses are saved because the InitCard inside SetInfo zeroes them.
                int eAtk = m_EternalAtk;
                int eHp = m_EternalHp;

                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);

                m_EternalAtk = eAtk;
                m_EternalHp = eHp;
            }
            else
            {
                SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Info.Index]);
            }
            CardUpdate();
        }
    }
    /// <summary>
    /// Only swaps the data; no reset, labels or sprites change.
    /// </summary>
    public void SetInfoHide(CardInfo _cardInfo)
    {
        m_Info = _cardInfo;
    }
    /// <summary>
    /// Reapplies SpecialValueCheck and rebuilds the description; cost and stat labels are left to
    /// CostInfoUpdate and Refresh.
    /// </summary>
    public void CardUpdate()
    {
        SpecialValueCheck();

        m_Info.DescriptSave = m_Info.DescriptSetting().ToString().Replace(@"\n", "\n");
        m_CardUI.Txt_CardDescript.text = m_Info.DescriptSave;
    }
    /// <summary>
    /// Looks up the localised type label at the enum's integer value minus 1, so a type whose value
    /// is 3 reads entry 2. None returns null. DeckMgr's table is used when GameMgr has one,
    /// otherwise the TransMgr table.
    /// </summary>
    public string GetTypeName(CardType type)
    {
        if (type == CardType.None)
            return null;

        if (GameMgr.Instance._DeckMgr != null)
        {
            return GameMgr.Instance._DeckMgr.m_CardType[(int)type - 1].text;
        }
        else
        {
            return Func.Instance._TransMgr.m_CardType[(int)type - 1].text;
        }
    }
    /// <summary>
    /// Widgets are switched on and off in order, so later branches win. Non-Army cards first lose
    /// every stat and population widget. A positive PopCost then shows the population icon, and a
    /// Build card replaces that icon with the ground cost from Effect_ValueD. Army cards enable
    /// attack and shield but leave the population widgets as the PopCost test sets them.
    /// </summary>
    public void SetCardType(CardInfo _cardInfo)
    {
        if (!_cardInfo.Type.Equals(CardType.Army))
        {
            m_CardUI.Img_CardAtk.enabled = false;
            m_CardUI.Txt_CardAtk.enabled = false;
            m_CardUI.Img_CardPop.enabled = false;
            m_CardUI.Txt_CardPop.enabled = false;
            m_CardUI.Img_CardShield.enabled = false;
            m_CardUI.Txt_CardShield.enabled = false;
        }
        else
        {
            m_CardUI.Img_CardAtk.enabled = true;
            m_CardUI.Txt_CardAtk.enabled = true;
            m_CardUI.Img_CardShield.enabled = true;
            m_CardUI.Txt_CardShield.enabled = true;
        }

        if (_cardInfo.PopCost > 0)
        {
            m_CardUI.Img_CardPop.sprite = Func.Instance.LoadSprite("Card_Cost");
            m_CardUI.Img_CardPop.rectTransform.sizeDelta = new Vector2(70, 70);
            m_CardUI.Img_CardPop.enabled = true;
            m_CardUI.Txt_CardPop.enabled = true;
            m_CardUI.Txt_CardPop.text = _cardInfo.PopCost.ToString();
        }

        if (_cardInfo.Type == CardType.Build)
        {
            m_CardUI.Img_CardPop.sprite = Func.Instance.LoadSprite("Ground_Cost");
            m_CardUI.Img_CardPop.rectTransform.sizeDelta = new Vector2(80, 80);
            m_CardUI.Img_CardPop.enabled = true;
            m_CardUI.Txt_CardPop.enabled = true;
            m_CardUI.Txt_CardPop.text = _cardInfo.Effect_ValueD.ToString();
        }

        // Disturb cards hide rarity, and index 125 also hides its cost. Every other type
        // re-enables cost and rarity, which a reused card may have had hidden.
        if(_cardInfo.Type == CardType.Disturb)
        {
            m_CardUI.Img_CardRarity.enabled = false;
            if(_cardInfo.Index == 125)
            {
                m_CardUI.Img_CardCost.enabled = false;
                m_CardUI.Txt_CardCost.enabled = false;
            }
        }
        else
        {
            m_CardUI.Img_CardCost.enabled = true;
            m_CardUI.Txt_CardCost.enabled = true;
            m_CardUI.Img_CardRarity.enabled = true;
        }
    }

    /// <summary>
    /// Toggles the trail after the given delay through MEC. The handle is not kept, so AllKillCor
    /// cannot cancel a pending toggle.
    /// </summary>
    public void TrailEffectSet(bool value, float delay)
    {
        if (value)
        {
            Timing.RunCoroutine(TrailOn(delay));
        }
        else
        {
            Timing.RunCoroutine(TrailOff(delay));
        }
    }
    private IEnumerator<float> TrailOn(float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        m_TrailEffect.SetActive(true);
    }
    private IEnumerator<float> TrailOff(float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        m_TrailEffect.SetActive(false);
    }

    /// <summary>
    /// A delay of exactly 0 saves the pose at once; any other value saves it after that many
    /// seconds.
    /// </summary>
    public void SaveMyInfo(float delay)
    {
        if (delay != 0)
        {
            Timing.RunCoroutine(SaveMyInfoC(delay));
        }
        else
        {
            SaveInfo();
        }
    }
    private IEnumerator<float> SaveMyInfoC(float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        SaveInfo();
    }
    /// <summary>
    /// Stores a target pose without reading the transform; rotation comes from Euler angles and the
    /// z of the position is forced to 0.
    /// </summary>
    public void SaveFutureInfo(Vector3 pos, Vector3 rot)
    {
        m_SaveAngle = Quaternion.Euler(rot.x, rot.y, rot.z);
        m_SavePos = new Vector3(pos.x, pos.y, 0);
        m_SavePos_save = m_SavePos;
    }
    /// <summary>
    /// Saves world rotation but local position, matching how CardStateBack and MouseExit reapply
    /// them.
    /// </summary>
    private void SaveInfo()
    {
        m_SaveAngle = m_Tf.rotation;
        m_SavePos = new Vector3(m_Tf.localPosition.x, m_Tf.localPosition.y, 0);
        m_SavePos_save = m_SavePos;
    }
    /// <summary>
    /// Moves only m_SavePos and the live transform to z -10; m_SavePos_save keeps z 0.
    /// </summary>
    public void ZWriteSet10()
    {
        m_SavePos = new Vector3(m_SavePos.x, m_SavePos.y, -10);
        m_Tf.localPosition = new Vector3(m_Tf.localPosition.x, m_Tf.localPosition.y, -10);
    }

    public void AllKillCor()
    {
        Timing.KillCoroutines(Cor_Move);
        Timing.KillCoroutines(Cor_Rotate);
        Timing.KillCoroutines(Cor_Scale);
    }

    /// <summary>
    /// Green plays at speed 1 and Blue at speed 5, showing the outline if hidden; Off hides it. Any
    /// other value changes nothing.
    /// </summary>
    public void SetLine(CardLine _line)
    {
        if (_line.Equals(CardLine.Green))
        {
            if(!m_Outline.gameObject.activeSelf)
            {
                m_Outline.gameObject.SetActive(true);
            }
            m_Outline.speed = 1;
            m_Line = CardLine.Green;
            m_Outline.Play("Green");
        }
        else if (_line.Equals(CardLine.Blue))
        {
            if (!m_Outline.gameObject.activeSelf)
            {
                m_Outline.gameObject.SetActive(true);
            }
            m_Outline.speed = 5;
            m_Line = CardLine.Blue;
            m_Outline.Play("Blue");
        }
        else if (_line.Equals(CardLine.Off))
        {
            m_Outline.speed = 1;
            m_Line = CardLine.Off;
            m_Outline.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Re-enables the collider unless the card is Used, then shows Green when
    /// GameMgr.CardUseEnableCheck passes. A Blue outline is left alone, so a card being dragged
    /// keeps its drag outline. When the check fails the outline turns off.
    /// </summary>
    public void GreenLineCheck()
    {
        if (m_Collider == null)
        {
            m_Collider = GetComponent<BoxCollider2D>();
        }

        if (!m_Collider.enabled && !m_State.Equals(CardState.Used))
        {
            m_Collider.enabled = true;
        }

        if (GameMgr.Instance.CardUseEnableCheck(this))
        {
            if (!m_Line.Equals(CardLine.Blue))
            {
                if (!m_Outline.gameObject.activeSelf)
                {
                    m_Outline.gameObject.SetActive(true);
                }
                m_Outline.speed = 1;
                m_Line = CardLine.Green;
                m_Outline.Play("Green");
            }
        }
        else
        {
            m_Line = CardLine.Off;
            m_Outline.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame during a drag; speed and Play are applied only on the change into Blue, so
    /// the animation is not restarted each frame.
    /// </summary>
    public void BlueLineCheck()
    {
        if (!m_Outline.gameObject.activeSelf)
        {
            m_Outline.gameObject.SetActive(true);
        }
        if (!m_Line.Equals(CardLine.Blue))
        {
            m_Outline.speed = 5;
            m_Line = CardLine.Blue;
            m_Outline.Play("Blue");
        }
    }

    public void LineOff()
    {
        m_Outline.speed = 1;
        m_Line = CardLine.Off;
        m_Outline.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tutorial cards lift to y -325 whenever they are not already lifted. Show cards lift to y
    /// -335 only at a non-zero time scale, with no other card selected (ID 0) and no scroll
    /// overlap. They also save their sibling index and reparent to the fly layer. View cards grow
    /// to 0.7 and move to the front.
    /// </summary>
    private void OnMouseEnter()
    {
        if (m_State.Equals(CardState.Tuto))
        {
            if (m_MouseCheck.Equals(false))
            {
                m_ToolTipMgr.ToolTipActive(true);

                m_Tf.localScale = new Vector2(0.8f, 0.8f);
                m_Tf.localPosition = new Vector3(m_Tf.localPosition.x, -325, 0);
                m_Tf.rotation = Quaternion.identity;

                m_MouseCheck = true;
                GameMgr.Instance.SelectOfShowCardID = m_ID;
                GameMgr.Instance.SelectOfCard = this;
                GameMgr.Instance._CurDeck.FlyCardSetting();
            }
        }
        else if (m_State.Equals(CardState.Show) && Time.timeScale != 0)
        {
            if (GameMgr.Instance._ScreenScroll.CardCollideCheck())
                return;

            if (GameMgr.Instance.SelectOfShowCardID.Equals(0) && m_MouseCheck.Equals(false))
            {
                AllKillCor();

                m_ToolTipMgr.ToolTipActive(true);

                m_Tf.localScale = new Vector2(0.8f, 0.8f);
                m_Tf.localPosition = new Vector3(m_Tf.localPosition.x, -335, 0);
                m_Tf.rotation = Quaternion.identity;

                m_SiblingIndex = m_Tf.GetSiblingIndex();

                m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Fly);
                // 보는용이니 Input 검사 불필요
                m_MouseCheck = true;
                GameMgr.Instance.SelectOfShowCardID = m_ID;
                GameMgr.Instance.SelectOfCard = this;
                GameMgr.Instance._CurDeck.FlyCardSetting();
            }
        }
        else if (m_State.Equals(CardState.View))
        {
            // Exact float comparison against the value written just below, so a card already at
            // 0.7 is not re-sorted on every enter.
            if (!m_Tf.localScale.x.Equals(0.7f))
            {
                m_Tf.SetAsLastSibling();
                m_Tf.localScale = new Vector3(0.7f, 0.7f, m_Tf.localScale.z);
            }
        }
    }
    /// <summary>
    /// Same growth as the View branch of OnMouseEnter but without moving the card to the front.
    /// </summary>
    public void PointerEnter()
    {
        if (m_State.Equals(CardState.View))
        {
            if (!m_Tf.localScale.x.Equals(0.7f))
            {
                m_Tf.localScale = new Vector3(0.7f, 0.7f, m_Tf.localScale.z);
            }
        }
    }

    /// <summary>
    /// Puts the card at the mouse's world position through the main camera, keeping its own z and
    /// clearing rotation.
    /// </summary>
    private void PosCopy()
    {
        m_Tf.rotation = Quaternion.identity;

        Vector3 mPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        m_Tf.position = new Vector3(mPos.x, mPos.y, m_Tf.position.z);
    }

    private void OnMouseDown()
    {
        MouseDown();
    }
    /// <summary>
    /// Starts a drag. In the tutorial the card must already be the selected one. In Show the time
    /// scale must be non-zero, no scroll overlap may be present, and the outline must be Green.
    /// Otherwise NoLineCheck explains the refusal. Starting a drag sets m_ClickCheck, turns on
    /// bullet time, shows the grab cursor and loops sound 42, which every release and cancel path
    /// stops.
    /// </summary>
    public void MouseDown()
    {
        if (m_State.Equals(CardState.Tuto))
        {
            if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck.Equals(false))
            {
                m_ToolTipMgr.ToolTipActive(false);
                List_Wall.Clear();

                GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Grab);
                GameMgr.Instance.BulletTimeSet(true);

                m_ClickCheck = true;

                GameMgr.Instance._SfxMgr.StopSfx(42);
                GameMgr.Instance._SfxMgr.PlaySfxLoop(42);

                if (m_Info.Type == CardType.Build && m_Info.Index != 18)
                {
                    GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(true, m_Info.Effect_ValueD);
                }
            }
        }
        else if (m_State.Equals(CardState.Show))
        {
            if (!Time.timeScale.Equals(0))
            {
                if (GameMgr.Instance._ScreenScroll.CardCollideCheck())
                    return;

                if (m_ClickCheck.Equals(false))
                {
                    if (m_Line.Equals(CardLine.Green))
                    {
                        if (GameMgr.Instance.SelectOfShowCardID != m_ID)
                        {
                            GameMgr.Instance.SelectOfCard = this;
                            GameMgr.Instance.SelectOfShowCardID = m_ID;
                            GameMgr.Instance._CurDeck.FlyCardSetting();
                        }

                        // Clearing m_Unit lets Update pick the index-86 target from scratch during
                        // this drag.
                        m_Unit = null;

                        if (!m_Tf.localScale.x.Equals(0.8f))
                        {
                            m_Tf.localScale = new Vector2(0.8f, 0.8f);
                        }

                        m_ToolTipMgr.ToolTipActive(false);
                        List_Wall.Clear();
                        List_gTile.Clear();

                        m_Building = null;

                        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Grab);
                        GameMgr.Instance.BulletTimeSet(true);

                        m_ClickCheck = true;
                        GameMgr.Instance._SfxMgr.StopSfx(42);
                        GameMgr.Instance._SfxMgr.PlaySfxLoop(42);

                        // For Build cards with the Builder leader or Architect, index 18 glows
                        // level-1 walls, and other indices glow standing, unupgraded buildings
                        // with the same build index. Then every Build card except index 18 shows
                        // buildable tiles sized by Effect_ValueD.
                        if (m_Info.Type == CardType.Build)
                        {
                            if (SaveData.LeaderIndex == LeaderKind.Builder || 
                                GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                            {
                                if (m_Info.Index == 18)
                                {
                                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                                    {
                                        if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                                        {
                                            GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                                    {
                                        if (!GameMgr.Instance._BuildingMgr.List_Building[i].m_Destroy &&
                                            GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == m_Info.Index &&
                                            !GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Upgrade)
                                        {
                                            GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(true);
                                        }
                                    }
                                }
                            }

                            if (m_Info.Index != 18)
                            {
                                GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(true, m_Info.Effect_ValueD);
                            }
                        }
                        else if (m_Info.Type.Equals(CardType.Army) 
                            || m_Info.Index.Equals(40) || m_Info.Index.Equals(41)    //원거리
                            || m_Info.Index.Equals(42) || m_Info.Index.Equals(109)
                            || m_Info.Index.Equals(112) || m_Info.Index.Equals(115)
                            || m_Info.Index.Equals(141))
                        {
                            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                            {
                                if (!GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.activeSelf)
                                {
                                    GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(true);
                                    GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(true);
                                }

                                GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                            }
                        }
                        else if(m_Info.Index.Equals(117))
                        {
                            for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                            {
                                if (!GameMgr.Instance._BuildingMgr.List_Building[i].m_Destroy)
                                {
                                    GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        NoLineCheck();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs each frame of a drag. It keeps target highlights on, re-enabling only those that are
    /// off, then shrinks the card by height. Effect_Type 0 returns before any scaling. With
    /// Effect_Type 1, the scale is (|y| / 5.4)², clamped to 0.15–0.7 for Army and 0.1–0.7 for Admin
    /// and Build. At y -2.7 that gives 0.25, and near y 0 it gives the minimum.
    /// </summary>
    private void CardPosCheck()
    {
        if (m_Info.Type.Equals(CardType.Build) 
            || m_Info.Type.Equals(CardType.Army) 
            || m_Info.Type.Equals(CardType.Admin))
        {
            if(m_Info.Type.Equals(CardType.Army)
                || m_Info.Index.Equals(40) || m_Info.Index.Equals(41)
                || m_Info.Index.Equals(42) || m_Info.Index.Equals(109)
                || m_Info.Index.Equals(112) || m_Info.Index.Equals(115)
                || m_Info.Index.Equals(141))
            {
                for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.activeSelf)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(true);
                        GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(true);
                    }
                }
            }
            else if(m_Info.Index.Equals(18))
            {
                if (GameMgr.Instance._WallMgr.m_ExtendEnable)
                {
                    for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; ++i)
                    {
                        GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(true);
                    }
                }
                
                if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                {
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        if (!GameMgr.Instance._BuildingMgr.List_Wall[i].m_Outline.gameObject.activeSelf
                            && GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                        {
                            GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                        }
                    }
                }
            }
            else if (m_Info.Index.Equals(140))
            {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Building[i].m_Destroy && 
                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Upgrade &&
                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.gameObject.activeSelf)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(true);
                    }
                }
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Wall[i].m_Outline.gameObject.activeSelf
                        && GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                    }
                }
            }
            else if(m_Info.Index.Equals(23) || m_Info.Index.Equals(131))
            {
                for(int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Building[i].m_Destroy && 
                        GameMgr.Instance._BuildingMgr.List_Building[i].CorIsRunning() &&
                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.gameObject.activeSelf)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(true);
                    }
                }
            }
            else if (m_Info.Index.Equals(117))
            {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                {
                    if (!GameMgr.Instance._BuildingMgr.List_Building[i].m_Destroy &&
                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.gameObject.activeSelf)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(true);
                    }
                }
            }

            // Effect_Type 0 skips both the scaling and the Army collider change below.
            if (m_Info.Effect_Type == 0)
                return;

            if (m_Info.Effect_Type == 1)
            {
                float z = Mathf.Abs(m_Tf.position.y) / 5.4f;
                z *= z;

                if (m_Info.Type.Equals(CardType.Army))
                {
                    if(z <= 0.15f)
                    {
                        z = 0.15f;
                    }

                    if (z >= 0.7f)
                    {
                        z = 0.7f;
                    }
                }
                else if(m_Info.Type == CardType.Admin || m_Info.Type == CardType.Build)
                {
                    if (z <= 0.1f)
                    {
                        z = 0.1f;
                    }

                    if (z >= 0.7f)
                    {
                        z = 0.7f;
                    }
                }

                m_Tf.localScale = new Vector3(z, z, m_Tf.localScale.z);
            }
            if (m_Info.Type == CardType.Army)
            {
                // The collider scales with the transform, so below scale 0.3 an Army card gets a
                // larger local collider to keep its hit area; OnMouseUp and CardStateBack restore
                // 377 x 553.
                if (m_Tf.localScale.x < 0.3f)
                {
                    m_Collider.size = new Vector2(2000, 2800);
                }
            }
        }
    }
    /// <summary>
    /// Ends a drag. In both Tuto and Show, a successful CardUseCheck returns the card to the hand
    /// layer, clears the selection and hands it to GameMgr.CardUse. A failed check sends it back to
    /// its saved pose. The tutorial use path also advances tutorial steps 2, 7 and 11. In Show,
    /// target highlights are switched off before CardUseCheck runs.
    /// </summary>
    private void OnMouseUp()
    {
        GameMgr.Instance._SfxMgr.StopSfx(42);

        // Restores the normal collider that CardPosCheck may have enlarged during the drag.
        if (m_Info.Type == CardType.Army || m_Info.Effect_Type == 1)
        {
            m_Collider.size = new Vector2(377, 553);
        }

        if (m_State.Equals(CardState.Tuto))
        {
            if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck)
            {
                GameMgr.Instance.BulletTimeSet(false);
                GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
                
                if (m_Info.Type == CardType.Build && m_Info.Index != 18)
                {
                    GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, m_Info.Effect_ValueD);
                }

                m_ToolTipMgr.ToolTipActive(false);

                if (CardUseCheck())
                {
                    m_ClickCheck = false;
                    m_MouseCheck = false;
                    GameMgr.Instance.SelectOfCard = null;
                    GameMgr.Instance.SelectOfShowCardID = 0;

                    m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
                    m_Tf.SetSiblingIndex(m_SiblingIndex);

                    GameMgr.Instance.CardUse(this);

                    LineOff();

                    // Only tutorial steps 2, 7 and 11 react to a use here; step 7 also resets the
                    // time scale to 1.
                    if (GameMgr.Instance._TutorialMgr.m_CurTutoNum.Equals(2))
                    {
                        GameMgr.Instance._TutorialMgr.TutoBoxArr[2].gameObject.SetActive(false);
                        GameMgr.Instance._TutorialMgr.Img_Fade.gameObject.SetActive(false);

                        GameMgr.Instance._WaveMgr.WaveStart();

                        GameMgr.Instance._TutorialMgr.Tutorial3();
                    }
                    else if (GameMgr.Instance._TutorialMgr.m_CurTutoNum.Equals(7))
                    {
                        Func.Instance.SetTimeScale(1);
                        GameMgr.Instance._TutorialMgr.TutoBoxArr[7].gameObject.SetActive(false);
                        GameMgr.Instance._TutorialMgr.Tutorial8();
                    }
                    else if (GameMgr.Instance._TutorialMgr.m_CurTutoNum.Equals(11))
                    {
                        GameMgr.Instance._TutorialMgr.Tutorial12();
                    }
                }
                else
                {
                    GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                    m_ClickCheck = false;
                    m_MouseCheck = false;
                    m_Building = null;

                    m_Tf.localScale = new Vector2(0.5f, 0.5f);
                    m_Tf.rotation = m_SaveAngle;
                    m_Tf.localPosition = m_SavePos;
                    GameMgr.Instance._CurDeck.ReturnSavePos();

                    SetLine(CardLine.Off);
                    GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
                }
            }
        }
        else if (m_State.Equals(CardState.Show))
        {
            if (!Time.timeScale.Equals(0))
            {
                if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck)
                {
                    GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
                    GameMgr.Instance.BulletTimeSet(false);

                    if (m_Info.Type == CardType.Build)
                    {
                        if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                        {
                            if (m_Info.Index == 18)
                            {
                                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                                {
                                    if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                                    {
                                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                                {
                                    if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == m_Info.Index &&
                                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Upgrade)
                                    {
                                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                                    }
                                }
                            }
                        }

                        if (m_Info.Index != 18)
                        {
                            GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, m_Info.Effect_ValueD);
                        }
                    }

                    if (m_Info.Index == 140)
                    {
                        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                        {
                            GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                        }
                        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                        {
                            GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                        }
                    }
                    else if (m_Info.Index == 23 || m_Info.Index == 131 || m_Info.Index == 117)
                    {
                        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                        {
                            GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                        }
                    }
                    m_ToolTipMgr.ToolTipActive(false);

                    if (CardUseCheck())
                    {
                        // Upgraded index 55 needs two valid releases. The first sets
                        // m_AlchemistCheck, returns the card and calls AdminCardCheck, then exits
                        // early. The second clears the flag and lets the use go ahead.
                        if (m_Info.Index == 55 && m_Info.Upgrade)
                        {
                            if (!m_AlchemistCheck)
                            {
                                m_AlchemistCheck = true;

                                GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                                CardStateBack(true, true);
                                GameMgr.Instance._CurDeck.ReturnSavePos();

                                SetLine(CardLine.Off);
                                GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

                                GameMgr.Instance._AdminMgr.AdminCardCheck(this);
                                return;
                            }
                            else
                            {
                                m_AlchemistCheck = false;
                            }
                        }

                        m_ClickCheck = false;
                        m_MouseCheck = false;
                        GameMgr.Instance.SelectOfCard = null;
                        GameMgr.Instance.SelectOfShowCardID = 0;

                        m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
                        GameMgr.Instance._CurDeck.SetShowCardSiblingSort();

                        GameMgr.Instance.CardUse(this);

                        LineOff();

                        // Stops the card's move and rotate coroutines once it has been handed to
                        // CardUse, so they no longer drive its transform.
                        Timing.KillCoroutines(Cor_Move);
                        Timing.KillCoroutines(Cor_Rotate);
                    }
                    else
                    {
                        //tile
                        GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                        //value
                        CardStateBack(true, true);
                        GameMgr.Instance._CurDeck.ReturnSavePos();

                        //line
                        SetLine(CardLine.Off);
                        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
                    }
                }
            }
        }
        else if (m_State.Equals(CardState.View))
        {
            // A release on a View card hands it to DeckViewMgr rather than using it.
            GameMgr.Instance._DeckViewMgr.CardSet(this);
        }
    }

    /// <summary>
    /// Ends a drag without trying to use the card: highlights off, blueprint hidden, card back to
    /// its saved pose, outline off, and the hand re-checked for Green outlines. Like OnMouseUp, the
    /// Show branch requires a non-zero time scale.
    /// </summary>
    public void MouseCancel()
    {
        if (m_State.Equals(CardState.Tuto))
        {
            if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck)
            {
                GameMgr.Instance.BulletTimeSet(false);
                GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);

                if (m_Info.Type == CardType.Build && m_Info.Index != 18)
                {
                    GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, m_Info.Effect_ValueD);
                }

                GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                m_ClickCheck = false;
                m_MouseCheck = false;
                m_Building = null;

                m_Tf.localScale = new Vector2(0.5f, 0.5f);
                m_Tf.rotation = m_SaveAngle;
                m_Tf.localPosition = m_SavePos;
                GameMgr.Instance._CurDeck.ReturnSavePos();

                SetLine(CardLine.Off);
                GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
            }
        }
        else if (m_State.Equals(CardState.Show))
        {
            if (!Time.timeScale.Equals(0))
            {
                if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck)
                {
                    GameMgr.Instance._SfxMgr.StopSfx(42);

                    GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
                    GameMgr.Instance.BulletTimeSet(false);

                    if (m_Info.Type == CardType.Build)
                    {
                        if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                        {
                            if (m_Info.Index == 18)
                            {
                                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                                {
                                    if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                                    {
                                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                                    }
                                }
                            }
                            else
                            {
                                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                                {
                                    if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == m_Info.Index &&
                                        !GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Upgrade)
                                    {
                                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                                    }
                                }
                            }
                        }

                        if (m_Info.Index != 18)
                        {
                            GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, m_Info.Effect_ValueD);
                        }
                    }

                    if (m_Info.Index == 140)
                    {
                        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                        {
                            GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                        }
                        if (m_Building != null)
                        {
                            m_Building.m_BuildingGlow.GlowOff();
                        }
                    }
                    else if (m_Info.Index == 23 || m_Info.Index.Equals(131) || m_Info.Index == 117)
                    {
                        if (m_Building != null)
                        {
                            m_Building.m_BuildingGlow.GlowOff();
                        }
                    }
                    m_Building = null;
                    GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                    CardStateBack(true, true);
                    GameMgr.Instance._CurDeck.ReturnSavePos();

                    SetLine(CardLine.Off);
                    GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
                }
            }
        }
        else if (m_State.Equals(CardState.View))
        {
            GameMgr.Instance._DeckViewMgr.CardSet(this);
        }
    }
    /// <summary>
    /// Show-only cancel that, unlike MouseCancel, has no time-scale check, so it also works while
    /// the game is paused. Sound 42 is stopped for any state.
    /// </summary>
    public void MouseCancel2()
    {
        GameMgr.Instance._SfxMgr.StopSfx(42);

        if (m_State.Equals(CardState.Show))
        {
            if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_ClickCheck)
            {
                GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
                GameMgr.Instance.BulletTimeSet(false);

                if (m_Info.Type == CardType.Build)
                {
                    if (SaveData.LeaderIndex == LeaderKind.Builder || GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Architect))
                    {
                        if (m_Info.Index == 18)
                        {
                            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                            {
                                if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_level == 1)
                                {
                                    GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(true, ColorType.White);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                            {
                                if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == m_Info.Index &&
                                    !GameMgr.Instance._BuildingMgr.List_Building[i].m_CardInfo.Upgrade)
                                {
                                    GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                                }
                            }
                        }
                    }

                    if (m_Info.Index != 18)
                    {
                        GameMgr.Instance._GroundTileMgr.ActiveBuildableTile(false, m_Info.Effect_ValueD);
                    }
                }

                if (m_Info.Index == 140)
                {
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                    }
                    if (m_Building != null)
                    {
                        m_Building.m_BuildingGlow.GlowOff();
                    }
                }
                else if (m_Info.Index == 23 || m_Info.Index == 131 || m_Info.Index == 117)
                {
                    if (m_Building != null)
                    {
                        m_Building.m_BuildingGlow.GlowOff();
                    }
                }
                m_Building = null;
                GameMgr.Instance._GroundTileMgr.ShowOffBluePrint();

                CardStateBack(true, true);
                GameMgr.Instance._CurDeck.ReturnSavePos();

                SetLine(CardLine.Off);
                GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
            }
        }
    }

    /// <summary>
    /// Forces the card back to rest whatever it was doing, with no selection or state check.
    /// Same-index building glows and, for index 18, wall glows are turned off, and bullet time,
    /// cursor and sound are reset. Setting the outline Off before GreenLineCheck matters because
    /// GreenLineCheck leaves a Blue outline untouched.
    /// </summary>
    public void StateReset()
    {
        if (m_Unit != null)
        {
            m_Unit.OutlineReset();
        }

        for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
        {
            if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == m_Info.Index)
            {
                GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
            }
        }

        if(m_Info.Index == 18)
        {
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
            {
                GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
            }
        }
        m_ScrollLockCheck = false;

        GameMgr.Instance.BulletTimeSet(false);
        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);

        GameMgr.Instance._SfxMgr.StopSfx(42);

        if (m_Info.Type == CardType.Army)
        {
            m_Collider.size = new Vector2(377, 553);
        }

        m_ToolTipMgr.ToolTipActive(false);
        CardStateBack(true, true);
        GameMgr.Instance._CurDeck.ReturnSavePos();

        SetLine(CardLine.Off);
        GreenLineCheck();
    }
    /// <summary>
    /// UI-event counterpart of the View branch in OnMouseUp.
    /// </summary>
    public void PointerClick()
    {
        if (m_State.Equals(CardState.View))
        {
            GameMgr.Instance._DeckViewMgr.CardSet(this);
        }
    }

    /// <summary>
    /// Returns the card to the hand. It clears the GameMgr selection, reparents and re-sorts the
    /// hand, clears targets and reapplies the saved pose. _scale also resets the scale to 0.5.
    /// none_use turns off the target highlights for the card's type, matching what MouseDown and
    /// CardPosCheck turned on.
    /// </summary>
    public void CardStateBack(bool none_use, bool _scale)
    {
        if(m_Info.Type == CardType.Army)
        {
            m_Collider.size = new Vector2(377, 553);
        }

        GameMgr.Instance.SelectOfCard = null;
        GameMgr.Instance.SelectOfShowCardID = 0;

        m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
        GameMgr.Instance._CurDeck.SetShowCardSiblingSort();

        m_ToolTipMgr.ToolTipActive(false);

        m_ClickCheck = false;
        m_MouseCheck = false;
        m_Building = null;
        m_Wall = null;

        // For index 86 the held unit's outline is removed first; the butterfly's outline is
        // removed only when no unit is held.
        if (m_Unit != null)
        {
            if (m_Info.Index == 86)
            {
                m_Unit.OutLineSet(false);
            }
        }
        else if(m_Butterfly != null)
        {
            if(m_Info.Index == 86)
            {
                m_Butterfly.OutLineSet(false);
            }
        }
        
        m_Unit = null;

        if (_scale)
        {
            m_Tf.localScale = new Vector2(0.5f, 0.5f);
        }
        m_Tf.rotation = m_SaveAngle;
        m_Tf.localPosition = m_SavePos;
        
        if (none_use)
        {
            if (m_Info.Type.Equals(CardType.Army))
            {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                {
                    GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(false);
                    GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(false);

                    GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                }
            }
            else if (m_Info.Type.Equals(CardType.Build))
            {
                if (m_Info.Index.Equals(18))
                {
                    for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; ++i)
                    {
                        GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
                    }
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                    }
                }
            }
            else if (m_Info.Type.Equals(CardType.Admin))
            {
                if (m_Info.Index.Equals(40) || m_Info.Index.Equals(41) 
                    || m_Info.Index.Equals(42) || m_Info.Index.Equals(109)
                    || m_Info.Index.Equals(112) || m_Info.Index.Equals(115)
                    || m_Info.Index.Equals(141))
                {
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(false);
                        GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(false);

                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                    }
                }
                else if (m_Info.Index.Equals(140))
                {
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                    }
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                    }
                }
                else if (m_Info.Index.Equals(23) || m_Info.Index.Equals(131) || m_Info.Index.Equals(117))
                {
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; ++i)
                    {
                        GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildingGlow.SubGlowSet(false);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs only while dragging. It keeps the Blue outline, follows the mouse and updates
        // highlights and scale. Index 86 picks its target by DistanceX under 0.5, and the tutorial
        // drives wall and tile triggers directly.
        if (m_ClickCheck)
        {
            BlueLineCheck();

            PosCopy();
            CardPosCheck();

            if (m_Info.Index == 86)
            {
                if (m_Unit != null)
                {
                    if (Func.Instance.DistanceX(m_Unit.m_Tf.position.x, m_Tf.position.x) > 0.5f)
                    {
                        m_Unit.OutLineSet(false);
                        m_Unit = null;
                    }
                }
                else if (m_Butterfly != null)
                {
                    if (Func.Instance.DistanceX(m_Butterfly.m_Tf.position.x, m_Tf.position.x) > 0.5f)
                    {
                        m_Butterfly.OutLineSet(false);
                        m_Butterfly = null;
                    }
                }

                // The unit search runs only while no unit is held and the card's local y is above
                // Defines.UseHeight. It considers units on the same side of x = 0 as the card and
                // takes the first within 0.5, whose outline it turns on.
                for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count
                    && m_Unit == null && m_Tf.localPosition.y > Defines.UseHeight; ++i)
                {
                    if (m_Tf.position.x > 0)
                    {
                        if (GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x > 0)
                        {
                            if (Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x, m_Tf.position.x) < 0.5f)
                            {
                                m_Unit = GameMgr.Instance._PoolMgr.List_OurUnit[i];
                                m_Unit.OutLineSet(true);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x < 0)
                        {
                            if (Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x, m_Tf.position.x) < 0.5f)
                            {
                                m_Unit = GameMgr.Instance._PoolMgr.List_OurUnit[i];
                                m_Unit.OutLineSet(true);
                                break;
                            }
                        }
                    }
                }

                if (m_Unit == null && m_Butterfly == null)
                {
                    for (int i = 0; i < GameMgr.Instance._PoolMgr.List_Butterfly.Count; ++i)
                    {
                        if (Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_Butterfly[i].m_Tf.position.x, m_Tf.position.x) < 0.5f)
                        {
                            m_Butterfly = GameMgr.Instance._PoolMgr.List_Butterfly[i];
                            m_Butterfly.OutLineSet(true);
                            break;
                        }
                    }
                }
            }

            if (m_State.Equals(CardState.Tuto))
            {
                if (m_Info.Type.Equals(CardType.Army))
                {
                    // The tutorial only tests wall entry 1. A DistanceX strictly between 0 and 0.7
                    // triggers it, and any other value, including exactly 0, calls TriggerExit.
                    float distance = Func.Instance.DistanceX((Vector2)m_Tf.position, (Vector2)GameMgr.Instance._BuildingMgr.List_Wall[1].m_Tf.position);

                    if (distance > 0 && distance < 0.7f)
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[1].TriggerCheck(this);
                    }
                    else
                    {
                        GameMgr.Instance._BuildingMgr.List_Wall[1].TriggerExit(this);
                    }
                }
                else if (m_Info.Type.Equals(CardType.Build))
                {
                    float distance = 0;
                    // Tiles whose m_BuildEnable is false are triggered within (0, 0.4). Tiles
                    // already in List_gTile get TriggerExit once they are farther than 0.4.
                    for (int i = 0; i < GameMgr.Instance._GroundTileMgr.List_RTile.Count; ++i)
                    {
                        if (!GameMgr.Instance._GroundTileMgr.List_RTile[i].m_BuildEnable)
                        {
                            distance = Func.Instance.DistanceX((Vector2)m_Tf.position, (Vector2)GameMgr.Instance._GroundTileMgr.List_RTile[i].m_Tf.position);
                            if (distance > 0 && distance < 0.4f)
                            {
                                GameMgr.Instance._GroundTileMgr.List_RTile[i].TriggerCheck(gameObject);
                            }
                        }
                    }
                    for (int i = 0; i < GameMgr.Instance._GroundTileMgr.List_LTile.Count; ++i)
                    {
                        if (!GameMgr.Instance._GroundTileMgr.List_LTile[i].m_BuildEnable)
                        {
                            distance = Func.Instance.DistanceX((Vector2)m_Tf.position, (Vector2)GameMgr.Instance._GroundTileMgr.List_LTile[i].m_Tf.position);
                            if (distance > 0 && distance < 0.4f)
                            {
                                GameMgr.Instance._GroundTileMgr.List_LTile[i].TriggerCheck(gameObject);
                            }
                        }
                    }
                    for (int i = 0; i < List_gTile.Count; ++i)
                    {
                        distance = Func.Instance.DistanceX((Vector2)m_Tf.position, (Vector2)List_gTile[i].m_Tf.position);
                        if (distance > 0.4f)
                        {
                            List_gTile[i].TriggerExit(gameObject);
                        }
                    }
                }
            }
        } 
    }

    private void OnMouseExit()
    {
        MouseExit();
    }
    /// <summary>
    /// In Show, a card that is selected, hovered and not dragged goes back to its saved pose at
    /// scale 0.5 under the hand layer, releasing the global selection. In View, a card at 0.7 or
    /// more shrinks to 0.5 unless it is DeckViewMgr's selected card, so the selected card stays
    /// enlarged.
    /// </summary>
    public void MouseExit()
    {
        if (m_State.Equals(CardState.Show))
        {
            if (!Time.timeScale.Equals(0))
            {
                if (GameMgr.Instance.SelectOfShowCardID.Equals(m_ID) && m_MouseCheck && m_ClickCheck.Equals(false))
                {
                    m_ToolTipMgr.ToolTipActive(false);

                    GameMgr.Instance._CurDeck.ReturnSavePos();

                    m_ClickCheck = false;
                    m_MouseCheck = false;
                    m_Unit = null;

                    m_Tf.localScale = new Vector2(0.5f, 0.5f);
                    m_Tf.rotation = m_SaveAngle;
                    m_Tf.localPosition = m_SavePos;

                    GameMgr.Instance.SelectOfCard = null;
                    GameMgr.Instance.SelectOfShowCardID = 0;

                    m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
                    GameMgr.Instance._CurDeck.SetShowCardSiblingSort();
                }
            }
        }
        else
        {
            if (m_State.Equals(CardState.View))
            {
                if (m_Tf.localScale.x >= 0.7f)
                {
                    if(GameMgr.Instance._DeckViewMgr.m_SelectCard != null)
                    {
                        if(!GameMgr.Instance._DeckViewMgr.m_SelectCard.Equals(this))
                        {
                            m_Tf.localScale = new Vector3(0.5f, 0.5f, m_Tf.localScale.z);
                        }
                    }
                    else
                    {
                        m_Tf.localScale = new Vector3(0.5f, 0.5f, m_Tf.localScale.z);
                    }
                }
            }
        }
    }
    /// <summary>
    /// UI-event counterpart of the View branch of MouseExit, with the same rule that the
    /// DeckViewMgr selection stays enlarged.
    /// </summary>
    public void PointerExit()
    {
        if (m_State.Equals(CardState.View))
        {
            if (m_Tf.localScale.x >= 0.7f)
            {
                if (GameMgr.Instance._DeckViewMgr.m_SelectCard == null || !GameMgr.Instance._DeckViewMgr.m_SelectCard.Equals(this))
                {
                    m_Tf.localScale = new Vector3(0.5f, 0.5f, m_Tf.localScale.z);
                }
            }
        }
    }

    /// <summary>
    /// Show, Tuto and View enable the collider and Used disables it; any other state, such as Dic,
    /// leaves it as it was.
    /// </summary>
    public void SetState(CardState value)
    {
        m_State = value;

        if (m_Collider == null)
        {
            m_Collider = gameObject.GetComponent<BoxCollider2D>();
        }

        if (value == CardState.Show || value == CardState.Tuto || value == CardState.View)
        {
            m_Collider.enabled = true;
        }
        else if (value.Equals(CardState.Used))
        {
            m_Collider.enabled = false;
        }
    }

    /// <summary>
    /// Explains why a drag was refused with one alarm. Army and Product cards check population
    /// first, so a card short on both population and gold only reports population. Build and Admin
    /// check gold against m_CurCost, and Disturb cards raise nothing.
    /// </summary>
    private void NoLineCheck()
    {
        if (m_Info.Type.Equals(CardType.Army))
        {
            if (!GameMgr.Instance._PopUI.PopNumCheck(m_Info.PopCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Pop);
            }
            else if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_CurCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Gold);
            }
        }
        else if (m_Info.Type.Equals(CardType.Build))
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_CurCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Gold);
            }
        }
        else if (m_Info.Type.Equals(CardType.Product))
        {
            if (!GameMgr.Instance._PopUI.PopNumCheck(m_Info.PopCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Pop);
            }
            else if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_CurCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Gold);
            }
        }
        else if (m_Info.Type.Equals(CardType.Admin))
        {
            if (!GameMgr.Instance._GoldUI.GoldEnableCheck(m_CurCost))
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Gold);
            }
        }
    }

    /// <summary>
    /// Decides whether a released card is used. Each type has its own height rule and target rule,
    /// and &amp;&amp; short-circuits, so FieldCheck and its alarms run only after the height test
    /// passes. Army needs y strictly above Defines.UseHeight, while Admin uses at-or-above. Product
    /// and Disturb need y ≥ -100 and no target.
    /// </summary>
    private bool CardUseCheck()
    {
        if (m_Info.Type.Equals(CardType.Army))
        {
            // Wall arrows and glows are cleared before the test, so they turn off whether the drop
            // succeeds or not.
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
            {
                GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(false);
                GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(false);

                GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
            }

            if (m_Tf.localPosition.y > Defines.UseHeight && FieldCheck() && GameMgr.Instance.CardUseEnableCheck(this))
            {
                return true;
            }
        }
        else if (m_Info.Type.Equals(CardType.Build))
        {
            // For index 18, with no existing wall held, the ready-wall and repair highlights are
            // cleared. With one held, a passing check clears the ready-wall highlights and
            // succeeds. Either way a failed attempt falls through to the general Build test below.
            if (m_Info.Index.Equals(18))
            {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                {
                    GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                }

                if (m_Wall == null)
                {
                    for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; ++i)
                    {
                        GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
                    }
                    for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                    {
                        if (GameMgr.Instance._BuildingMgr.List_Wall[i].m_Repair)
                        {
                            GameMgr.Instance._BuildingMgr.List_Wall[i].Highlight(false);
                        }
                    }
                }
                else
                {
                    if (m_Tf.localPosition.y > Defines.UseHeight && FieldCheck() && GameMgr.Instance.CardUseEnableCheck(this))
                    {
                        for (int i = 0; i < GameMgr.Instance._WallMgr.List_WallReady.Count; ++i)
                        {
                            GameMgr.Instance._WallMgr.List_WallReady[i].WallHighlight(false);
                        }
                        return true;
                    }
                }
            }

            if (m_Tf.localPosition.y > Defines.UseHeight && FieldCheck() && GameMgr.Instance.CardUseEnableCheck(this))
            {
                return true;
            }        
        }
        else if (m_Info.Type.Equals(CardType.Product))
        {
            if (m_Tf.localPosition.y >= -100 && GameMgr.Instance.CardUseEnableCheck(this))
            {
                return true;
            }
        }
        else if (m_Info.Type.Equals(CardType.Admin))
        {
            if (m_Info.Index.Equals(40) || m_Info.Index.Equals(41)
                    || m_Info.Index.Equals(42) || m_Info.Index.Equals(109)
                    || m_Info.Index.Equals(112) || m_Info.Index.Equals(115)
                    || m_Info.Index.Equals(141))
            {
                for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Wall.Count; ++i)
                {
                    GameMgr.Instance._BuildingMgr.List_Wall[i].m_WallUI.CardCheck(false);
                    GameMgr.Instance._BuildingMgr.List_Wall[i].Obj_Arrow.SetActive(false);
                    GameMgr.Instance._BuildingMgr.List_Wall[i].GlowSet(false, ColorType.White);
                }

                if (m_Tf.localPosition.y >= Defines.UseHeight && FieldCheck() && GameMgr.Instance.CardUseEnableCheck(this))
                {
                    return true;
                }
            }
            else if (m_Info.Index.Equals(23) || m_Info.Index.Equals(117) 
                || m_Info.Index.Equals(131) || m_Info.Index.Equals(140))
            {
                if ( FieldCheck() && GameMgr.Instance.CardUseEnableCheck(this))
                {
                    return true;
                }
            }
            else if (m_Info.Index.Equals(69) || m_Info.Index.Equals(86) || m_Info.Index.Equals(93) || m_Info.Index.Equals(110))
            {
                // These indices succeed on a held unit or butterfly alone, with no height or
                // CardUseEnableCheck test; otherwise they raise the Unit_Card alarm.
                if (m_Unit != null || m_Butterfly != null)
                {
                    return true;
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Unit_Card);
                }
                
            }
            else if (m_Info.Index.Equals(43) || m_Info.Index.Equals(91) || m_Info.Index.Equals(114) 
                || m_Info.Index.Equals(116) || m_Info.Index.Equals(121))
            {
                // The Card_Ground alarm only covers a failed height or ground test; a failed
                // CardUseEnableCheck returns false silently.
                if (m_Tf.localPosition.y >= Defines.UseHeight && FieldCheck())
                {
                    if (GameMgr.Instance.CardUseEnableCheck(this))
                    {
                        return true;
                    }
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Card_Ground);
                }
            }
            else if (m_Tf.localPosition.y >= Defines.UseHeight && GameMgr.Instance.CardUseEnableCheck(this))
            {
                return true;
            }
        }
        else if(m_Info.Type == CardType.Disturb)
        {
            if(m_Tf.localPosition.y >= -100 && GameMgr.Instance.CardUseEnableCheck(this))
            {
                return true;
            }
        }

        // A failed index-18 drop forgets its ready-wall slot, so the next drag starts without one.
        if (m_Info.Index.Equals(18))
        {
            m_WallReady = null;
        }

        return false; //여기오면 return false
    }
    /// <summary>
    /// Checks the target under the card for its type and raises an alarm on some failures. Product,
    /// Disturb and unlisted Admin indices return false, but CardUseCheck never asks for them. For
    /// Build cards a matching building under the card is the last fallback, so its index alone can
    /// accept a drop that failed every other test.
    /// </summary>
    private bool FieldCheck()
    {
        bool check = false;

        if (m_Info.Type.Equals(CardType.Build))
        {
            if (m_Info.Index.Equals(18) && m_WallReady != null)
            {
                // The side comes from the ready wall's world x; exactly 0 counts as left.
                bool wallRight = m_WallReady.Tf.position.x > 0 ? true : false;

                // Refuses when any active, living enemy or zombie stands between the centre and
                // the ready wall on that wall's side. With the wall at x 6, an enemy at 3 blocks
                // (6 > 3 and 3 > 0). Enemies at 8 or at -3 do not.
                for(int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; ++i)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[i].obj.activeSelf 
                        && !GameMgr.Instance._WaveMgr.List_Enemy[i].m_State.Equals(UnitState.Death))
                    {
                        if (wallRight)
                        {
                            if (m_WallReady.Tf.position.x > GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                            {
                                if (0 < GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.WallReady_Enemy);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (m_WallReady.Tf.position.x < GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                            {
                                if (0 > GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.WallReady_Enemy);
                                    return false;
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; ++i)
                {
                    if (GameMgr.Instance._WaveMgr.List_Zombie[i].obj.activeSelf
                        && !GameMgr.Instance._WaveMgr.List_Zombie[i].m_State.Equals(UnitState.Death))
                    {
                        if (wallRight)
                        {
                            if (m_WallReady.Tf.position.x > GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                            {
                                if (0 < GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.WallReady_Enemy);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (m_WallReady.Tf.position.x < GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                            {
                                if (0 > GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.WallReady_Enemy);
                                    return false;
                                }
                            }
                        }
                    }
                }

                check = true;
            }
            else if (m_Info.Index.Equals(18) && m_Wall != null)
            {
                check = true;
            }
            else if (!List_gTile.Count.Equals(0))
            {
                check = true;
            }
            else if(m_Info.Index == 140)
            {
                if (!List_Wall.Count.Equals(0))
                {
                    check = true;
                }
            }
            else
            {
                // The Build_Ground alarm is skipped when a building is under the card, since the
                // same-index fallback below may still accept it.
                if (!m_Info.Index.Equals(18))
                {
                    if (m_Building == null)
                    {
                        GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Build_Ground);
                    }
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.WallReady);
                }

                check = false;
            }

            if (!check)
            {
                if (m_Building != null)
                {
                    if (m_Building.m_CardInfo.Index == m_Info.Index)
                    {
                        check = true;
                    }
                }
            }
        }
        else if (m_Info.Type.Equals(CardType.Army))
        {
            if (!List_Wall.Count.Equals(0))
            {
                check = true;
            }
            else
            {
                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Unit_Wall);
                check = false;
            }
        }
        else if (m_Info.Type.Equals(CardType.Admin))
        {
            if (m_Info.Index.Equals(40) || m_Info.Index.Equals(41) 
                || m_Info.Index.Equals(42) || m_Info.Index.Equals(109)
                || m_Info.Index.Equals(112) || m_Info.Index.Equals(115)
                || m_Info.Index.Equals(141))
            {
                // The wall must be present and the first entry not under repair; only an empty
                // list raises Unit_Wall.
                if (!List_Wall.Count.Equals(0))
                {
                    if (!List_Wall[0].m_Repair)
                    {
                        check = true;
                    }
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Unit_Wall);
                }
            }
            else if (m_Info.Index.Equals(43) || m_Info.Index.Equals(91) || m_Info.Index.Equals(114) 
                || m_Info.Index.Equals(116) || m_Info.Index.Equals(121))
            {
                if (!List_gTile.Count.Equals(0))
                {
                    check = true;
                }
            }
            else if (m_Info.Index.Equals(23) || m_Info.Index.Equals(117) || m_Info.Index.Equals(131))
            {
                // Needs both a building and a non-zero Effect_ValueC, which SpecialValueCheck may
                // have scaled down with Worker.
                if (m_Building != null && m_Info.Effect_ValueC != 0)
                {
                    check = true;
                }
            }
            else if(m_Info.Index.Equals(140))
            {
                if (m_Building != null)
                {
                    check = true;
                }
                else if (!List_Wall.Count.Equals(0))
                {
                    check = true;
                }
            }
        }

        return check;
    }

    /// <summary>
    /// Clears every flag but leaves m_FieldCurIndex where it was.
    /// </summary>
    public void FieldInit()
    {
        for (int i = 0; i < m_FieldEnable.Length; ++i)
        {
            m_FieldEnable[i] = false;
        }
    }
    /// <summary>
    /// Marks the next slot while fewer than m_FieldIndex have been marked. With the default limit
    /// of 1, the first call sets slot 0 and later calls do nothing.
    /// </summary>
    public void SetFieldEnable(GroundTile gTile)
    {
        if (m_FieldCurIndex < m_FieldIndex)
        {
            m_FieldEnable[m_FieldCurIndex++] = true;
        }
    }

    /// <summary>
    /// Turns the type effect off before the burn plays; m_TypeEffect is used without a null check
    /// here.
    /// </summary>
    public void CardBurn_RT(float time, bool mat)
    {
        m_CardUI.m_TypeEffect.EffectOff();

        m_CardUI.CardBurning_RT(time, mat);
    }
    public void CardFadeOut(float time)
    {
        m_CardUI.CardFadeOut(time);
    }

    public void CardFadeOutR(float time)
    {
        m_CardUI.CardFadeOutR(time);
    }

    public void CardFadeIn(float time)
    {
        m_CardUI.CardFadeIn(time);
    }

    /// <summary>
    /// Greyscale material used by CardLockSet when locking.
    /// </summary>
    public void CardGraySet()
    {
        m_CardUI.CardGrayScale();
    }
    /// <summary>
    /// Default material used by CardLockSet when unlocking.
    /// </summary>
    public void CardMatDefault()
    {
        m_CardUI.CardDefaultSet();
    }

    //Reward
    public void Reward_PointerEnter()
    {
        // Reward cards grow to full scale, bring their parent to the front and play the Green
        // outline. The tooltip shows only when it has entries.
        if (RewardCheck)
        {
            if (m_ToolTipMgr != null && m_ToolTipMgr.List_ToolTip.Count != 0)
            {
                m_ToolTipMgr.ToolTipActive(true);
            }
            m_Tf.localScale = new Vector3(1f, 1f, 1f);
            m_Tf.parent.SetAsLastSibling();

            m_Outline.speed = 1;
            m_Outline.gameObject.SetActive(true);
            m_Outline.Play("Green");
        }
    }
    public void Reward_PointerExit()
    {
        if (RewardCheck)
        {
            // Sets m_Tf itself, because a reward card may never have gone through InitCard.
            if (m_Tf == null)
            {
                m_Tf = transform;
            }

            if (m_ToolTipMgr != null && m_ToolTipMgr.List_ToolTip.Count != 0)
            {
                m_ToolTipMgr.ToolTipActive(false);
            }

            m_Tf.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            m_Outline.speed = 1;
            m_Outline.gameObject.SetActive(false);
        }
    }

    //Dic
    public void Dic_PointerEnter()
    {
        // Catalogue cards show the outline on hover only in the Dic state and while unlocked.
        if (m_State.Equals(CardState.Dic) && !m_CardLock)
        {
            m_Outline.gameObject.SetActive(true);
            m_Outline.Play("Green");
        }
    }
    /// <summary>
    /// Passes the card to the title catalogue only in the Dic state and while unlocked.
    /// </summary>
    public void Dic_PointerClick()
    {
        if (m_State.Equals(CardState.Dic) && !m_CardLock)
        {
            Mgr.Instance._titledic.CardSelect(this);
        }
    }
    /// <summary>
    /// Same gate as the other Dic handlers; hides the outline that Dic_PointerEnter showed.
    /// </summary>
    public void Dic_PointerExit()
    {
        if (m_State.Equals(CardState.Dic) && !m_CardLock)
        {
            m_Outline.gameObject.SetActive(false);
        }
    }
}
