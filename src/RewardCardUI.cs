/*
 * Shows a pick-one card reward panel and runs the pick or skip animation. The two SetCard
 * overloads only set mode flags: a rarity of 100 or more, or a card type filter with an optional
 * upgrade and card count. Both then start SetCardC, which waits until List_CorCheck is empty and
 * no swap draw or deck view is active. It then sets the time scale to zero, draws distinct card
 * indices into m_Cardindex and lays out that many cards. CardBtn starts GetCardC, which adds the
 * chosen card to the deck and flies it away while the rest fade. SkipBtn fades all of them. Each
 * of these two coroutines restores SaveTimeScale and keeps its own id in List_CorCheck until the
 * panel closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;
public class RewardCardUI : MonoBehaviour
{
    [SerializeField]
    private Image Img_Fade;
    [SerializeField]
    private GameObject Obj_Title;
    [SerializeField]
    public Card[] m_Card;
    [SerializeField]
    private GameObject Obj_SkipBtn;
    [SerializeField]
    private Material[] Mat_Font;
    /// <summary>
    /// Database indices of the offered cards, read again by GetCardC; four entries match the
    /// largest count the advisor check gives.
    /// </summary>
    int[] m_Cardindex = new int[4];
    private CoroutineHandle[] _corFade;
    private CoroutineHandle _corCard;
    /// <summary>
    /// Set when rarity is 100 or more; the cards are then drawn with GetRarityRandomIndex(3)
    /// whatever the rarity passed in.
    /// </summary>
    private bool m_RarityCheck;
    private bool m_Upgrade;
    private bool m_CardTypeCheck;
    private CardType m_CardType;

    /// <summary>
    /// General reward; for example, rarity 120 sets m_RarityCheck, while 50 draws by rarity 50. The
    /// card count comes from the advisor check (card_num -1).
    /// </summary>
    public void SetCard(int rarity)
    {
        m_Upgrade = false;
        m_CardTypeCheck = false;
        if (rarity >= 100)
        {
            m_RarityCheck = true;
        }
        else
        {
            m_RarityCheck = false;
        }

        _corCard = Timing.RunCoroutine(SetCardC(rarity, -1));
        
    }

    /// <summary>
    /// Typed reward; card_num fixes the count, and CardType.None falls back to a plain rarity draw.
    /// </summary>
    public void SetCard(CardType type, bool upgrade, int rarity, int card_num)
    {
        m_RarityCheck = false;
        m_Upgrade = upgrade;
        m_CardTypeCheck = true;
        m_CardType = type;
        _corCard = Timing.RunCoroutine(SetCardC(rarity, card_num));
    }
    private IEnumerator<float> SetCardC(int rarity, int card_num)
    {
        while (GameMgr.Instance._CurDeck.List_CorCheck.Count != 0 || (GameMgr.Instance._CurDeck.m_CurDeckState == CurDeckState.SwapDraw || GameMgr.Instance._DeckViewMgr.m_UseCheck))
        {
            yield return 0f;
        }
        gameObject.SetActive(true);
        GameMgr.Instance._CurDeck.ShowCardLock(true);

        Func.Instance.SetTimeScale(0f);
        Img_Fade.enabled = true;
        Obj_Title.SetActive(true);
        Obj_SkipBtn.SetActive(true);

        // The Adventure advisor gives 4 cards, otherwise 3; a card_num other than -1 replaces
        // either.
        int number = GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Adventure) ? 4 : 3;
        if (card_num != -1)
        {
            number = card_num;
        }
        for (int cardnum = 0; cardnum < number; cardnum++)
        {


            if (m_RarityCheck == false)
            {
                if (m_CardTypeCheck && m_CardType != CardType.None)
                {
                    m_Cardindex[cardnum] = GameMgr.Instance._DeckMgr.GetRaritySelectTypeIndex(m_CardType, rarity);
                }
                else
                {
                    m_Cardindex[cardnum] = GameMgr.Instance._DeckMgr.GetRarityCardIndex(rarity);
                }
            }
            else
            {
                m_Cardindex[cardnum] = GameMgr.Instance._DeckMgr.GetRarityRandomIndex(3);
            }
            // A draw equal to an earlier slot steps cardnum back, so the loop's increment redraws
            // the same slot. For example, if slot 2 repeats slot 0, cardnum goes to 1, then back
            // to 2, and slot 2 is drawn again.
            if (cardnum > 0)
            {
                for (int a = 0; a < cardnum; a++)
                {
                    if (m_Cardindex[a] == m_Cardindex[cardnum])
                    {
                        cardnum--;
                        break;
                    }
                }
            }
        }

        // Every card is hidden first so that slots beyond number stay hidden.
        for(int a = 0; a< m_Card.Length; a++)
        {
            m_Card[a].gameObject.SetActive(false);
        }

        for (int z = 0; z < number; z++)
        {
            Mat_Font[z].SetColor("_Color", new Color(1f, 1f, 1f, 1f));
            m_Card[z].m_CardUI.CardAlphaReset();
            m_Card[z].m_Outline.gameObject.SetActive(false);
            if (m_Upgrade)
            {
                // m_Upgrade picks the upgraded card table; GetCardC passes the same flag to
                // AddCardDelay so that the added card matches.
                m_Card[z].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[m_Cardindex[z]]);
            }
            else
            {
                m_Card[z].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[m_Cardindex[z]]);
            }
            m_Card[z].m_CardUI.Txt_CardDescript.material = Mat_Font[z];
            m_Card[z].gobj.SetActive(true);
            // x positions: 2 cards at -200 and 200, 3 at -500, 0 and 500, 4 at -600, -200, 200 and
            // 600; other counts keep their old positions.
            if (number == 2)
            {
                m_Card[z].m_Tf.localPosition = new Vector3(-200 + 400 * z, 0, 0);
            }
            else if (number == 3)
            {
                m_Card[z].m_Tf.localPosition = new Vector3(500 * (z - 1), 0, 0);
            }
            else if(number == 4)
            {
                m_Card[z].m_Tf.localPosition = new Vector3(-600 + 400 * z, 0 , 0);
            }
            m_Card[z].m_Tf.localRotation = Quaternion.identity;
            m_Card[z].m_Tf.localScale = new Vector3(0.8f, 0.8f);
            m_Card[z].RewardCheck = true;
        }
    }
    /// <summary>
    /// Acts only while the title is showing, so a second click after the panel closes does nothing;
    /// the outline loop recomputes the count from the advisor rather than reusing SetCardC's count.
    /// </summary>
    public void CardBtn(int index)
    {

        if (Obj_Title.activeSelf)
        {
            GameMgr.Instance._CurDeck.ShowCardLock(false);
            int number = GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Adventure) ? 4 : 3;
            for (int a = 0; a < number; a++)
            {
                m_Card[a].m_Outline.gameObject.SetActive(false);
                m_Card[a].RewardCheck = false;
            }
            Img_Fade.enabled = false;
            Obj_Title.SetActive(false);
            Obj_SkipBtn.SetActive(false);
            Timing.RunCoroutine(GetCardC(index));
        }
    }

    /// <summary>
    /// Steps: the other cards fade over 0.7 s, the chosen card moves for 0.3 s, then rotates,
    /// follows a bezier path toward the lower left and shrinks to zero over 0.5 s inside a 0.7 s
    /// wait; id 36 stays in List_CorCheck the whole time.
    /// </summary>
    private IEnumerator<float> GetCardC(int index)
    {
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        GameMgr.Instance._CurDeck.List_CorCheck.Add(36);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(20);
        GameMgr.Instance._SfxMgr.PlaySfx(11);
        GameMgr.Instance._CurDeck.AddCardDelay(m_Cardindex[index], m_Upgrade);
        // Every slot except the chosen one fades, including slots that were never shown for this
        // reward.
        for (int a = 0; a < m_Card.Length; a++)
        {
            if (a != index)
            {
                m_Card[a].CardFadeOut(0.7f);
            }
        }
        m_Card[index].m_ToolTipMgr.ToolTipActive(false);
        yield return Timing.WaitForSeconds(0.7f);
        GameMgr.Instance.UI_Interaction = true;
        m_Card[index].m_TrailEffect.SetActive(true);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0, 0), 0.3f, ref m_Card[index].gobj);
        yield return Timing.WaitForSeconds(0.3f);
        GameMgr.Instance._SfxMgr.PlaySfx(41);
        Func.Instance.cocos2d.RotationBy(0.5f, new Vector3(0f, 0f, 179), ref m_Card[index].gobj);
        Func.Instance.cocos2d.BezierMoveLocal(0.5f, m_Card[index].m_Tf.localPosition, new Vector3(-700f, 370f, m_Card[index].m_Tf.localPosition.z), new Vector3(-870f, -470f, m_Card[index].m_Tf.localPosition.z),
            ref m_Card[index].gobj);
        Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0f, 0f), ref m_Card[index].gobj);
        yield return Timing.WaitForSeconds(0.7f);
        m_Card[index].m_TrailEffect.SetActive(false);
        for (int a = 0; a < m_Card.Length; a++)
        {
            m_Card[a].gameObject.SetActive(false);
            // Alpha is reset on the non-chosen cards so they appear opaque next time; the chosen
            // card is hidden here.
            if (a != index)
            {
                m_Card[a].m_CardUI.CardAlphaReset();
            }

        }
        gameObject.SetActive(false);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(36);
    }

    public void SkipBtn()
    {
        Timing.RunCoroutine(SkipBtnC());
    }
    /// <summary>
    /// Uses id 37 in List_CorCheck and fades the cards over 0.45 s; the 0.51 s wait outlasts the
    /// fade before the cards are deactivated.
    /// </summary>
    private IEnumerator<float> SkipBtnC()
    {
        GameMgr.Instance._CurDeck.List_CorCheck.Add(37);
        GameMgr.Instance._ScreenScroll.ScreenUnlock(20);
        int num = GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Adventure) ? 4 : 3;
        for (int a = 0; a < num; a++)
        {
            m_Card[a].m_Outline.gameObject.SetActive(false);
            m_Card[a].RewardCheck = false;
            m_Card[a].CardFadeOut(0.45f);
        }
        Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
        Img_Fade.enabled = false;
        Obj_Title.SetActive(false);
        Obj_SkipBtn.SetActive(false);
        yield return Timing.WaitForSeconds(0.51f);
        for (int a = 0; a < num; a++)
        {
            m_Card[a].gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
        GameMgr.Instance._CurDeck.ShowCardLock(false);
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(37);
        GameMgr.Instance.UI_Interaction = true;
    }
    private void OnDestroy()
    {
        // Only the SetCardC coroutine handle is kept, so only it is stopped here.
        Timing.KillCoroutines(_corCard);
    }
}
