/*
 * Runs an eight-slot card shop. Slots 0 to 6 show priced cards, and slot 7 shows a hidden card
 * whose face cycles until it is bought. SellCardSetting rolls the cards and prices. IconBtn opens
 * the shop in merchant mode with the stock as last rolled and moves the top UI into the panel.
 * ListPopUp opens in market mode with a caller-given buy limit and rolls new stock. Both freeze
 * time, lock scrolling, enable the buttons after half a second of real time and colour the prices.
 * CardBtn checks gold and remaining buys before CardBuy charges gold and adds the card to the
 * deck. BoxExitBtn closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MerchantListUI : MonoBehaviour
{
    private Transform m_Tf;
    /// <summary>
    /// Per-slot card database index, price and sold flag, indexed 0 to 7, with slot 7 as the hidden
    /// card.
    /// </summary>
    private int[] m_Cardindex = new int[8];
    private int[] m_Price = new int[8];
    public GameObject Obj_MerchantBox;
    public Transform Tf_TopUI;
    private Transform Tf_Parent;
    private int m_SaveSibIndex;
    public Text[] Txt_CardPrice;
    public Card[] m_Card;
    public Button[] Btn_Card;
    private bool[] m_SellCheck = new bool[8];
    public Image[] m_SoldOut;
    public Image Img_Fade;
    [SerializeField]
    Text Txt_Title;
    private int m_BuyNum;
    [HideInInspector]
    public int m_BuyLimit;
    private List<int> List_ProductCard = new List<int>();
    private List<int> List_AdminCard = new List<int>();
    private List<int> List_ArmyCard = new List<int>();
    private List<int> List_BuildCard = new List<int>();

    /// <summary>
    /// One title per language index, chosen by SaveData's LanguageIndex.
    /// </summary>
    private string[] str_title = { "카드 구매", "Card Buy" };
    private Color32 Col_Gold = new Color32(0xFF, 0xC8, 0x32, 0xFF);
    private MEC.CoroutineHandle _corhandle;
    [HideInInspector]
    public Merchant m_Merchant;
    private bool m_MerchantCheck;
    private bool m_MarketCheck;
    private Coroutine _corRandomCard;

    private void Awake()
    {
        m_Tf = transform;
    }
    void Init()
    {      
        if ((int)SaveData.LeaderIndex == 0)
        {            
            m_MerchantCheck = true;
        }
    }
    public void SellCardSetting()
    {       
        // Buttons stay disabled while restocking; BtnInteractSetC turns them back on after the
        // shop opens.
        BtnInteractSet(false);
        if (List_ProductCard.Count == 0)
        {
            Init();
        }
        
        // Clearing every sold flag makes each slot buyable again.
        for (int i = 0; i < m_SellCheck.Length; i++)
        {
            m_SellCheck[i] = false;
        }
        
        for (int i = 0; i < 8; i++)
        {           
            m_Card[i].CardMatDefault();

            m_SoldOut[i].enabled = false;
            m_Card[i].m_Outline.gameObject.SetActive(false);
            m_Card[i].RewardCheck = true;
            m_Card[i].gameObject.SetActive(true);
            m_Card[i].Reward_PointerExit();
                        
            Txt_CardPrice[i].gameObject.SetActive(true);
            Btn_Card[i].gameObject.SetActive(true);                        
        }       
        
        // Slot 7 also gets its pop image and text hidden, since its card is shown face-hidden.
        m_Card[7].Reward_PointerExit();
        m_Card[7].CardMatDefault();
        m_Card[7].m_CardUI.Img_CardPop.enabled = false;
        m_Card[7].m_CardUI.Txt_CardPop.enabled = false;
        m_SoldOut[7].enabled = false;
        Txt_CardPrice[7].gameObject.SetActive(true);

        // Value is 1 without the Nobless advisor, otherwise GetValueA*5+1; GetValueA 2 gives 11,
        // passed to every GetRarityKindIndex call below.
        int Value = (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Nobless) ? GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Nobless) * 5 : 0);
        Value++;
        m_BuyNum = 0;

        // Outside market mode the limit resets to 8; in market mode ListPopUp has already set it
        // before calling here.
        if (!m_MarketCheck)
        {
            m_BuyLimit = 8;
        }

        int Index = 0;
        // Reward discount times (1 minus the bazaar value), floored at 0; 1.0×(1−0.2)=0.8 makes a
        // 50-price card cost (int)40. A discount of 0 makes every price 0.
        float discount = GameMgr.Instance._RewardUI.m_discount * (1 - GameMgr.Instance._BuildingMgr.GetListPerValue(GameMgr.Instance._BuildingMgr.List_Bazzar));
        if (discount < 0)
        {
            discount = 0;
        }
        
        // Slot 0 is always a Build card and slot 1 is always database entry 18.
        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex(CardType.Build, Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[0].ToString();

        m_Cardindex[Index] = 18;
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[1].ToString();

        // Slots 2 to 6 use Random.Range(1,5), whose int form excludes 5, so the card type is cast
        // from 1 to 4.
        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex((CardType)Random.Range(1, 5), Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[2].ToString();

        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex((CardType)Random.Range(1, 5), Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[3].ToString();

        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex((CardType)Random.Range(1, 5), Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[4].ToString();

        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex((CardType)Random.Range(1, 5), Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[5].ToString();

        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRarityKindIndex((CardType)Random.Range(1, 5), Value);
        m_Card[Index].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]]);
        m_Price[Index] = discount != 0 ? (int)(m_Card[Index].m_Info.Price * discount) : 0;
        Txt_CardPrice[Index++].text = m_Price[6].ToString();

        m_Cardindex[Index] = GameMgr.Instance._DeckMgr.GetRandomIndex();
        m_Card[Index].FixSetInfoHide(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[Index]], true);
        // The hidden card's price is 100 times the discount, not the card's own price.
        m_Price[Index] = discount != 0 ? (int)(100 * discount) : 0;
        Txt_CardPrice[Index].text = m_Price[7].ToString();

        // The title shows remaining over limit, e.g. "(8/8)" before any purchase.
        Txt_Title.text = str_title[SaveData.Instance.m_SaveData.LanguageIndex] + '(' + (m_BuyLimit - m_BuyNum) + '/' + m_BuyLimit + ')';
    }
    void CardPriceCheck()
    {        
        // All eight prices turn red when gold is below the price, sold slots included.
        for (int i = 0; i < m_SellCheck.Length; i++)
        {
            if (GameMgr.Instance._GoldUI.m_GoldValue < m_Price[i])
            {
                Txt_CardPrice[i].color = Collector.Color_Red;
            }
            else
            {
                Txt_CardPrice[i].color = Col_Gold;
            }
        }
    }
    IEnumerator CardRandomSetC()
    {
        while(true)
        {
            // Rerolls slot 7 every 0.1 s of real time, so it keeps cycling while the time scale is
            // 0. The index showing when CardBtn(7) stops it is the one sold.
            m_Cardindex[7] = GameMgr.Instance._DeckMgr.GetRandomIndex();
            m_Card[7].FixSetInfoHide(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[7]], false);
            yield return new WaitForSecondsRealtime(0.1f);
        }       
    }
    public void IconBtn()
    {
        if (!Obj_MerchantBox.activeSelf)
        {
            GameMgr.Instance.UI_Interaction = false;

            GameMgr.Instance._AlarmMgr.AlarmDelete(AlarmATT.Merchant);

            // Merchant mode: the stock is not rerolled here, and the top UI is moved into the
            // panel, which BoxExitBtn undoes only in this mode.
            m_MarketCheck = false;
           
            Func.Instance.SetTimeScale(0f);            

            GameMgr.Instance._ScreenScroll.ScreenScrollLock(160);

            Obj_MerchantBox.SetActive(true);
            Img_Fade.gameObject.SetActive(true);

            TopUI_ChangeParent();
           
            _corhandle = MEC.Timing.RunCoroutine(BtnInteractSetC());

            if (m_Card[7].RewardCheck)
            {
                // Cycling restarts only while slot 7 is still unsold.
                _corRandomCard = StartCoroutine(CardRandomSetC());
            }

            CardPriceCheck();
        }
    }
    public void ListPopUp(int CardNum)
    {
        if (!Obj_MerchantBox.activeSelf)
        {
            GameMgr.Instance.UI_Interaction = false;
            m_MarketCheck = true;
            m_BuyLimit = CardNum;
                      
            SellCardSetting();
            
            Func.Instance.SetTimeScale(0f);

            GameMgr.Instance._ScreenScroll.ScreenScrollLock(160);
            Obj_MerchantBox.SetActive(true);
            Img_Fade.gameObject.SetActive(true);                      

            _corhandle = MEC.Timing.RunCoroutine(BtnInteractSetC());

            if (m_Card[7].RewardCheck)
            {
                _corRandomCard = StartCoroutine(CardRandomSetC());
            }

            CardPriceCheck();
        }
    }
    /// <summary>
    /// Counts unscaled time because the shop runs at time scale 0, then enables every button after
    /// 0.5 s.
    /// </summary>
    IEnumerator<float> BtnInteractSetC()
    {
        float _tick = 0f;
        while (_tick < 0.5f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }

        for (int i = 0; i < Btn_Card.Length; i++)
        {
            Btn_Card[i].interactable = true;
        }
    }

    public void BoxExitBtn()
    {
        if(_corRandomCard != null)
        {         
            StopCoroutine(_corRandomCard);
        }

        GameMgr.Instance.UI_Interaction = true;

        BtnInteractSet(false);

        Obj_MerchantBox.SetActive(false);

        if (!m_MarketCheck)
        {
            TopUI_ReturnParent();
        }
        else
        {
            // Market mode drops entry 505 from List_CorCheck instead of returning the top UI.
            GameMgr.Instance._CurDeck.List_CorCheck.Remove(505);
        }        
        
        Img_Fade.gameObject.SetActive(false);

        GameMgr.Instance._ScreenScroll.ScreenUnlock(160);

        // Time is restored from the scale saved in Func's cocos2d, not from anything stored by
        // this class.
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
    }
    public void CardBtn(int num)
    {
        if (!m_SellCheck[num])
        {
            // A purchase needs gold at least equal to the price and buys left; gold 40 against
            // price 40 passes because 40−40=0.
            if (GameMgr.Instance._GoldUI.m_GoldValue - m_Price[num] >= 0 && m_BuyLimit-m_BuyNum != 0)
            {
                if (!num.Equals(7))
                {
                    m_BuyNum++;
                    if ((m_BuyLimit - m_BuyNum) != 0)
                    {
                        Txt_Title.text = str_title[SaveData.Instance.m_SaveData.LanguageIndex] + '(' + (m_BuyLimit - m_BuyNum) + '/' + m_BuyLimit + ')';
                    }
                    else
                    {
                        // The remaining count turns red once it reaches zero.
                        Txt_Title.text = str_title[SaveData.Instance.m_SaveData.LanguageIndex] + "(<color=#FF0000FF>" + (m_BuyLimit - m_BuyNum) + '/' + m_BuyLimit + "</color>)";
                    }

                    m_SellCheck[num] = true;
                    CardBuy(num);
                    
                }
                else if (num.Equals(7))
                {
                    // Cycling stops first so the card bought is the one on display, and FixSetInfo
                    // then shows its face.
                    StopCoroutine(_corRandomCard);

                    m_Card[7].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[7]]);

                    m_BuyNum++;
                    if ((m_BuyLimit - m_BuyNum) != 0)
                    {
                        Txt_Title.text = str_title[SaveData.Instance.m_SaveData.LanguageIndex] + '(' + (m_BuyLimit - m_BuyNum) + '/' + m_BuyLimit + ')';
                    }
                    else
                    {
                        Txt_Title.text = str_title[SaveData.Instance.m_SaveData.LanguageIndex] + "(<color=#FF0000FF>" + (m_BuyLimit - m_BuyNum) + '/' + m_BuyLimit + "</color>)";
                    }

                    m_SellCheck[num] = true;
                    CardBuy(num);
                }               
            }
            else
            {
                // In market mode, lacking gold gives the gold alarm and otherwise the buy-count
                // alarm. Merchant mode always gives the gold alarm.
                if (m_MarketCheck)
                {
                    if (m_BuyLimit - m_BuyNum != 0)
                    {
                        if (GameMgr.Instance._GoldUI.m_GoldValue - m_Price[num] < 0)
                        {
                            GameMgr.Instance._AlarmMgr.ShopGoldAlarm();
                        }
                        else
                        {
                            GameMgr.Instance._AlarmMgr.ShopBuyNumAlarm();
                        }
                    }
                    else
                    {
                        GameMgr.Instance._AlarmMgr.ShopBuyNumAlarm();
                    }
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.ShopGoldAlarm();
                }             
            }
        }
    }

    void RandomCardBuy()
    {
        MEC.Timing.RunCoroutine(RandomCardBuyC());
    }
    /// <summary>
    /// Charges gold and adds the slot 7 card at once, then marks it sold out and grays it after 1.5
    /// s of unscaled time.
    /// </summary>
    IEnumerator<float> RandomCardBuyC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        GameMgr.Instance._SfxMgr.PlaySfx(34);

        GameMgr.Instance._GoldUI.SetGoldValue(-m_Price[7], GoldType.Buy);
        GameMgr.Instance._CurDeck.AddCard(m_Cardindex[7]);
        Txt_CardPrice[7].gameObject.SetActive(false);

        float _tick = 0f;
        while (_tick < 1.5f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }

        m_SoldOut[7].enabled = true;
        m_Card[7].CardGraySet();
    }
    void CardBuy(int index)
    {
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        GameMgr.Instance._SfxMgr.PlaySfx(34);

        // A negative amount passed to SetGoldValue deducts the price.
        GameMgr.Instance._GoldUI.SetGoldValue(-m_Price[index], GoldType.Buy);
        GameMgr.Instance._CurDeck.AddCard(m_Cardindex[index]);

        if(index == 7)
        {
            // The revealed hidden card gets a text size cap of 24 for its description.
            m_Card[index].m_CardUI.Txt_CardDescript.resizeTextMaxSize = 24;
        }

        m_Card[index].CardGraySet();
        m_Card[index].RewardCheck = false;
        m_Card[index].m_Outline.gameObject.SetActive(false);
        m_Card[index].m_Tf.localScale = new Vector3(0.8f,0.8f,0.8f);
        if(m_Card[index].m_ToolTipMgr != null)
        {
            m_Card[index].m_ToolTipMgr.ToolTipActive(false);
        }
        m_SoldOut[index].enabled = true;
        Txt_CardPrice[index].gameObject.SetActive(false);

        // Prices are recoloured because the player's gold has just dropped.
        CardPriceCheck();
    }
    public void AllBuyCheck()
    {
        bool Check = false;
        // Check becomes true if any card button object is still active. When none is, interaction
        // and time are restored, both coroutines are stopped and the merchant, if set, is told to
        // run.
        for (int i = 0; i < m_Card.Length; i++)
        {
            if (Btn_Card[i].gameObject.activeSelf)
            {
                Check = true;
            }
        }

        if (!Check)
        {
            GameMgr.Instance.UI_Interaction = true;

            Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);

            MEC.Timing.KillCoroutines(_corhandle);

            StopCoroutine(_corRandomCard);

            if (m_Merchant != null)
                m_Merchant.MerchantRun();
        }        
    }
    public void BtnInteractSet(bool value)
    {
        for (int i = 0; i < Btn_Card.Length; i++)
        {
            Btn_Card[i].interactable = value;
        }
    }
    public void TopUI_ChangeParent()
    {                       
        // The original parent is cached only on the first call, so later calls cannot overwrite it
        // with this panel.
        if (Tf_Parent == null)
        {
            Tf_Parent = Tf_TopUI.parent;
        }
        // The sibling index is saved so TopUI_ReturnParent can put the top UI back in its place.
        // SetAsLastSibling draws it above the shop.
        m_SaveSibIndex = Tf_TopUI.GetSiblingIndex();
        Tf_TopUI.SetParent(m_Tf);
        Tf_TopUI.SetAsLastSibling();
    }
    public void TopUI_ReturnParent()
    {        
        Tf_TopUI.SetParent(Tf_Parent);
        Tf_TopUI.SetSiblingIndex(m_SaveSibIndex);
    }
}
