/*
 * Builds the card gallery. MakeCardDB_List reads the card table into base and upgraded CardInfo
 * lists for the current language, decides which card ids count as unlocked or locked, and splits
 * both sets by card type. CategorySet joins one category's unlocked and locked ids into
 * List_CurCard, and PageBtn shows nine of them at a time in m_Card. CardSelect and ReinforceBtn
 * show one card in m_SelectCard as base or upgraded info, and card ids serve directly as positions
 * in List_CardDB and List_CardUpDB.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TitleDic : MonoBehaviour
{
    [SerializeField]
    public Card_DB8 m_Card_DB;
    [SerializeField]
    public ToolTip_DB1 m_ToolTipDB;

    /// <summary>
    /// Base info per table row; List_CardUpDB holds the upgraded info for the same rows, so both
    /// are read with the same card id.
    /// </summary>
    [HideInInspector]
    public List<CardInfo> List_CardDB = new List<CardInfo>();
    [HideInInspector]
    public List<CardInfo> List_CardUpDB = new List<CardInfo>();

    /// <summary>
    /// Unlocked card ids; the four lists below split them by card type, and the L-prefixed lists
    /// after List_CardLock do the same for locked ids.
    /// </summary>
    [HideInInspector]
    public List<int> List_CardUnlock = new List<int>();
    [HideInInspector]
    public List<int> List_Product = new List<int>();
    [HideInInspector]
    public List<int> List_Admin = new List<int>();
    [HideInInspector]
    public List<int> List_Army = new List<int>();
    [HideInInspector]
    public List<int> List_Build = new List<int>();

    [HideInInspector]
    public List<int> List_CardLock = new List<int>();
    [HideInInspector]
    public List<int> List_LProduct = new List<int>();
    [HideInInspector]
    public List<int> List_LAdmin = new List<int>();
    [HideInInspector]
    public List<int> List_LArmy = new List<int>();
    [HideInInspector]
    public List<int> List_LBuild = new List<int>();

    /// <summary>
    /// Ids of the open category, unlocked first and locked after; PageBtn reads nine per page from
    /// it.
    /// </summary>
    private List<int> List_CurCard = new List<int>();
    [SerializeField]
    private GameObject Obj_Dic;
    [SerializeField]
    private GameObject Obj_DicCard;
    [SerializeField]
    public Card m_SelectCard;
    [SerializeField]
    public PageBtn[] m_CategoryBtn;
    [SerializeField]
    public PageBtn[] m_PageBtn;
    [SerializeField]
    public Card[] m_Card;
    [SerializeField]
    private GameObject Obj_Reinforce;
    [SerializeField]
    private Image Img_ReinforceCheck;
    [SerializeField]
    private CardToolTip[] m_CardToolTip;

    /// <summary>
    /// -1 means no category is open, so the next CategorySet call always rebuilds.
    /// </summary>
    private int m_CategoryIndex = -1;
    private int m_PageNum;

    /// <summary>
    /// Yellow marks the selected category and page button, white the rest.
    /// </summary>
    private Color32 col_Yellow = new Color32(255, 200, 50, 255);
    private Color col_White = new Color(1f, 1f, 1f, 1f);
    private void Awake()
    {
        Mgr.Instance._titledic = this;
        Init();
    }
    public void Init()
    {
        MakeCardDB_List();
        for (int i = 0; i < m_Card.Length; i++)
            m_Card[i].SetState(CardState.Dic);
    }
    public void DicOpen()
    {
        // Resetting to -1 forces CategorySet(0) below to rebuild even if category 0 was open
        // before, since CategorySet ignores the current index.
        m_CategoryIndex = -1;
        m_SelectCard.gameObject.SetActive(false);
        Obj_Dic.gameObject.SetActive(true);
        CategorySet(0);
        Obj_DicCard.gameObject.SetActive(true);
        Mgr.Instance._mondic.Obj_MonsterDic.SetActive(false);
        Mgr.Instance._Adviserdic.Obj_AdviserDic.SetActive(false);
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGalleryON);
    }
    public void DicOff()
    {
        Obj_DicCard.gameObject.SetActive(false);
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGallery);
    }
    public void CategorySet(int index)
    {
        // Choosing the open category again does nothing, so the current page and sounds stay as
        // they are.
        if (m_CategoryIndex != index)
        {
            Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGallery);
            List_CurCard.Clear();
            m_CategoryIndex = index;
            for (int i = 0; i < m_PageBtn.Length; i++)
            {
                m_PageBtn[i].gameObject.SetActive(false);
            }
            m_CategoryBtn[index].Txt_Num.color = col_Yellow;
            for (int i = 0; i < m_CategoryBtn.Length; i++)
            {
                if (i != index) { m_CategoryBtn[i].Txt_Num.color = col_White; }
            }
            // Category 0 shows all cards; 1 to 4 show Product, Army, Build and Admin, each with
            // unlocked ids first.
            if (m_CategoryIndex == 0)
            {
                List_CurCard.AddRange(List_CardUnlock);
                List_CurCard.AddRange(List_CardLock);
            }
            else if (m_CategoryIndex == 1)
            {
                List_CurCard.AddRange(List_Product);
                List_CurCard.AddRange(List_LProduct);
            }
            else if (m_CategoryIndex == 2)
            {
                List_CurCard.AddRange(List_Army);
                List_CurCard.AddRange(List_LArmy);
            }
            else if (m_CategoryIndex == 3)
            {
                List_CurCard.AddRange(List_Build);
                List_CurCard.AddRange(List_LBuild);
            }
            else if (m_CategoryIndex == 4)
            {
                List_CurCard.AddRange(List_Admin);
                List_CurCard.AddRange(List_LAdmin);
            }
            else
            {
                List_CurCard = List_CardUnlock;
            }
            // Pages round up to hold nine ids each: 20 ids give 20/9+1 = 3 pages, 18 ids give
            // 18/9+1 = 3 and then drop to 2. An empty category gives 0 pages and shows no page
            // button.
            m_PageNum = (List_CurCard.Count / 9) + 1;
            if (List_CurCard.Count % 9 == 0) { m_PageNum--; }
            for (int i = 0; i < m_PageNum; ++i)
            {
                // Pages beyond the m_PageBtn array get no button.
                if (m_PageBtn.Length <= i)
                { break; }
                m_PageBtn[i].gameObject.SetActive(true);
            }
            // Every category change starts on page 1.
            PageBtn(1);
        }
    }
    /// <summary>
    /// pageNum is one-based.
    /// </summary>
    public void PageBtn(int pageNum)
    {
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGallery);
        m_PageBtn[pageNum - 1].Txt_Num.color = col_Yellow;
        for (int i = 0; i < m_PageBtn.Length; i++)
        {
            if (i != pageNum - 1) { m_PageBtn[i].Txt_Num.color = col_White; }
        }
        int index = 0;
        // Pages before the last are full and the last holds Count % 9 cards. With 20 ids, page 1
        // has 3 > 1 and shows 9, page 3 has 3 > 3 false and shows 20 % 9 = 2. With 18 ids page 2
        // still shows 9, because 18/9+1 = 3 is above 2.
        if (((List_CurCard.Count / 9) + 1) > pageNum)
        {
            index = 9;
        }
        else
        {
            index = List_CurCard.Count % 9;
        }
        for (int i = 0; i < 9; i++)
        {
            if (i < index)
            {
                // Slot i on page p shows List_CurCard[i + (p - 1) * 9]; slot 2 of page 3 reads
                // position 20.
                m_Card[i].SetInfo_ForStatis(List_CardDB[List_CurCard[i + ((pageNum - 1) * 9)]], false);
                // The lock look depends on whether the card's m_Info.Index is in List_CardLock.
                m_Card[i].CardLockSet(List_CardLock.Contains(m_Card[i].m_Info.Index));
                m_Card[i].gameObject.SetActive(true);
            }
            else
            {
                // Slots past this page's count are hidden.
                m_Card[i].gameObject.SetActive(false);
            }
        }
    }
    public void CardSelect(Card _card)
    {
        if (!m_SelectCard.gameObject.activeSelf) { m_SelectCard.gameObject.SetActive(true); }
        if (!Obj_Reinforce.activeSelf) { Obj_Reinforce.SetActive(true); }
        // The enabled state of Img_ReinforceCheck is the toggle's state: enabled shows the
        // upgraded entry from List_CardUpDB, disabled the base entry, both at the clicked card's
        // m_Info.Index.
        if (!Img_ReinforceCheck.enabled)
        { m_SelectCard.SetInfo_ForStatis(List_CardDB[_card.m_Info.Index], false); }
        else
        { m_SelectCard.SetInfo_ForStatis(List_CardUpDB[_card.m_Info.Index], true); }
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGalleryDetial);
    }
    public void ReinforceBtn()
    {
        // Flips the toggle and redraws the selected card from the other list at the same position.
        Img_ReinforceCheck.enabled = !Img_ReinforceCheck.enabled;
        if (!Img_ReinforceCheck.enabled)
        { m_SelectCard.SetInfo_ForStatis(List_CardDB[m_SelectCard.m_Info.Index], false); }
        else
        { m_SelectCard.SetInfo_ForStatis(List_CardUpDB[m_SelectCard.m_Info.Index], true); }
    }
    private void Update()
    {
        // Escape closes only while the dictionary is open.
        if (Input.GetKeyDown(KeyCode.Escape) && Obj_Dic.activeSelf)
        {
            CloseBtn();
        }
    }
    public void CloseBtn()
    {
        for (int i = 0; i < m_Card.Length; i++)
        {
            // Outlines on every slot are hidden so none stays highlighted when the dictionary
            // reopens.
            m_Card[i].m_Outline.gameObject.SetActive(false);
        }
        Obj_Dic.SetActive(false);
        Obj_Reinforce.SetActive(false);
        // The monster and adviser dictionaries close along with it.
        Mgr.Instance._mondic.Obj_MonsterDic.SetActive(false);
        Mgr.Instance._Adviserdic.Obj_AdviserDic.SetActive(false);
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGalleryOFF);
    }
    /// <summary>
    /// Fills slot CardNum with the base info of row InfoNum, leaving its lock look and visibility
    /// unchanged.
    /// </summary>
    public void CardInfoSet(int CardNum, int InfoNum)
    {
        m_Card[CardNum].SetInfo_ForStatis(List_CardDB[InfoNum], false);
    }

    public void MakeCardDB_List()
    {
        List_CardDB.Clear();
        List_CardUpDB.Clear();
        // The table holds two sheets per language, base then upgraded: LanguageIndex 1 reads
        // sheets 2 and 3.
        int index = SaveData.Instance.m_SaveData.LanguageIndex * 2;
        // Both loops stop after 164 rows and take their length from the base sheet, so List_CardDB
        // and List_CardUpDB end up with the same count.
        for (int i = 0; i < m_Card_DB.sheets[index].list.Count; i++)
        {
            if (i >= 164)
                break;
            List_CardDB.Add(InfoSetting(index, i));
        }
        for (int i = 0; i < m_Card_DB.sheets[index].list.Count; i++)
        {
            if (i >= 164)
                break;
            List_CardUpDB.Add(InfoSetting(index + 1, i));
        }

        // Ids 1 to 79 except 21 start as unlocked, followed by the ids added one by one below.
        for (int i = 0; i <= 79; ++i)
        {
            if (i != 0 && i != 21)
                List_CardUnlock.Add(i);
        }
        List_CardUnlock.Add(81);
        List_CardUnlock.Add(82);
        List_CardUnlock.Add(83);
        List_CardUnlock.Add(84);
        List_CardUnlock.Add(85);
        List_CardUnlock.Add(86);
        List_CardUnlock.Add(87);
        List_CardUnlock.Add(88);
        List_CardUnlock.Add(91);
        List_CardUnlock.Add(93);
        List_CardUnlock.Add(95);
        List_CardUnlock.Add(97);
        List_CardUnlock.Add(100);
        List_CardUnlock.Add(101);
        List_CardUnlock.Add(104);
        List_CardUnlock.Add(105);
        List_CardUnlock.Add(107);
        List_CardUnlock.Add(108);
        List_CardUnlock.Add(109);
        List_CardUnlock.Add(110);
        List_CardUnlock.Add(112);
        List_CardUnlock.Add(113);
        List_CardUnlock.Add(114);
        List_CardUnlock.Add(115);
        List_CardUnlock.Add(116);
        List_CardUnlock.Add(117);
        List_CardUnlock.Add(118);
        List_CardUnlock.Add(119);
        List_CardUnlock.Add(121);
        List_CardUnlock.Add(122);
        List_CardUnlock.Add(126);
        List_CardUnlock.Add(129);
        List_CardUnlock.Add(130);
        List_CardUnlock.Add(131);
        List_CardUnlock.Add(132);
        List_CardUnlock.Add(135);
        List_CardUnlock.Add(136);
        List_CardUnlock.Add(137);
        List_CardUnlock.Add(138);
        List_CardUnlock.Add(139);
        List_CardUnlock.Add(140);
        List_CardUnlock.Add(141);
        List_CardUnlock.Add(142);
        List_CardUnlock.Add(143);
        List_CardUnlock.Add(144);
        List_CardUnlock.Add(145);
        List_CardUnlock.Add(146);
        List_CardUnlock.Add(147);
        List_CardUnlock.Add(148);
        List_CardUnlock.Add(149);
        List_CardUnlock.Add(150);
        List_CardUnlock.Add(155);
        List_CardUnlock.Add(158);
        List_CardUnlock.Add(161);
        List_CardUnlock.Add(162);
        List_CardUnlock.Add(163);

        // Only demo builds move cards from the unlocked to the locked list. Each move checks
        // Contains first, so an id moves once even when several entries name it.
        if (SaveData.IsDemo)
        {
            // Only achievement slots present in both Defines.Lock_AchCard and the saved
            // AchievmentLock are used; a set flag locks its card, and a 0 entry locks nothing.
            for (int i = 0; i < Defines.Lock_AchCard.Length; ++i)
            {
                if (i < SaveData.Instance.m_SaveData.AchievmentLock.Length)
                {
                    if (SaveData.Instance.m_SaveData.AchievmentLock[i])
                    {
                        if (Defines.Lock_AchCard[i] != 0)
                        {
                            if (List_CardUnlock.Contains(Defines.Lock_AchCard[i]))
                            { List_CardLock.Add(Defines.Lock_AchCard[i]); List_CardUnlock.Remove(Defines.Lock_AchCard[i]); }
                        }
                    }
                }
            }
            // For row i, leader table g reads flag Lock_LeaderCard[g * 4 + i] and locks the four
            // ids in row i of its table, with g running merchant, general, builder, scientist,
            // magician, mate, so flags up to index 23 are read. Merchant row 0 is never checked.
            for (int i = 0; i < 4; ++i)
            {
                if (i != 0) // 상인 // 
                {
                    if (SaveData.Instance.m_SaveData.Lock_LeaderCard[i])
                        for (int j = 0; j < 4; j++)
                        {
                            if (List_CardUnlock.Contains(Defines.Lock_Merchant[i, j]))
                            {
                                List_CardLock.Add(Defines.Lock_Merchant[i, j]);
                                List_CardUnlock.Remove(Defines.Lock_Merchant[i, j]);
                            }
                        }

                }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[4 + i])
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_General[i, j]))
                        {
                            List_CardLock.Add(Defines.Lock_General[i, j]);
                            List_CardUnlock.Remove(Defines.Lock_General[i, j]);
                        }
                    }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[8 + i])
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Builder[i, j]))
                        {
                            List_CardLock.Add(Defines.Lock_Builder[i, j]);
                            List_CardUnlock.Remove(Defines.Lock_Builder[i, j]);
                        }
                    }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[12 + i])
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Scientist[i, j]))
                        {
                            List_CardLock.Add(Defines.Lock_Scientist[i, j]);
                            List_CardUnlock.Remove(Defines.Lock_Scientist[i, j]);
                        }
                    }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[16 + i])
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Magician[i, j]))
                        {
                            List_CardLock.Add(Defines.Lock_Magician[i, j]);
                            List_CardUnlock.Remove(Defines.Lock_Magician[i, j]);
                        }
                    }
                if (SaveData.Instance.m_SaveData.Lock_LeaderCard[20 + i])
                    for (int j = 0; j < 4; j++)
                    {
                        if (List_CardUnlock.Contains(Defines.Lock_Mate[i, j]))
                        {
                            List_CardLock.Add(Defines.Lock_Mate[i, j]);
                            List_CardUnlock.Remove(Defines.Lock_Mate[i, j]);
                        }
                    }
            }
        }

        // Splits unlocked ids by card type into the four category lists, keeping their order; ids
        // of any other type appear only in category 0.
        for (int i = 0; i < List_CardUnlock.Count; ++i)
        {
            if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Product))
            {
                List_Product.Add(List_CardUnlock[i]);
            }
            else if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Army))
            {
                List_Army.Add(List_CardUnlock[i]);
            }
            else if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Build))
            {
                List_Build.Add(List_CardUnlock[i]);
            }
            else if (List_CardDB[List_CardUnlock[i]].Type.Equals(CardType.Admin))
            {
                List_Admin.Add(List_CardUnlock[i]);
            }
        }
        // Same split for the locked ids.
        for (int i = 0; i < List_CardLock.Count; ++i)
        {
            if (List_CardDB[List_CardLock[i]].Type.Equals(CardType.Product))
            {
                List_LProduct.Add(List_CardLock[i]);
            }
            else if (List_CardDB[List_CardLock[i]].Type.Equals(CardType.Army))
            {
                List_LArmy.Add(List_CardLock[i]);
            }
            else if (List_CardDB[List_CardLock[i]].Type.Equals(CardType.Build))
            {
                List_LBuild.Add(List_CardLock[i]);
            }
            else if (List_CardDB[List_CardLock[i]].Type.Equals(CardType.Admin))
            {
                List_LAdmin.Add(List_CardLock[i]);
            }
        }
    }

    /// <summary>
    /// Even sheets build base info and odd sheets upgraded info. Every field except Name and
    /// Description comes from sheet 0 or 1; only those two come from the given language sheet.
    /// Sheet 3, for example, reads stats from sheet 1, text from sheet 3, and sets Upgrade to true.
    /// </summary>
    public CardInfo InfoSetting(int sheet, int index)
    {
        int tableIndex = sheet % 2 == 0 ? 0 : 1;

        CardInfo tempInfo = new CardInfo();
        // Logs an index past the end of the stats sheet.
        if (m_Card_DB.sheets[tableIndex].list.Count <= index)
        {
            Log_Controller.Log("에러부분 - " + index);
        }
        tempInfo.Index = m_Card_DB.sheets[tableIndex].list[index].Index;
        tempInfo.Type = (CardType)m_Card_DB.sheets[tableIndex].list[index].Type;
        tempInfo.Rarity = m_Card_DB.sheets[tableIndex].list[index].Rarity;
        tempInfo.Name = m_Card_DB.sheets[sheet].list[index].Name;
        tempInfo.Description = m_Card_DB.sheets[sheet].list[index].Description;
        tempInfo.ImageIndex = m_Card_DB.sheets[tableIndex].list[index].Illustration;
        tempInfo.MouseCost = m_Card_DB.sheets[tableIndex].list[index].Cost;
        tempInfo.Effect = m_Card_DB.sheets[tableIndex].list[index].Effect;
        tempInfo.Effect_ValueA = m_Card_DB.sheets[tableIndex].list[index].EffectValueA;
        tempInfo.Effect_ValueB = m_Card_DB.sheets[tableIndex].list[index].EffectValueB;
        tempInfo.Effect_ValueC = m_Card_DB.sheets[tableIndex].list[index].EffectValueC;
        tempInfo.Effect_ValueD = m_Card_DB.sheets[tableIndex].list[index].EffectValueD;
        tempInfo.Effect_Type = m_Card_DB.sheets[tableIndex].list[index].EffectType;
        tempInfo.Price = m_Card_DB.sheets[tableIndex].list[index].Price;
        tempInfo.PopCost = m_Card_DB.sheets[tableIndex].list[index].PopCost;
        tempInfo.Upgrade = (sheet % 2 == 0 ? false : true);

        // Tooltip ids come from the row's Tooltip value through CardInfo.GetToolTipNum.
        tempInfo.List_Tooltip = tempInfo.GetToolTipNum(m_Card_DB.sheets[tableIndex].list[index].Tooltip);
        return tempInfo;
    }
}
