/*
 * Shows three cards on a panel and, when asked, animates them off toward a corner before adding
 * matching cards to the current deck. InitExtendUI gives the cards the database entries 3, 3 and
 * 18 and lays them out hidden in a row. SendExtendCard reveals them with trails and starts a MEC
 * coroutine. That coroutine waits until the current deck is idle, holds the marker 35 in its
 * List_CorCheck while it runs, and resets the layout at the end.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class ExtendUI : MonoBehaviour
{
    [SerializeField]
    Card[] m_Card;//연장, 연장, 쟁기

    private void Start()
    {
        InitExtendUI();
    }
    public void InitExtendUI()
    {
        // Only card 0's index is tested, so all three SetInfo calls run together or not at all.
        if (m_Card[0].m_Info.Index != 3)
        {
            //카드 정보 입력
            m_Card[0].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[3]);
            m_Card[1].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[3]);
            m_Card[2].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[18]);
        }
     

        for (int i = 0; i < m_Card.Length; ++i)
        {
            m_Card[i].InitCard(false);
            m_Card[i].gobj.SetActive(false);
            m_Card[i].m_Tf.localScale = new Vector3(.64f, .64f, 1f);
            m_Card[i].m_Tf.localRotation = Quaternion.identity;
            // A spacing of 150 puts the three cards at x = -150, 0 and 150.
            m_Card[i].m_Tf.localPosition = new Vector3(-150 + (i * 150), 0, 0);
        }
    }

    public void SendExtendCard()
    {
        for (int i = 0; i < m_Card.Length; ++i)
        {
            m_Card[i].gobj.SetActive(true);
            m_Card[i].m_TrailEffect.SetActive(true);
        }

        Timing.RunCoroutine(SendExtendCardC());
    }

    IEnumerator<float> SendExtendCardC()
    {
        // Polls every frame until List_CorCheck is empty and the deck isn't in SwapDraw, so the
        // sequence starts only when both tests pass.
        while (GameMgr.Instance._CurDeck.List_CorCheck.Count != 0 ||
            GameMgr.Instance._CurDeck.m_CurDeckState == CurDeckState.SwapDraw)
        {
            yield return 0f;
        }
        // The marker stays in the list until the last line, so any code polling this list waits;
        // it must be removed with the same value.
        GameMgr.Instance._CurDeck.List_CorCheck.Add(35);

        //연장 앞에, 쟁기 뒤에
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(-50, 0), .3f, ref m_Card[0].gobj);
        Func.Instance.cocos2d.MoveByLocal_RT(new Vector2(50, 0), .3f, ref m_Card[2].gobj);

        yield return Timing.WaitForSeconds(.3f);

        for (int i = 0; i < m_Card.Length; ++i)
        {
            Func.Instance.cocos2d.RotationBy_RT(.5f, new Vector3(0, 0, 179), ref m_Card[i].gobj);
            // Over 0.5 s each card follows a curve from where it is, through (-700, 370) to (-870,
            // -470), while turning 179 degrees and shrinking to zero.
            Func.Instance.cocos2d.BezierMoveLocal_RT(.5f, m_Card[i].m_Tf.localPosition, new Vector3(-700, 370, m_Card[i].m_Tf.localPosition.z), new Vector3(-870, -470, m_Card[i].m_Tf.localPosition.z), ref m_Card[i].gobj);
            Func.Instance.cocos2d.ScaleTo_RT(.5f, new Vector2(0, 0), ref m_Card[i].gobj);
        }

        yield return Timing.WaitForSeconds(.5f);

        // These ids must match the ones InitExtendUI assigns (3, 3, 18).
        GameMgr.Instance._CurDeck.AddCard(3);
        GameMgr.Instance._CurDeck.AddCard(3);
        GameMgr.Instance._CurDeck.AddCard(18);

        yield return Timing.WaitForSeconds(.2f);

        for (int i = 0; i < m_Card.Length; ++i)
        {
            m_Card[i].m_TrailEffect.SetActive(false);
        }

        // This restores the scale, rotation and position the tweens changed and hides the cards
        // before the marker is released.
        InitExtendUI();
        GameMgr.Instance._CurDeck.List_CorCheck.Remove(35);
    }
}
