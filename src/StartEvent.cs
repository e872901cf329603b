/*
 * Plays an opening sequence when the scene starts: a fade, then a cloud animation with a sound,
 * then a camera zoom on both the main and water cameras. After that it shows the UI canvas and
 * enables the tutorial. Awake decides once whether the event runs, and StartEvent_Start must be
 * called afterwards to play it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class StartEvent : MonoBehaviour
{
    [Header("[시작 이벤트를 보려면 하단 체크와 UI_Canvas를 꺼둬야함]")]
    [SerializeField] bool EventActive;
    [SerializeField] GameObject Obj_UICanvas;
    [SerializeField] TutorialMgr m_TutorialMgr;
    [SerializeField] Animation Ani_Fade;
    [SerializeField] Animator Ani_Cloud;

    void Awake()
    {
        // The event runs only if it is enabled and the UI canvas starts inactive; otherwise
        // EventActive is cleared so StartEvent_Start does nothing.
        if(EventActive && !Obj_UICanvas.activeSelf)
        {
            Ani_Fade.gameObject.SetActive(true);
            Ani_Cloud.gameObject.SetActive(true);
            // The camera starts zoomed in at 3.8 so the later zoom to 5.4 widens the view.
            Camera.main.orthographicSize = 3.8f;
        }
        else
            EventActive = false;
    }

    public void StartEvent_Start()
    {
        if (EventActive)
            Timing.RunCoroutine(StartEventC());
    }

    IEnumerator<float> StartEventC()
    {
        Ani_Fade.enabled = true;
        GameMgr.Instance._EventMgr.m_GOevent.Cam_Water.orthographicSize = 3.8f;
        yield return Timing.WaitForSeconds(1.5f);
        Ani_Cloud.enabled = true;
        GameMgr.Instance._SfxMgr.PlaySfx(20);
        Func.Instance.cocos2d.CameraZoomIn(5.4f, 0f, 2.2f);
        Func.Instance.cocos2d.CameraZoomIn(5.4f, 0f, 2.2f, ref GameMgr.Instance._EventMgr.m_GOevent.Cam_Water);
        Func.Instance._collector.Obj_UICanvas.SetActive(true);
        // The 2.2 second wait matches the 2.2 duration passed to both zoom calls.
        yield return Timing.WaitForSeconds(2.2f);
        m_TutorialMgr.gameObject.SetActive(true);
        Ani_Fade.gameObject.SetActive(false);
        Ani_Cloud.gameObject.SetActive(false);
        // When the tutorial is off, the screen scroll is unlocked after one more second.
        if (m_TutorialMgr.m_TutorialOff)
        {
            yield return Timing.WaitForSeconds(1f);
            GameMgr.Instance._ScreenScroll.ScreenUnlock(0);
        }
    }
}
