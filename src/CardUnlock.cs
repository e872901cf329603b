/*
 * Shows an unlock screen for a list of card database indices. UnlockViewInit resets the overlay
 * and button to transparent, fills one Card slot per index, and adds a screen position per card to
 * List_CardPos. It then starts ShowUnlockViewC. That coroutine fades in the background, title and
 * icon, then places and scales in one card per stored position. It enables the card animators with
 * a looping sound, and six seconds later hides the trails and reveals the button. OK_Btn, tied to
 * that button, stops every MEC coroutine and loads the title scene once.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 카드 해금 클래스
/// </summary>
public class CardUnlock : MonoBehaviour
{
    [SerializeField] private Image Img_Icon;
    [SerializeField] private Image Img_Fade;
    [SerializeField] private Text Txt_Title;
    [SerializeField] private Image Img_Button;
    [SerializeField] private Text Txt_Button;
    [SerializeField] private Card[] m_Card;
    [SerializeField] private Animator[] m_CardAnimator;
    List<Vector3> List_CardPos = new List<Vector3>();
    private bool m_SceneLoadCheck;
    public void UnlockViewInit(List<int> _list)
    {
        // Only the first 0 entry is taken out, and the caller's own list is changed.
        if (_list.Contains(0))
        {
            _list.Remove(0);
        }
        m_SceneLoadCheck = false;
        Img_Icon.color = Collector.Color_Transparent;
        Img_Fade.color = Func.Instance._collector.GetNoAlphaColor(Img_Fade.color);
        Txt_Title.color = Collector.Color_Transparent;
        Img_Button.color = Collector.Color_Transparent;
        Txt_Button.color = Collector.Color_Transparent;
        // Every slot starts inactive, scaled to zero and with its animator off, so ScaleTo later
        // grows each card from nothing; m_CardAnimator needs at least as many entries as m_Card.
        for (int i = 0; i < m_Card.Length; ++i)
        {
            m_Card[i].gameObject.SetActive(false);
            m_Card[i].transform.localScale = new Vector3(0f, 0f, 1f);
            m_CardAnimator[i].enabled = false;
            m_Card[i].m_TrailEffect.SetActive(true);
        }
        // Slots are filled in list order, so the list can hold at most m_Card.Length indices.
        for (int i = 0; i < _list.Count; ++i)
        {
            m_Card[i].gameObject.SetActive(true);
            //특정 카드 강제 고정
            m_Card[i].FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[_list[i]]);
        }
        //카드 갯수 카운트
        if(_list.Count == 4)
        {
            // Layouts exist only for 3, 4, 6, 7 and 8 cards; any other count adds no position, so
            // the coroutine places no card. With 7, the top row at y 165 gets x -600, -200, 200,
            // 600 and the bottom row at y -215 gets x -400, 0, 400.
            for(int i =0; i < 4; ++i)
            {
                List_CardPos.Add(new Vector3(-600 + i * 400, 0f, 0f));
            }
        }
        else if(_list.Count == 3)
        {
            for (int i = 0; i < 3; ++i)
            {
                List_CardPos.Add(new Vector3(-400 + i * 400, 0f, 0f));
            }
        }
        else if (_list.Count == 6)
        {
            for (int i = 0; i < 3; ++i)
            {
                List_CardPos.Add(new Vector3(-400 + i * 400, 165f, 0f));
            }
            for (int i = 0; i < 3; ++i)
            {
                List_CardPos.Add(new Vector3(-400 + i * 400, -215f, 0f));
            }
        }
        else if (_list.Count == 7)
        {
            for (int i = 0; i < 4; ++i)
            {
                List_CardPos.Add(new Vector3(-600 + i * 400, 165f, 0f));
            }
            for (int i = 0; i < 3; ++i)
            {
                List_CardPos.Add(new Vector3(-400 + i * 400, -215f, 0f));
            }
        }
        else if (_list.Count == 8)
        {
            for (int i = 0; i < 4; ++i)
            {
                List_CardPos.Add(new Vector3(-600 + i * 400, 165f, 0f));
            }
            for (int i = 0; i < 4; ++i)
            {
                List_CardPos.Add(new Vector3(-600 + i * 400, -215f, 0f));
            }
        }
        gameObject.SetActive(true);
        Timing.RunCoroutine(ShowUnlockViewC());
    }

    IEnumerator<float> ShowUnlockViewC()
    {
        Func.Instance.cocos2d.FadeIn(2f, 1f, ref Img_Fade);
        yield return Timing.WaitForSeconds(2f);
        Func.Instance.cocos2d.FadeIn(0.5f, 1f, ref Txt_Title);
        Func.Instance.cocos2d.FadeIn(0.5f, 1f, ref Img_Icon);
        yield return Timing.WaitForSeconds(0.5f);
        for (int i = 0; i < List_CardPos.Count; ++i)
        {
            m_Card[i].m_Tf.localPosition = List_CardPos[i];
            // One-row layouts of up to four cards grow to 0.8 scale, while the two-row layouts of
            // five or more grow to 0.6.
            if(List_CardPos.Count < 5)
            {
                Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.8f, 0.8f), ref m_Card[i].gobj);
            }
            else
            {
                Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(0.6f, 0.6f), ref m_Card[i].gobj);
            }
            // Cards start 0.1 s apart, so with 8 cards the last one begins 0.7 s after the first.
            yield return Timing.WaitForSeconds(0.1f);
        }
        yield return Timing.WaitForSeconds(0.5f);
        for (int i = 0; i < List_CardPos.Count; ++i)
        {
            m_CardAnimator[i].enabled = true;
        }
        GameMgr.Instance._SfxMgr.PlaySfx((int)e_SfxSound_Index.UnLockLoop);
        yield return Timing.WaitForSeconds(6f);
        for (int i = 0; i < List_CardPos.Count; ++i)
        {
            m_Card[i].m_TrailEffect.SetActive(false);
        }
        Func.Instance.cocos2d.FadeIn(0.3f, 1f, ref Img_Button);
        Func.Instance.cocos2d.FadeIn(0.3f, 1f, ref Txt_Button);
            yield return Timing.WaitForSeconds(0.4f);
        // The button takes clicks only after its fade wait; for three cards that is 2 + 0.5 + 0.3
        // + 0.5 + 6 + 0.4 = 9.7 s after the sequence starts.
        Img_Button.raycastTarget = true;
    }

    public void OK_Btn()
    {
        // m_SceneLoadCheck is cleared in UnlockViewInit, so repeated presses load the scene only
        // once. KillCoroutines with no handle stops every MEC coroutine, so none keeps running
        // into the scene change.
        if(m_SceneLoadCheck == false)
        {
            m_SceneLoadCheck = true;
            Timing.KillCoroutines();
            SceneManager.LoadScene("TitleScene");
        }
    }
}
