/*
 * A clickable NPC icon that starts its master's event when tapped. SetPos places the icon and
 * caches its GameObject and Transform. PosMove slides it, Blink pulses the alpha of the icon and
 * its glow, and BtnClick hides the icon and hands control to the random event manager and then to
 * m_Master. SetPos must run before PosMove, because PosMove reads Tf and passes obj by reference.
 * OnDestroy stops all four stored coroutine handles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using UnityEngine.UI;
using TMPro;

/// <summary> NPC 아이콘 </summary>
public class NPCIcon : MonoBehaviour
{
    /// <summary> 코루틴핸들 </summary>
    private CoroutineHandle _corhandle;
    /// <summary> 코루틴핸들 </summary>
    private CoroutineHandle _corFade,_corFade2;
    /// <summary> 코루틴핸들 </summary>
    private CoroutineHandle _corBlink;
    /// <summary> 이 게임오브젝트 </summary>
    private GameObject obj;
    [SerializeField]
    private Image Img_Icon, Img_Glow;
    [SerializeField]
    public GameObject Obj_RingEffect;
    /// <summary> [Hide] 마스터 </summary>
    [HideInInspector]
    public EventNPC m_Master;
    /// <summary> [Hide] 트랜스폼 </summary>
    [HideInInspector]
    public Transform Tf;


    public void SetPos(Vector2 pos)
    {
        // Tf works as the cache flag, so obj and Tf are filled together, and only on the first
        // call.
        if (Tf == null)
        {
            obj = gameObject;
            Tf = transform;
        }

        Img_Icon.color = Collector.Color_Basic;
        // Only pos.x is used, and the height is always fixed at -25 local units.
        Tf.localPosition = new Vector3(pos.x, -25, 0 );
    }

    public void BtnClick()
    {
        // Clicks are ignored after game over, so no event starts and the icon stays visible.
        if (GameMgr.Instance._EventMgr.m_GameOver)
            return;

        //보물처리
        if (GameMgr.Instance._TutorialMgr.TutoBoxArr2[4].gameObject.activeSelf)
            GameMgr.Instance._TutorialMgr.STutoExit(4 , null);


        GameMgr.Instance._SfxMgr.PlaySfx(74);
        // The icon hides itself before the event is called, and the master is told the event has
        // ended only after EventCall returns.
        gameObject.SetActive(false);

        GameMgr.Instance._RandEvent.EventCall(m_Master.m_EventIndex);
        m_Master.EventEnd();
    }

    public void PosMove(float time , Vector2 pos)
    {
        // pos.x is scaled by 100 while y keeps the current local height, so pos.x 1.5 passes 150.
        _corhandle = Func.Instance.cocos2d.MoveByLocal(new Vector2(pos.x * 100, Tf.localPosition.y), time, ref obj);
    }


    /// <summary> 깜빡깜빡 </summary>
    public void Blink(int num)
    {
        _corBlink = Timing.RunCoroutine(BlinkC(num));
    }

    private IEnumerator<float> BlinkC(int num)
    {
        // Each pass waits 0.5s after starting the fade-outs and 0.5s after the fade-ins, so num 3
        // runs about three seconds and num 0 or less does nothing.
        for (int i = 0; i < num; i++)
        {
            _corFade = Func.Instance.cocos2d.FadeOut(0.5f, 0, ref Img_Icon);
            _corFade2 = Func.Instance.cocos2d.FadeOut(0.4f, 0, ref Img_Glow);
            yield return Timing.WaitForSeconds(0.5f);
            Timing.KillCoroutines(_corFade);
            _corFade = Func.Instance.cocos2d.FadeIn(0.5f , 1, ref Img_Icon);
            _corFade2 = Func.Instance.cocos2d.FadeIn(0.5f, 1, ref Img_Glow);
            yield return Timing.WaitForSeconds(0.5f);
            Timing.KillCoroutines(_corFade);
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFade2);
    }
}
