/*
 * Shows a card-choice overlay built on MEC coroutines. CardChoiceActive starts a coroutine that
 * waits until the current deck is idle and time is running, then pauses time, locks screen scroll
 * and UI interaction, and lays out as many cards as requested, capped by the deck's current hand.
 * Clicks toggle a green outline and record deck positions up to a selection limit, while pointer
 * enter and exit scale cards. OKBtn restores time, scroll and interaction, hides the overlay and
 * passes any chosen positions to the deck to draw.
 */
using MEC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardDraw_UI : MonoBehaviour
{
    [SerializeField] Image Img_Fade;

    [SerializeField] public Card[] m_Card;

    CoroutineHandle _corhandle;
    int m_max;
    /// <summary>
    /// Maps each shown card slot to that card's position in CurCardList; it holds five entries.
    /// </summary>
    int[] m_CurIdx = new int[5];

    List<int> List_DrawIdx = new List<int>();

    public void CardChoiceActive(int max, int num)
    {
        // A zero max returns before the coroutine starts, so nothing is paused or locked.
        if (max == 0)
        {
            return;
        }

        _corhandle = Timing.RunCoroutine(CardChoiceActiveC(max, num));       
    }

    IEnumerator<float> CardChoiceActiveC(int max, int num)
    {
        // Waits one frame at a time while CorCheck is false, SwapDrawCheck is true or time is
        // paused.
        while (!GameMgr.Instance._CurDeck.CorCheck()
            || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale == 0)
        {
            yield return 0.0f;
        }

        // Clamps max to the cards in hand: asking for 3 with 2 in hand shows 2.
        if (GameMgr.Instance._CurDeck.CurCardList.Count < max)
        {
            max = GameMgr.Instance._CurDeck.CurCardList.Count;
        }

        if (max != 0)
        {
            GameMgr.Instance._ScreenScroll.ScreenScrollLock(95);
            Func.Instance.SetTimeScale(0f);
            GameMgr.Instance.UI_Interaction = false;

            gameObject.SetActive(true);

            Img_Fade.raycastTarget = true;

            int _cardidx = 0;
            List_DrawIdx.Clear();
            // num is the selection limit, separate from max, the number of cards shown.
            m_max = num;

            for (int i = 0; i < m_Card.Length; i++)
            {
                // Caches the GameObject and Transform the first time each card is used.
                if (m_Card[i].gobj == null)
                {
                    m_Card[i].gobj = m_Card[i].gameObject;
                    m_Card[i].m_Tf = m_Card[i].transform;
                }


                m_Card[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < max; i++)
            {
                m_Card[i].m_CardUI.CardAlphaReset();

                m_Card[i].m_Outline.gameObject.SetActive(false);

                _cardidx = GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Index;
                m_CurIdx[i] = GameMgr.Instance._CurDeck.CurCardList.IndexOf(GameMgr.Instance._CurDeck.CurCardList[i]);
                    
                m_Card[i].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[_cardidx]);

                m_Card[i].gameObject.SetActive(true);

                m_Card[i].m_Tf.localScale = new Vector3(0.8f, 0.8f, 1);

                if(max == 1)
                {
                    m_Card[i].m_Tf.localPosition = new Vector3(0, 0, 0);
                }
                else if(max == 2)
                {
                    m_Card[i].m_Tf.localPosition = new Vector3(-300 + (i * 600), 0, 0);
                }
                else if(max == 3)
                {
                    // Three cards sit at x = -500, 0, 500; four cards sit at -600, -200, 200, 600.
                    m_Card[i].m_Tf.localPosition = new Vector3((i-1) * (500), 0, 0);
                }
                else if(max == 4)
                {
                    m_Card[i].m_Tf.localPosition = new Vector3(-600 + (400 * (i)), 0, 0);
                }
            }
        }
    }

    public void CardPointerEnter(Int32 num)
    {
        m_Card[num].m_Tf.localScale = new Vector3(1, 1, 1);
    }

    public void CardPointerClick(Int32 num)
    {
        // Selects only while the outline is hidden and the limit is not reached. Any other click
        // goes to the else branch, so a click on an unselected card at the limit just hides its
        // already hidden outline.
        if (m_Card[num].m_Outline.gameObject.activeSelf != true
            && m_max > List_DrawIdx.Count )
        {
            List_DrawIdx.Add(m_CurIdx[num]);

            m_Card[num].m_Outline.speed = 1;
            m_Card[num].m_Outline.gameObject.SetActive(true);
            m_Card[num].m_Outline.Play("Green");
        }
        else
        {
            List_DrawIdx.Remove(m_CurIdx[num]);
            m_Card[num].m_Outline.gameObject.SetActive(false);         
        }
    }

    public void CardPointerExit(Int32 num)
    {
        m_Card[num].m_Tf.localScale = new Vector3(0.8f, 0.8f, 1);
    }

    public void OKBtn()
    {
        GameMgr.Instance._ScreenScroll.ScreenUnlock(95);
        Func.Instance.SetTimeScale(1f);
        GameMgr.Instance.UI_Interaction = true;

        for (int i = 0; i < m_Card.Length; i++)
        {
            m_Card[i].gameObject.SetActive(false);
            m_Card[i].m_Outline.gameObject.SetActive(false);
        }

        Img_Fade.raycastTarget = false;

        gameObject.SetActive(false);

        // Cleanup runs before this check, so closing with nothing selected still restores the
        // game.
        if (List_DrawIdx.Count == 0)
        {
            return ;
        }

        
            GameMgr.Instance._CurDeck.MakeReadyList(List_DrawIdx);
            GameMgr.Instance._CurDeck.DrawReadyCard();       
       
    }
}
