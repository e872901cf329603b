/*
 * Plays a credits sequence and lets the player skip into the game-over result. SetCreditUI makes
 * the fade, logo, button and button text transparent, blocks button clicks and starts
 * SetCreditUIC, keeping its handle in _corhandle2. The coroutine fades in the overlay and then the
 * logo, one second each. It then starts an 80-second move of Obj_Credit kept in _corhandle and
 * fades in the button, which becomes clickable a second later. SkipBtn kills both handles before
 * passing control to the game-over UI.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;
using UnityEngine.UI;

public class CreditUI : MonoBehaviour
{
    [SerializeField] private Image Img_Fade;
    [SerializeField] private Image Img_Logo;
    [SerializeField] private Image Img_Btn;
    [SerializeField] private Text Txt_Btn;
    [SerializeField] private GameObject Obj_Credit;
    
    CoroutineHandle _corhandle;
    CoroutineHandle _corhandle2;
    public void SetCreditUI()
    {
        Img_Fade.color = new Color(0f, 0f, 0f, 0f);
        Img_Logo.color = new Color(1f, 1f, 1f, 0f);
        Img_Btn.color = new Color(Img_Btn.color.r, Img_Btn.color.g, Img_Btn.color.b, 0f);
        Txt_Btn.color = new Color(Txt_Btn.color.r, Txt_Btn.color.g, Txt_Btn.color.b, 0f);
        Img_Btn.raycastTarget = false;
        gameObject.SetActive(true);
        _corhandle2 = Timing.RunCoroutine(SetCreditUIC());
    }

    IEnumerator<float> SetCreditUIC()
    {
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Fade);
        yield return Timing.WaitForSeconds(1f);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Logo);
        yield return Timing.WaitForSeconds(1f);
        _corhandle = Func.Instance.cocos2d.MoveByLocal(new Vector2(Obj_Credit.transform.localPosition.x, 5000f), 80f, ref Obj_Credit);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_Btn);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Txt_Btn);
        yield return Timing.WaitForSeconds(1f);
        Img_Btn.raycastTarget = true;
    }

    public void FadeImgMouseDown()
    {
    }

    public void FadeImgMouseUp()
    {
    }

    public void SkipBtn()
    {
        if (this.gameObject.activeSelf)
        {
            Img_Fade.raycastTarget = false;
            Time.timeScale = 1f;
            Timing.KillCoroutines(_corhandle);
            Timing.KillCoroutines(_corhandle2);
            Img_Btn.raycastTarget = false;
            GameMgr.Instance._BgmMgr.StopAllSound();
            // The credits panel is hidden only when SetWinPos returns true, but OKBtn runs in both
            // cases.
            if (GameMgr.Instance._EventMgr.m_GOevent.m_GameOverUI.SetWinPos() == true)
            {
                this.gameObject.SetActive(false);
            }
            GameMgr.Instance._EventMgr.m_GOevent.m_GameOverUI.OKBtn();
        }
    }
}
