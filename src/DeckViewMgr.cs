/*
 * Drives a full-screen card browser that pauses the game, collects cards from the current deck,
 * the revealed cards and the drop deck, sorts them by card index and lays them out in a six-column
 * scrolling grid with five category tabs. It has two modes kept in m_CurDeckIndex: 0 is the plain
 * browser opened by SetCurDeckView, and 1 is a pick-one-card mode opened by DeleteViewFunc or
 * SetChangeView, where the public mode flags decide what happens to the chosen card. CardSet lifts
 * a card, FadeImgBtn puts it back, and CardDeleteBtn runs the action coroutine for the active
 * flag. Every way out (DeckViewOff, CancelBtn or the end of an action) restores the time scale,
 * sends the cards back to their deck positions and clears the lists. Waits use unscaled or
 * realtime timers so they still advance while the time scale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class DeckViewMgr : MonoBehaviour
{
    /// <summary>
    /// Dark backdrop faded in to alpha 0.8 when the view opens and set back to alpha 0 on every
    /// closing path; its Button is cached in Btn_FadeImg and acts as the "put the card back" click
    /// target.
    /// </summary>
    [SerializeField] private Image Img_Fade = null;
    /// <summary>
    /// Highlight placed behind the selected card: it is reparented under that card while selected
    /// and moved back under Tf_Content afterwards.
    /// </summary>
    [SerializeField] private Image Img_SelectFade = null;
    /// <summary>
    /// Preview card shown beside the selected card in reinforce mode so the upgraded stats can be
    /// compared before confirming.
    /// </summary>
    [SerializeField] private Card m_DummyCard = null;
    [SerializeField] private ScrollRect m_ScrollRect = null;
    [SerializeField] private GameObject Obj_ScrollRect = null;
    /// <summary>
    /// Category tabs; index 0 to 4 map to the all, product, skill, build and attack lists in
    /// CategoryBtn. m_CorCategory has room for five tween handles, so the loops that index it by
    /// tab count expect at most five tabs.
    /// </summary>
    [SerializeField] private GameObject[] Obj_Category = null;
    [SerializeField] private Transform Tf_DeleteBtn = null;
    /// <summary>
    /// Scroll content that the listed cards are reparented into; its height is recomputed in
    /// ListViewShowUpC and its y offset is used to compensate scrolling when a card is lifted.
    /// </summary>
    [SerializeField] private RectTransform Tf_Content = null;
    [SerializeField] private Text Txt_Btn = null;
    [SerializeField] private Text Txt_Title = null;
    [SerializeField] private GameObject Obj_ChangeEft = null;
    [SerializeField] private GameObject Obj_UpgradeEft = null;
    [SerializeField] private GameObject Obj_DeckCloseBtn = null;
    [SerializeField] private GameObject Obj_DropDeckCloseBtn = null;
    [SerializeField] public GameObject Obj_DeckCancelBtn = null;
    [SerializeField] private Material Mat_DeleteFont = null;
    [SerializeField] private CardCraftEffect m_CraftEffect = null;
    /// <summary>
    /// Prepared texts read by index in pairs (title, button): 0/1 card change, 2/3 grave, 4/5
    /// mining, 6/7 copy, 8/9 sacrifice, 10/11 training, 12/13 plain delete, 14/15 reinforce.
    /// </summary>
    [SerializeField] private Text[] Txt_AllTrans = null;

    private Transform Tf;
    private Transform[] Tf_Category;
    private Transform Tf_SelectFade;
    /// <summary>
    /// True for 0.31 realtime seconds after a list is shown, so tab clicks during the 0.35 second
    /// pop-in are ignored.
    /// </summary>
    private bool m_CategoryLock;
    /// <summary>
    /// True only while the plain browser from SetCurDeckView is open; CardSet uses it to pick
    /// NormalCardSetC and CardPosBackC uses it to decide which buttons come back.
    /// </summary>
    private bool m_NormalCheck;
    [HideInInspector]
    public bool m_DeckViewLock;
    /// <summary>
    /// Which deck the plain browser was opened for: 0 for the current deck, 1 for the drop deck; it
    /// chooses the close button and the restore routine.
    /// </summary>
    private int m_DeckIndex;
    /// <summary>
    /// Every card shown in the view; the four lists below are subsets of it filled by SortAllList
    /// and all five are emptied by ListClear.
    /// </summary>
    private List<Card> List_AllCards = new List<Card>();
    private List<Card> List_ProductCards = new List<Card>();
    private List<Card> List_SkillCards = new List<Card>();
    private List<Card> List_BuildCards = new List<Card>();
    private List<Card> List_AttackCards = new List<Card>();
    /// <summary>
    /// -1 means no tab is selected, which lets CategoryBtn accept any index after CategoryReset.
    /// </summary>
    private int m_CurCategoryIndex = -1;
    /// <summary>
    /// 0 for the plain browser and 1 for the pick-one-card mode; -1 only until the view is first
    /// opened, since nothing resets it.
    /// </summary>
    private int m_CurDeckIndex = -1;
    [HideInInspector]
    public Card m_SelectCard;
    private Button Btn_FadeImg;
    /// <summary>
    /// Grid position of the lifted card, saved so CardPosBackC can tween it back to the same slot.
    /// </summary>
    private Vector2 Vec2_ReturnCardPos;
    /// <summary>
    /// Shared handle for the card return tween, the copy send animation or the grave flight;
    /// FadeImgBtn kills whatever it holds before starting a new return.
    /// </summary>
    private CoroutineHandle m_CorCardSet;
    private CoroutineHandle[] m_CorCategory = new CoroutineHandle[5];
    /// <summary>
    /// Set when a confirm press has been taken, so a second press of CardDeleteBtn starts no second
    /// action; DeleteViewFunc, SetChangeView and CancelBtn clear it.
    /// </summary>
    private bool m_DeleteBtnCheck;
    private bool m_ChangeCheck;
    [HideInInspector]
    public bool m_UseCheck;
    [HideInInspector]
    public int m_TrainAtk;
    [HideInInspector]
    public int m_TrainHp;
    [HideInInspector]
    public bool m_SacrificeCheck;
    [HideInInspector]
    public bool m_CopyCheck;
    [HideInInspector]
    public bool m_ReinforceCheck;
    [HideInInspector]
    public bool m_CardChangeCheck;
    [HideInInspector]
    public bool m_TrainingCheck;
    [HideInInspector]
    public bool m_MiningCheck;
    [HideInInspector]
    public bool m_GraveCheck;
    [HideInInspector]
    public CardType m_TypeNum;
    [HideInInspector]
    public bool m_TypeCheck;
    [HideInInspector]
    public Building m_Grave;

    [HideInInspector]
    public int ATT_CardUpgrade;
    [HideInInspector]
    public int ATT_CardDelete;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Caches transforms and the backdrop button, registers this instance on GameMgr, and leaves
    /// the view locked with the backdrop not clickable.
    /// </summary>
    public void Init()
    {
        m_DeckViewLock = true;
        Tf_SelectFade = Img_SelectFade.transform;
        Tf = transform;
        Btn_FadeImg = Img_Fade.GetComponent<Button>();
        Btn_FadeImg.interactable = false;
        GameMgr.Instance._DeckViewMgr = this;
        Tf_Category = new Transform[Obj_Category.Length];
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i] = Obj_Category[i].transform;
        }

        m_DeleteBtnCheck = false;
    }

    /// <summary>
    /// Switches the visible category. Ignored while m_CategoryLock is set or when the tab is
    /// already selected. All tab tweens are killed first so a half-finished slide cannot fight the
    /// new one; the selected tab then slides to x -870 and the others to -905, keeping each tab's
    /// own y.
    /// </summary>
    public void CategoryBtn(int index)
    {
        if(!m_CategoryLock && m_CurCategoryIndex != index)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(10);
            for (int i = 0; i < Tf_Category.Length; i++)
            {
                Timing.KillCoroutines(m_CorCategory[i]);
            }
            m_CurCategoryIndex = index;
            m_CorCategory[index] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-870f, Tf_Category[index].transform.localPosition.y), 0.2f, ref Obj_Category[index]);
            for (int i = 0; i < Obj_Category.Length; i++)
            {
                if (i != index)
                {
                    m_CorCategory[i] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-905f, Tf_Category[i].transform.localPosition.y), 0.2f, ref Obj_Category[i]);
                }
            }

            // Example: index 2 shows List_SkillCards, which SortAllList fills with Admin-type
            // cards; an index above 4 moves the tabs but shows no list.
            if (index == 0)
            {
                ListViewShowUp(List_AllCards);
            } 
            else if (index == 1)
            {
                ListViewShowUp(List_ProductCards);
            }
            else if (index == 2)
            {
                ListViewShowUp(List_SkillCards);
            }
            else if (index == 3)
            {
                ListViewShowUp(List_BuildCards);
            }
            else if (index == 4)
            {
                ListViewShowUp(List_AttackCards);
            }
        }
        
    }

    /// <summary>
    /// Puts the tabs back at x -1080 without tweening and re-enables every card in List_AllCards,
    /// undoing the hiding done by ListViewShowUpC. Closing paths call this before CurDeckBack and
    /// DropDeckBack, which then hide the deck cards again.
    /// </summary>
    public void CategoryReset()
    {
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Timing.KillCoroutines(m_CorCategory[i]);
        }
        m_CurCategoryIndex = -1;
        for (int i = 0; i < List_AllCards.Count; i++)
        {
            List_AllCards[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < Obj_Category.Length; i++)
        {
            Tf_Category[i].localPosition = new Vector3(-1080f, Tf_Category[i].localPosition.y, Tf_Category[i].localPosition.z);
        }
    }
    /// <summary>
    /// 카드 타입에 따른 리스트업 _ 타입별 리스트에 알맞게 추가시킴
    /// </summary>
    private void SortAllList()
    {
        GameMgr.Instance._HeroAbility.SetEffectLayer(false);
        for (int i = 0; i < List_AllCards.Count; i++)
        {
            if (List_AllCards[i].m_Info.Type.Equals(CardType.Product))
            {
                List_ProductCards.Add(List_AllCards[i]);
            }
            else if (List_AllCards[i].m_Info.Type.Equals(CardType.Army))
            {
                List_AttackCards.Add(List_AllCards[i]);
            }
            else if (List_AllCards[i].m_Info.Type.Equals(CardType.Build))
            {
                List_BuildCards.Add(List_AllCards[i]);
            }
            else if (List_AllCards[i].m_Info.Type.Equals(CardType.Admin))
            {
                List_SkillCards.Add(List_AllCards[i]);
            }
        }
    }

    /// <summary>
    /// Sorts in place by ascending m_Info.Index; it swaps only on a strict greater-than, so cards
    /// with equal index keep their order. Example: indexes 7, 3, 7, 1 become 1, 3, 7, 7 with the
    /// two 7s unchanged relative to each other.
    /// </summary>
    private void BubbleSort(List<Card> _list)
    {
        Card _temp;
        for (int j = 0; j < _list.Count - 1; j++)
        {
            for (int i = 0; i < _list.Count - j - 1; i++)
            {
                if (_list[i].m_Info.Index > _list[i + 1].m_Info.Index)
                {
                    _temp = _list[i];
                    _list[i] = _list[i + 1];
                    _list[i + 1] = _temp;
                }
            }
        }
    }

    private void ListViewShowUp(List<Card> _list)
    {
        Timing.RunCoroutine(ListViewShowUpC(_list));
    }

    /// <summary>
    /// Shows one list as a six-column grid: hides every card in List_AllCards, then shows,
    /// reparents, shrinks and pops in the cards of the given list, keeping them in the Used state
    /// during the pop-in and switching them to View afterwards. It starts m_CategoryLock for 0.31
    /// seconds, just under the 0.35 second wait.
    /// </summary>
    private IEnumerator<float> ListViewShowUpC(List<Card> _list)
    {
        // 스크롤 초기화
        Tf_Content.localPosition = new Vector3(0f, 0f, 0f);

        for (int i = 0; i < List_AllCards.Count; i++)
        {
            List_AllCards[i].gobj.SetActive(false);
        }
        m_CategoryLock = true;
        StartCoroutine(CategoryLockC(0.31f));
        // More than 18 cards (three full rows) turns on vertical scrolling; 18 or fewer fit the
        // fixed 2000-unit content.
        if (_list.Count > 18)
        {
            m_ScrollRect.vertical = true;
        }
        else
        {
            m_ScrollRect.vertical = false;
        }

        float y = 0f;

        if (m_ScrollRect.vertical && _list.Count > 18)
        {
            int temp;
            if (_list.Count % 6 == 0)
            {
                temp = 0;
            }
            else
            {
                temp = 1;
            }
            {
                // Height is 2000 plus 400 per row beyond five, counting a partial last row.
                // Example: 31 cards gives 31 / 6 = 5 with remainder, so 2000 + (5 - 5 + 1) * 400 =
                // 2400; 25 cards gives 2000 + (4 - 5 + 1) * 400 = 2000.
                Tf_Content.sizeDelta = new Vector2(1920f, 2000 + (((_list.Count / 6) - 5 + temp) * 400));
            }
        }
        else
        {
            Tf_Content.sizeDelta = new Vector2(1920f, 2000f);
        }
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].gobj.SetActive(true);
            _list[i].SetState(CardState.Used);
            if (_list[i].m_Tf.parent != Tf_Content)
            {
                _list[i].m_Tf.SetParent(Tf_Content);
            }
            _list[i].m_Tf.localScale = new Vector3(0.1f, 0.1f, 1f);
            Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(0.5f, 0.5f), ref _list[i].gobj);
            // Column is i % 6 and row is i / 6. x = 100 * (4 + col * 2.5), so columns sit at 400
            // to 1650; y = (-2.2 - row * 3) * 100, so row 0 is at -220 and row 1 at -520. y is
            // always 0 here.
            _list[i].m_Tf.localPosition = new Vector3(100f * (4f + ((i < 6 ? i : i % 6) * 2.5f)), ((-2.2f - ((i / 6) * 3f)) * 100f) + y, 0f);
            _list[i].m_Tf.localRotation = Quaternion.identity;
            _list[i].m_CardUI.Txt_CardKeyNum.gameObject.SetActive(false);
        }
        float _de = 0f;

        // Counts unscaled time because the view runs with the time scale at 0, where scaled waits
        // would never end.
        while (_de < 0.35f)
        {
            _de += Time.unscaledDeltaTime;
            yield return 0f;
        }

        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].SetState(CardState.View);
        }
    }

    /// <summary>
    /// Uses a realtime wait for the same reason; m_CategoryLock stays true until it ends.
    /// </summary>
    private IEnumerator CategoryLockC(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        m_CategoryLock = false;
    }

    /// <summary>
    /// 입력된 카드덱을 모두 리스트에 추가시킴
    /// </summary>
    /// <param name="_list"></param>
    private void AllList_AddList(List<Card> _list)
    {
        GameMgr.Instance.UI_Interaction = false;
        for (int i = 0; i < _list.Count; i++)
        {
            if(m_TypeCheck)
            {
                if(_list[i].m_Info.Type == m_TypeNum)
                {
                    List_AllCards.Add(_list[i]);
                }
            
            }
            else if (!m_TypeCheck)
            {
                List_AllCards.Add(_list[i]);
            }
        }
    }

    /// <summary>
    /// 입력된 카드덱이 강화되지 않았을 때만 모두 리스트에 추가 시킴
    /// </summary>
    /// <param name="_list"></param>
    private void NoUpgrade_AddList (List<Card> _list)
    {
        GameMgr.Instance.UI_Interaction = false;
        for(int i = 0; i < _list.Count; i++)
        {
            if (!_list[i].m_Upgrade)
            {
                if (m_TypeCheck)
                {
                    if (_list[i].m_Info.Type == m_TypeNum)
                    {
                        List_AllCards.Add(_list[i]);
                    }
                }
                else if (!m_TypeCheck)
                {
                    List_AllCards.Add(_list[i]);
                }
            }
        }
    }

    /// <summary>
    /// 모든 리스트 초기화
    /// </summary>
    private void ListClear()
    {
        List_AllCards.Clear();
        List_AttackCards.Clear();
        List_BuildCards.Clear();
        List_ProductCards.Clear();
        List_SkillCards.Clear();
        GameMgr.Instance._HeroAbility.SetEffectLayer(true);
    }

    /// <summary>
    /// 일반 데크뷰에서 작용 된 카드 원상복귀
    /// </summary>
    private void CurDeckBack()
    {
        GameMgr.Instance.UI_Interaction = true;
        for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.CurCardList[i].gobj.SetActive(false);
            GameMgr.Instance._CurDeck.CurCardList[i].m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
            GameMgr.Instance._CurDeck.CurCardList[i].m_Tf.localPosition = GameMgr.Instance._CurDeck.CurDeckCardPos;
            GameMgr.Instance._CurDeck.CurCardList[i].m_Tf.localScale = new Vector3(0.1f, 0.1f, 1f);
        }
        for(int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
        {
            GameMgr.Instance._CurDeck.ShowCardList[i].CardStateBack(true, true);
        }
        GameMgr.Instance._CurDeck.ShowCardNumRefresh();
    }

    /// <summary>
    /// 버리기 데크뷰에서 작용 된 카드 원상복귀
    /// </summary>
    private void DropDeckBack()
    {
        GameMgr.Instance.UI_Interaction = true;
        for (int i = 0; i < GameMgr.Instance._DropDeck.DropCardList.Count; i++)
        {
            GameMgr.Instance._DropDeck.DropCardList[i].gobj.SetActive(false);
            GameMgr.Instance._DropDeck.DropCardList[i].m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
            GameMgr.Instance._DropDeck.DropCardList[i].m_Tf.localPosition = GameMgr.Instance._DropDeck.m_DropDeckPos;
            GameMgr.Instance._DropDeck.DropCardList[i].m_Tf.localScale = new Vector3(0.1f, 0.1f, 1f);
        }
    }

    /// <summary>
    /// 일반 덱 데크뷰 On
    /// </summary>
    public void SetCurDeckView(int _deck)
    {
        if (!GameMgr.Instance._TutorialMgr.m_TutorialOff || Time.timeScale == 0 || !GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0)
            return;

        if (!m_DeckViewLock && !Obj_ScrollRect.activeSelf)
        {
            GameMgr.Instance._CurDeck.Obj_InfoBox.SetActive(false);
            m_NormalCheck = true;
            m_DeckIndex = _deck;
            // Pauses the game; closing restores the time scale saved in cocos2d.SaveTimeScale.
            Func.Instance.SetTimeScale(0f);
            GameMgr.Instance._CurDeck.AllLineCheck(CardLine.Off);
            m_DeckViewLock = true;
            Obj_ScrollRect.SetActive(true);
            GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.parent.gameObject.SetActive(false);
            m_CurDeckIndex = 0;
            GameMgr.Instance._ScreenScroll.ScreenScrollLock(50);
            for (int i = 0; i < Tf_Category.Length; i++)
            {
                Tf_Category[i].gameObject.SetActive(true);
            }
            Func.Instance.cocos2d.FadeIn_RT(0.5f, 0.8f, ref Img_Fade);
            m_CorCategory[0] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-870f, Tf_Category[0].transform.localPosition.y), 0.2f, ref Obj_Category[0]);
            for (int i = 1; i < Obj_Category.Length; i++)
            {
                m_CorCategory[i] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-905f, Tf_Category[i].transform.localPosition.y), 0.2f, ref Obj_Category[i]);
            }
            if (_deck == 0)
            {
                AllList_AddList(GameMgr.Instance._CurDeck.CurCardList);
                Obj_DeckCloseBtn.SetActive(true);
            }
            else if (_deck == 1)
            {
                AllList_AddList(GameMgr.Instance._DropDeck.DropCardList);
                Obj_DropDeckCloseBtn.SetActive(true);
            }
            // Sorting must come before SortAllList so each category list inherits the index order.
            BubbleSort(List_AllCards);
            SortAllList();
            ListViewShowUp(List_AllCards);
        }
    }

    /// <summary>
    /// 덱뷰 Off
    /// </summary>
    public void DeckViewOff()
    {
        if (m_DeckViewLock && m_CurDeckIndex == 0)
        {
            m_NormalCheck = false;
            Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
            m_DeckViewLock = false;
            // CategoryReset re-enables all listed cards, so the restore calls below must come
            // after it to hide the deck cards again.
            CategoryReset();
            GameMgr.Instance._CurDeck.Obj_DrawBtn.transform.parent.gameObject.SetActive(true);
            GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
            Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
            if (m_DeckIndex == 0)
            {
                CurDeckBack();
                Obj_DeckCloseBtn.SetActive(false);
                GameMgr.Instance._CurDeck.CurDeckPointerExit();
            }
            else if (m_DeckIndex == 1)
            {
                DropDeckBack();
                Obj_DropDeckCloseBtn.SetActive(false);
            }
            GameMgr.Instance._CurDeck.ShowCardLock(false);
            Obj_ScrollRect.SetActive(false);
            // ListClear runs after the restore because the restore routines read the deck lists,
            // not List_AllCards, and clearing also re-enables the hero effect layer.
            ListClear();
            GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        }
    }

    public void SetDeleteView_CorCheck(int num)
    {
        Timing.RunCoroutine(SetDeleteView_CorCheckC(num));
    }

    /// <summary>
    /// Polls once per frame until the deck reports idle, with no swap draw and no revealed card
    /// chosen, then opens the pick view. num 0 forces sacrifice mode; any other value keeps the
    /// flags the caller set.
    /// </summary>
    private IEnumerator<float> SetDeleteView_CorCheckC(int num)
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || (GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance.SelectOfShowCardID != 0))
            yield return 0f;

        if (num == 0)
            m_SacrificeCheck = true;

        DeleteViewFunc();
    }

    /// <summary>
    /// 카드 먹튀관련 체크 (ㄱㄱㅇㅇ?)
    /// </summary>
    /// <param name="check"></param>
    public void SetDeleteView(bool check)
    {
        if (!m_UseCheck)
        {
            m_UseCheck = true;
            Log_Controller.Log("강화 : " + m_ReinforceCheck + " / 드로우 : " + m_MiningCheck + " / 복사 : " + m_CopyCheck + " / 선물 "
            + m_SacrificeCheck + " / 변화 : " + m_ChangeCheck + " / 훈련 : " + m_TrainingCheck);
            Timing.RunCoroutine(SetDeleteView_CorCheckC(-1));
        }
        
    }

    /// <summary>
    /// Builds the pick-one-card view. Title and button texts follow the flag priority; marker 33 is
    /// added to the deck's List_CorCheck and every closing path removes it. The deck is moved to
    /// the first sibling so it draws behind the view.
    /// </summary>
    private void DeleteViewFunc()
    {
        Func.Instance.SetTimeScale(0f);
        GameMgr.Instance._CurDeck.List_CorCheck.Add(33);
        if (m_CopyCheck)
        {
            Txt_Title.text = Txt_AllTrans[6].text;
            Txt_Btn.text = Txt_AllTrans[7].text;
        }
        else if (m_SacrificeCheck)
        {
            Txt_Title.text = Txt_AllTrans[8].text;
            Txt_Btn.text = Txt_AllTrans[9].text;
        }
        else if (m_ReinforceCheck)
        {
            Txt_Title.text = Txt_AllTrans[14].text;
            Txt_Btn.text = Txt_AllTrans[15].text;
        }
        else if (m_CardChangeCheck)
        {
            Txt_Title.text = Txt_AllTrans[0].text;
            Txt_Btn.text = Txt_AllTrans[1].text;
        }
        else if (m_TrainingCheck)
        {
            Txt_Title.text = Txt_AllTrans[10].text;
            Txt_Btn.text = Txt_AllTrans[11].text;
        }
        else if (m_MiningCheck)
        {
            Txt_Title.text = Txt_AllTrans[4].text;
            Txt_Btn.text = Txt_AllTrans[5].text;
        }
        else if (m_GraveCheck)
        {
            Txt_Title.text = Txt_AllTrans[2].text;
            Txt_Btn.text = Txt_AllTrans[3].text;
        }
        else
        {
            Txt_Title.text = Txt_AllTrans[12].text;
            Txt_Btn.text = Txt_AllTrans[13].text;
        }
        m_ChangeCheck = false;
        m_DeleteBtnCheck = false;
        GameMgr.Instance._CurDeck.AllLineCheck(CardLine.Off);
        m_DeckViewLock = true;

        Obj_DeckCancelBtn.SetActive(true);

        Obj_ScrollRect.SetActive(true);
        Tf_SelectFade.localScale = new Vector3(1.5f, 2f, 1f);
        GameMgr.Instance._CurDeck.transform.SetAsFirstSibling();
        m_CurDeckIndex = 1;
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(50);
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i].gameObject.SetActive(true);
        }
        Func.Instance.cocos2d.FadeIn_RT(0.5f, 0.8f, ref Img_Fade);
        m_CorCategory[0] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-870f, Tf_Category[0].transform.localPosition.y), 0.2f, ref Obj_Category[0]);
        for (int i = 1; i < Obj_Category.Length; i++)
        {
            m_CorCategory[i] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-905f, Tf_Category[i].transform.localPosition.y), 0.2f, ref Obj_Category[i]);
        }
        // Sources: reinforce lists non-upgraded cards from the current deck, revealed cards and
        // drop deck; mining lists only the drop deck; all other modes list all three. Example:
        // with the drop deck holding 4 cards and mining set, only those 4 are offered.
        if (!m_ReinforceCheck)
        {
            if (!m_MiningCheck)
            {
                AllList_AddList(GameMgr.Instance._CurDeck.CurCardList);
                AllList_AddList(GameMgr.Instance._CurDeck.ShowCardList);
                AllList_AddList(GameMgr.Instance._DropDeck.DropCardList);
            }
            else
            {
                AllList_AddList(GameMgr.Instance._DropDeck.DropCardList);
            }        
        }
        else
        {
            NoUpgrade_AddList(GameMgr.Instance._CurDeck.CurCardList);
            NoUpgrade_AddList(GameMgr.Instance._CurDeck.ShowCardList);
            NoUpgrade_AddList(GameMgr.Instance._DropDeck.DropCardList);
        }
        // The type filter has been applied by the calls above, so it is cleared here to keep it
        // from affecting the next view.
        if(m_TypeCheck == true)
        {
            m_TypeCheck = false;
        }
        BubbleSort(List_AllCards);
        SortAllList();
        ListViewShowUp(List_AllCards);
    }

    /// <summary>
    /// 카드가 타겟팅 되었을때 호출
    /// </summary>
    /// <param name="_card"></param>
    public void CardSet(Card _card)
    {
        if (m_CurDeckIndex == 1 && m_SelectCard == null)
        {
            StartCoroutine(DeleteCardSetC(_card));
        }
        else if (m_NormalCheck && m_SelectCard == null)
        {
            StartCoroutine(NormalCardSetC(_card));
        }
    }

    /// <summary>
    /// 카드 삭제 버튼 눌렀을 때
    /// </summary>
    public void CardDeleteBtn()
    {
        Obj_DeckCancelBtn.SetActive(false);
        if (m_CopyCheck && !m_DeleteBtnCheck)
        {
            m_CopyCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardCopyC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (m_SacrificeCheck && !m_DeleteBtnCheck)
        {
            m_SacrificeCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardSacrificeC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (m_ReinforceCheck && !m_DeleteBtnCheck)
        {
            m_ReinforceCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardReinForceC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (m_CardChangeCheck && !m_DeleteBtnCheck)
        {
            m_CardChangeCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardChangeC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (m_TrainingCheck && !m_DeleteBtnCheck)
        {
            m_TrainingCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardTrainingC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (m_MiningCheck && !m_DeleteBtnCheck)
        {
            m_MiningCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardMiningC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if(m_GraveCheck && !m_DeleteBtnCheck)
        {
            m_GraveCheck = false;
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardSavingC());
            Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        }
        else if (!m_DeleteBtnCheck)
        {
            m_DeleteBtnCheck = true;
            Btn_FadeImg.interactable = false;
            Timing.RunCoroutine(CardDeleteBtnC());
        }
    }

    /// <summary>
    /// Lifts the chosen card in pick mode: the highlight goes behind it, tabs, scrolling and every
    /// card collider are switched off, and the card tweens to the centre at scale 0.8. After the
    /// 0.3 second tween the title and confirm button appear and the backdrop becomes clickable.
    /// </summary>
    private IEnumerator DeleteCardSetC(Card _card)
    {
        Obj_DeckCancelBtn.SetActive(false);
        Tf_SelectFade.SetParent(_card.m_Tf);
        Tf_SelectFade.SetAsFirstSibling();
        Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        Img_SelectFade.gameObject.SetActive(true);
        m_ScrollRect.vertical = false;
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < List_AllCards.Count; i++)
        {
            List_AllCards[i].m_Collider.enabled = false;
        }
        _card.m_Tf.SetAsLastSibling();
        m_SelectCard = _card;
        Vec2_ReturnCardPos = _card.m_Tf.localPosition;
        if(m_ReinforceCheck)
        {
            // The y target subtracts the content's scroll offset so the card lands at the same
            // screen spot however far the list is scrolled. Example: content at y 400 gives a
            // local target y of -940. Reinforce uses x 720 instead of 960 to leave room for the
            // preview card.
            Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(720, -540 - Tf_Content.localPosition.y), 0.3f, ref _card.gobj);
        }
        else
        {
            Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref _card.gobj);
        }
        Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(0.8f, 0.8f), ref _card.gobj);
        yield return new WaitForSecondsRealtime(0.3f);
        Txt_Title.gameObject.SetActive(true);
        if (m_ReinforceCheck)
        {
            // Resets the preview, then loads the upgraded data for the selected card's index from
            // List_CardUpDB.
            m_DummyCard.InitCard(false);
            m_DummyCard.m_EternalAtk = 0;
            m_DummyCard.m_EternalHp = 0;

            m_DummyCard.m_Info.Index = m_SelectCard.m_Info.Index;
            m_DummyCard.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[m_SelectCard.m_Info.Index]);
            m_DummyCard.gameObject.SetActive(true);

            // Card index 29 copies the selected card's current Effect_ValueA into the preview.
            if (m_SelectCard.m_Info.Index == 29)
            {
                m_DummyCard.m_Info.Effect_ValueA = m_SelectCard.m_Info.Effect_ValueA;
                m_DummyCard.CardUpdate();
            }
            else if(m_SelectCard.m_Info.Index == 97)
            {
                // For card index 97 the preview gains the difference between the selected card's
                // Effect_ValueA and its base value in List_CardDB. Example: current 7, base 5, so
                // the preview value rises by 2.
                int _num = m_SelectCard.m_Info.Effect_ValueA - GameMgr.Instance._DeckMgr.List_CardDB[m_SelectCard.m_Info.Index].Effect_ValueA;
                m_DummyCard.m_Info.Effect_ValueA += _num;
                m_DummyCard.CardUpdate();
            }
            else if (m_SelectCard.m_Info.Type == CardType.Army)
            {
                // Army cards carry their permanent attack and health bonuses into the preview's
                // Effect_ValueA and Effect_ValueB.
                if (m_SelectCard.m_EternalAtk != 0 || m_SelectCard.m_EternalHp != 0)
                {
                    m_DummyCard.m_Info.Effect_ValueA += m_SelectCard.m_EternalAtk;
                    m_DummyCard.m_Info.Effect_ValueB += m_SelectCard.m_EternalHp;
                }
            }

            m_DummyCard.Refresh();
        }
        Tf_DeleteBtn.gameObject.SetActive(true);
        Btn_FadeImg.interactable = true;
    }
    
    /// <summary>
    /// Lifts a card in the plain browser: hides the close and cancel buttons, disables tabs,
    /// scrolling and colliders, tweens the card to the centre at full scale and then opens its
    /// tooltip.
    /// </summary>
    private IEnumerator NormalCardSetC(Card _card)
    {
        Obj_DeckCloseBtn.SetActive(false);
        Obj_DropDeckCloseBtn.SetActive(false);
        Obj_DeckCancelBtn.SetActive(false);
        Tf_SelectFade.SetParent(_card.m_Tf);
        Tf_SelectFade.SetAsFirstSibling();
        Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        Tf_SelectFade.localScale = new Vector3(1.5f, 2f, 1f);
        Img_SelectFade.gameObject.SetActive(true);
        m_ScrollRect.vertical = false;
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < List_AllCards.Count; i++)
        {
            List_AllCards[i].m_Collider.enabled = false;
        }
        _card.m_Tf.SetAsLastSibling();
        m_SelectCard = _card;
        Vec2_ReturnCardPos = _card.m_Tf.localPosition;
        if (m_ReinforceCheck)
        {
            Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(720, -540 - Tf_Content.localPosition.y), 0.3f, ref _card.gobj);
        }
        else
        {
            Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref _card.gobj);
        }
        Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(1f, 1f), ref _card.gobj);
        yield return new WaitForSecondsRealtime(0.3f);
        _card.m_ToolTipMgr.ToolTipActive(true);
        Btn_FadeImg.interactable = true;
    }

    /// <summary>
    /// Reverses a lift: hides tooltip, preview, title, highlight and confirm button, restores
    /// scrolling by the same 18-card rule, and tweens the card back to Vec2_ReturnCardPos at scale
    /// 0.5. Buttons, tabs and colliders come back only after the 0.3 second tween so nothing can be
    /// clicked mid-flight.
    /// </summary>
    private IEnumerator<float> CardPosBackC()
    {
        m_SelectCard.m_ToolTipMgr.ToolTipActive(false);
        if (m_ReinforceCheck)
        {
            m_DummyCard.gameObject.SetActive(false);
        }
        Txt_Title.gameObject.SetActive(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        if (List_AllCards.Count > 18)
        {
            m_ScrollRect.vertical = true;
        }
        else
        {
            m_ScrollRect.vertical = false;
        }
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(Vec2_ReturnCardPos, 0.3f, ref m_SelectCard.gobj);
        Func.Instance.cocos2d.ScaleTo_RT(0.3f, new Vector2(0.5f, 0.5f), ref m_SelectCard.gobj);
        float _tick = 0f;
        while(_tick < 0.3f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        // In the plain browser the close button for the opened deck returns; in pick mode
        // m_NormalCheck is false, so only the cancel button does.
        if(m_DeckIndex == 0)
        {
            Obj_DeckCloseBtn.SetActive(m_NormalCheck);
        }
        else if(m_DeckIndex == 1)
        {
            Obj_DropDeckCloseBtn.SetActive(m_NormalCheck);
        }
        Obj_DeckCancelBtn.SetActive(!m_NormalCheck);
        m_SelectCard = null;
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < List_AllCards.Count; i++)
        {
            List_AllCards[i].m_Collider.enabled = true;
        }
    }
    
    /// <summary>
    /// Opens the pick view over the revealed cards only, with a fixed button text instead of one
    /// from Txt_AllTrans. It sets m_ChangeCheck and slides the other tabs to x -900.
    /// </summary>
    public void SetChangeView()
    {
        Func.Instance.SetTimeScale(0f);
        GameMgr.Instance._CurDeck.List_CorCheck.Add(33);
        Txt_Btn.text = "선택완료";
        m_ChangeCheck = true;
        m_DeleteBtnCheck = false;
        GameMgr.Instance._CurDeck.AllLineCheck(CardLine.Off);
        m_DeckViewLock = true;
        Obj_ScrollRect.SetActive(true);
        GameMgr.Instance._CurDeck.transform.SetAsFirstSibling();
        m_CurDeckIndex = 1;
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(50);
        for (int i = 0; i < Tf_Category.Length; i++)
        {
            Tf_Category[i].gameObject.SetActive(true);
        }
        Func.Instance.cocos2d.FadeIn_RT(0.5f, 0.8f, ref Img_Fade);
        m_CorCategory[0] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-870f, Tf_Category[0].transform.localPosition.y), 0.2f, ref Obj_Category[0]);
        for (int i = 1; i < Obj_Category.Length; i++)
        {
            m_CorCategory[i] = Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-900f, Tf_Category[i].transform.localPosition.y), 0.2f, ref Obj_Category[i]);
        }
        AllList_AddList(GameMgr.Instance._CurDeck.ShowCardList);
        BubbleSort(List_AllCards);
        SortAllList();
        ListViewShowUp(List_AllCards);
    }
    
    // 카드 삭제
    private IEnumerator<float> CardDeleteBtnC()
    {
        Mat_DeleteFont.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        m_SelectCard.m_CardUI.Txt_CardDescript.material = Mat_DeleteFont;
        m_SelectCard.CardBurn_RT(0.75f, true);
        GameMgr.Instance._SfxMgr.PlaySfx(43);
        float _tick = 0f;
        while(_tick < 0.75f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        // Army cards lower the maximum population by the hero's m_GeneralValue when the leader is
        // General.
        if(m_SelectCard.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
        {
            GameMgr.Instance._PopUI.MaxPopUpdate(-GameMgr.Instance._HeroAbility.m_GeneralValue);
        }
        GameMgr.Instance._BuildingMgr.FortressUpdate();

        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        List_AllCards.Remove(m_SelectCard);
        GameMgr.Instance._CurDeck.DeleteCard(m_SelectCard, false);
        Tf_DeleteBtn.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);
        m_SelectCard.m_CardUI.Txt_CardDescript.material = null;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        ATT_CardDelete++;

        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        Log_Controller.Log("카드 삭제 발동");
        // Runs after the view is closed, with m_SelectCard still set, so any list that still
        // references the deleted card is cleaned; the field is nulled only afterwards.
        BugCardCheck(m_SelectCard);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        m_SelectCard = null;

        m_UseCheck = false;
    }
    
    // 카드 복사
    private IEnumerator<float> CardCopyC()
    {
        m_SelectCard.gameObject.SetActive(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        GameObject obj = (GameObject)Instantiate(m_SelectCard.gobj, new Vector3(0f, 0f, 0f), 
            Quaternion.Euler(0f, 0f, 0f), Tf_Content);
        Card card_obj = obj.GetComponent<Card>();
        obj.SetActive(true);
        // Non-upgraded copies take the base info; upgraded copies take the upgraded info and a new
        // ID. Permanent attack and health are copied in both cases.
        if(!m_SelectCard.m_Upgrade)
        {
            card_obj.SetInfo(m_SelectCard.m_Info);
        }
        else
        {
            card_obj.SetUpgradeInfo(m_SelectCard.m_Info);
            card_obj.SetNewID();
        }

        card_obj.m_EternalAtk = m_SelectCard.m_EternalAtk;
        card_obj.m_EternalHp = m_SelectCard.m_EternalHp;
        card_obj.Refresh();
        card_obj.m_TrailEffect.SetActive(false);
        card_obj.m_Tf.localRotation = Quaternion.Euler(0f, 0f, 0f);
        card_obj.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
        card_obj.m_Tf.position = new Vector3(0f, 0f, 0f);
        card_obj.m_Tf.localPosition = new Vector3(m_SelectCard.m_Tf.localPosition.x, m_SelectCard.m_Tf.localPosition.y, 0f);
        card_obj.m_CardUI.CardSetTransparent(0f);
        Txt_Title.gameObject.SetActive(false);
        m_CorCardSet = GameMgr.Instance._CurDeck.SendCraftCard(card_obj);
        // The view closes straight away while the send animation keeps running; the coroutine only
        // waits for that handle to finish.
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        Tf_DeleteBtn.gameObject.SetActive(false);
        m_SelectCard = null;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        m_UseCheck = false;

        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        while (Timing.IsRunning(m_CorCardSet))
        {
            yield return 0f;
        }
    }

    // 카드 제물
    private IEnumerator<float> CardSacrificeC()
    {
        Mat_DeleteFont.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        m_SelectCard.m_CardUI.Txt_CardDescript.material = Mat_DeleteFont;
        m_SelectCard.CardBurn_RT(0.75f, true);
        // Rarity is read before DeleteCard runs, while the card still holds its info.
        int rarity = m_SelectCard.m_Info.Rarity;
        GameMgr.Instance._SfxMgr.PlaySfx(43);
        float _tick = 0f;
        while (_tick < 0.75f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        if (m_SelectCard.m_Info.Type.Equals(CardType.Army) && SaveData.LeaderIndex == LeaderKind.General)
        {
            GameMgr.Instance._PopUI.MaxPopUpdate(-GameMgr.Instance._HeroAbility.m_GeneralValue);
        }
        GameMgr.Instance._BuildingMgr.FortressUpdate();

        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        List_AllCards.Remove(m_SelectCard);
        GameMgr.Instance._CurDeck.DeleteCard(m_SelectCard, false);
        Tf_DeleteBtn.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);
        m_SelectCard.m_CardUI.Txt_CardDescript.material = null;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        // Rarity 1 gives 30 gold, 2 a hero ability level, 3 five maximum population and 4 a random
        // advisor; any other rarity gives nothing.
        if(rarity == 1)
        {
            GameMgr.Instance._GoldUI.SetGoldValue(30, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
        }
        else if (rarity == 2)
        {
            GameMgr.Instance._HeroAbility.HeroAbilityLevelUp();
        }
        else if (rarity == 3)
        {
            GameMgr.Instance._PopUI.MaxPopUpdate(5);
        }
        else if (rarity == 4)
        {
            GameMgr.Instance._AdvisorUI.GetAllRandomAdvisor();
        }
        ATT_CardDelete++;
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Tf_SelectFade.localPosition = new Vector3(0f, 0f, 0f);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        Log_Controller.Log("카드 제물 발동");

        BugCardCheck(m_SelectCard);
        m_SelectCard = null;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        m_UseCheck = false;
    }
    
    // 카드 변화
    private IEnumerator<float> CardChangeC()
    {
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref m_SelectCard.gobj);
        m_DummyCard.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);
        float _tick = 0f;
        while(_tick < 0.3f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        m_CraftEffect.transform.position = m_SelectCard.transform.position;
        m_CraftEffect.transform.SetAsLastSibling();
        m_CraftEffect.PlayCardCraft();
        _tick = 0f;
        while(_tick < 0.3f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        int index = GameMgr.Instance._DeckMgr.GetRarityRandomIndex(3);
        m_SelectCard.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[index]);
        _tick = 0f;
        while (_tick < 1f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        m_CraftEffect.Exit();
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        m_SelectCard = null;
        ATT_CardUpgrade++;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        m_UseCheck = false;
    }

    // 카드 채굴
    private IEnumerator<float> CardMiningC()
    {
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref m_SelectCard.gobj);
        m_DummyCard.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);

        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        GameMgr.Instance._CurDeck.DropToShow(m_SelectCard);
        m_SelectCard = null;
        yield return 0f;
        m_UseCheck = false;
    }

    // 카드 저장
    private IEnumerator<float> CardSavingC()
    {
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref m_SelectCard.gobj);
        m_DummyCard.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);

        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        if (GameMgr.Instance._CurDeck.ShowCardList.Contains(m_SelectCard))
        {
            GameMgr.Instance._CurDeck.ShowCardList.Remove(m_SelectCard);
        }
        if (GameMgr.Instance._CurDeck.CurCardList.Contains(m_SelectCard))
        {
            GameMgr.Instance._CurDeck.CurCardList.Remove(m_SelectCard);
            GameMgr.Instance._CurDeck.CurDeckNumSet(-1);
        }
        if (GameMgr.Instance._CurDeck.ReadyCardList.Contains(m_SelectCard))
        {
            GameMgr.Instance._CurDeck.ReadyCardList.Remove(m_SelectCard);
        }
        if (GameMgr.Instance._DropDeck.DropCardList.Contains(m_SelectCard))
        {
            GameMgr.Instance._DropDeck.DropCardList.Remove(m_SelectCard);
            GameMgr.Instance._DropDeck.SetDropCardNum(-1);
        }
        m_DeckViewLock = false;
        CategoryReset();
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        m_Grave.List_Card.Add(m_SelectCard);
        m_SelectCard.m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
        GameObject _g = m_SelectCard.gameObject;
        // The curve's control point is the midpoint between card and building raised by 4 units,
        // giving an arc. The card spins -120 degrees when the building lies to its right,
        // otherwise +120.
        Vector3 _p2 = (m_Grave.m_Tf.position + m_SelectCard.m_Tf.position) * 0.5f;
        _p2 = new Vector3(_p2.x, _p2.y + 4f, 0f);

        m_SelectCard.m_TrailEffect.SetActive(true);

        m_CorCardSet = Func.Instance.cocos2d.BezierMove(0.5f, m_SelectCard.m_Tf.position, _p2, m_Grave.m_Tf.position, ref _g);
        Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.1f, 0.1f), ref _g);
        Func.Instance.cocos2d.RotationBy(0.4f, new Vector3(0, 0, (m_Grave.m_Tf.position.x - m_SelectCard.m_Tf.position.x > 0) ? -120 : 120), ref _g);
        
        // Revealed cards stay locked for the whole flight and are unlocked once the curve tween
        // has ended.
        GameMgr.Instance._CurDeck.ShowCardLock(true);

        while (Timing.IsRunning(m_CorCardSet))
        {
            yield return 0f;
        }
        
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        m_SelectCard.gameObject.SetActive(false);
        m_SelectCard.m_TrailEffect.SetActive(false);

        // The building keeps at most Effect_ValueA cards; past that the oldest (index 0) is taken
        // out and sent back through SendFishCard. Example: with a limit of 3, storing a fourth
        // card returns the first.
        if (m_Grave.List_Card.Count > m_Grave.m_CardInfo.Effect_ValueA)
        {
            Card _card = m_Grave.List_Card[0];
            m_Grave.List_Card.RemoveAt(0);
            _card.gameObject.SetActive(true);
            List<Card> List_Temp = new List<Card>();
            List_Temp.Add(_card);
            GameMgr.Instance._CurDeck.SendFishCard(List_Temp, 2, false);
        }
        m_SelectCard = null;
        m_UseCheck = false;
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        // Clearing m_Grave means each grave action needs the caller to set the building again.
        m_Grave = null;
    }

    // 카드 훈련
    private IEnumerator<float> CardTrainingC()
    {
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref m_SelectCard.gobj);
        m_DummyCard.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);

        float _tick = 0f;
        while (_tick < 0.3f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Obj_UpgradeEft.gameObject.SetActive(true);
        _tick = 0f;
        GameMgr.Instance._SfxMgr.PlaySfx(46);

        while (_tick < 1f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        m_SelectCard.m_EternalAtk += m_TrainAtk;
        m_SelectCard.m_EternalHp += m_TrainHp;
        m_TrainAtk = 0;
        m_TrainHp = 0;
        m_SelectCard.Refresh();
        _tick = 0f;
        while (_tick < 1.5f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Obj_UpgradeEft.gameObject.SetActive(false);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        m_SelectCard = null;
        ATT_CardUpgrade++;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        m_UseCheck = false;
    }

    // 카드 강화
    private IEnumerator<float> CardReinForceC()
    {
        Tf_DeleteBtn.gameObject.SetActive(false);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(960, -540 - Tf_Content.localPosition.y), 0.3f, ref m_SelectCard.gobj);
        m_DummyCard.gameObject.SetActive(false);
        Txt_Title.gameObject.SetActive(false);

        float _tick = 0f;
        while (_tick < 0.3f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Obj_UpgradeEft.gameObject.SetActive(true);
        _tick = 0f;
        GameMgr.Instance._SfxMgr.PlaySfx(46);

        while (_tick < 1f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        m_SelectCard.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[m_SelectCard.m_Info.Index]);
        _tick = 0f;
        while (_tick < 1.5f)
        {
            _tick += Time.unscaledDeltaTime;
            yield return 0f;
        }
        Obj_UpgradeEft.gameObject.SetActive(false);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        m_SelectCard = null;
        ATT_CardUpgrade++;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
        m_UseCheck = false;
    }

    /// <summary>
    /// 이미지 버튼
    /// </summary>
    public void FadeImgBtn()
    {
        if(m_CurDeckIndex == 1)
        {
            Timing.KillCoroutines(m_CorCardSet);
            m_CorCardSet = Timing.RunCoroutine(CardPosBackC());
            Btn_FadeImg.interactable = false;
        }
        else if (m_NormalCheck)
        {
            Timing.KillCoroutines(m_CorCardSet);
            m_CorCardSet = Timing.RunCoroutine(CardPosBackC());
            Btn_FadeImg.interactable = false;
        }
    }

    /// <summary>
    /// 덱뷰가 열려있으면 작동 X 아니면 뒤로가기
    /// </summary>
    public bool IsActive()
    {
        if (Obj_ScrollRect.activeSelf && m_SelectCard == null)
        {
            if (Obj_DeckCancelBtn.activeSelf)
            {
                CancelBtn();
                return true;
            }
            else if (Obj_DropDeckCloseBtn.activeSelf || Obj_DeckCloseBtn.activeSelf)
            {
                DeckViewOff();
                return true;
            }
            return false;
        }
        else if (Obj_ScrollRect.activeSelf && m_SelectCard != null)
        {
            if (Img_SelectFade.gameObject.activeSelf && Btn_FadeImg.interactable)
            {
                FadeImgBtn();
                return true;
            }
            return false;
        }

        return false;
    }

    /// <summary>
    /// Leaves pick mode without acting: clears every mode flag, the confirm guard and m_UseCheck,
    /// then runs the same closing steps as the action coroutines and removes marker 33.
    /// </summary>
    public void CancelBtn()
    {
        m_CardChangeCheck = m_TrainingCheck = m_MiningCheck = m_SacrificeCheck = m_CopyCheck = m_ReinforceCheck = m_ChangeCheck = m_DeleteBtnCheck = m_GraveCheck = false;
        Obj_DeckCancelBtn.SetActive(false);
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        m_SelectCard = null;
        m_UseCheck = false;
        m_DeckViewLock = false;
        CategoryReset();
        GameMgr.Instance._ScreenScroll.ScreenUnlock(50);
        Img_Fade.color = new Color(Img_Fade.color.r, Img_Fade.color.g, Img_Fade.color.b, 0f);
        CurDeckBack();
        DropDeckBack();
        GameMgr.Instance._CurDeck.SetCardPosNow(true);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        Img_SelectFade.gameObject.SetActive(false);
        Tf_SelectFade.SetParent(Tf_Content);
        Obj_ScrollRect.SetActive(false);
        ListClear();
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(33);
    }
    /// <summary>
    /// Removes the given card from the revealed, current, ready and drop lists, logging a warning
    /// for each list that still held it; the deck counters are left unchanged.
    /// </summary>
    public void BugCardCheck(Card _card)
    {
        if (GameMgr.Instance._CurDeck.ShowCardList.Contains(_card))
        {
            GameMgr.Instance._CurDeck.ShowCardList.Remove(_card);
            Log_Controller.Log("Warning : BugCardCheck 작동");
        }
        if (GameMgr.Instance._CurDeck.CurCardList.Contains(_card))
        {
            GameMgr.Instance._CurDeck.CurCardList.Remove(_card);
            Log_Controller.Log("Warning : BugCardCheck 작동");
        }
        if (GameMgr.Instance._CurDeck.ReadyCardList.Contains(_card))
        {
            GameMgr.Instance._CurDeck.ReadyCardList.Remove(_card);
            Log_Controller.Log("Warning : BugCardCheck 작동");
        }
        if (GameMgr.Instance._DropDeck.DropCardList.Contains(_card))
        {
            GameMgr.Instance._DropDeck.DropCardList.Remove(_card);
            Log_Controller.Log("Warning : BugCardCheck 작동");
        }
    }
}
