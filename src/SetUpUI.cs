/*
 * Runs the settings window that holds the graphics and other panels, with open, exit, apply and
 * reset buttons and Escape handling. ApplyBtn runs GraphicApply and then OthersApply before
 * saving, while InitBtn resets only the graphics settings. SetAlarm restarts a fade of the alarm
 * text and keeps its handle, so a later call or OnDestroy can stop the running fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using MEC;
// 게임 설정창 
public class SetUpUI : MonoBehaviour
{
    [SerializeField]
    Text Txt_Alarm;
    [SerializeField] GraphicUI m_Graphic;
    [SerializeField] public OthersUI m_OthersUI;

    CoroutineHandle _corhandle;

    public void ActiveBtn()//버튼 사운드 추가
    {
        if(Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlaySfx(10);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(17);
        }

        gameObject.SetActive(true);
    }
    private void Update()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is read only while Mgr has a sound manager; it closes the key map if that
                // is open, and otherwise closes this window.
                if (m_OthersUI.Obj_KeyMap.gameObject.activeSelf == true)//키맵 창이 열려있는지 체크
                {
                    m_OthersUI.KeyMapCloseBtn();
                }
                else if (gameObject.activeSelf == true)
                {
                    ExitBtn();
                }
            }
        }
    }
    public void SetAlarm()
    {
        // Killing the earlier fade first keeps two fades from driving the same text; the alpha is
        // reset to 1 before the new fade starts.
        Timing.KillCoroutines(_corhandle);
        Txt_Alarm.color = new Color(Txt_Alarm.color.r, Txt_Alarm.color.g, Txt_Alarm.color.b, 1f);
        // The fade comes from Mgr's cocos2d helper when present, and otherwise from Func's.
        if (Mgr.Instance._cocos2d != null)
            _corhandle = Mgr.Instance._cocos2d.FadeOut(2, 0, ref Txt_Alarm);
        else
            _corhandle = Func.Instance.cocos2d.FadeOut(2, 0, ref Txt_Alarm);
    }
    public void ExitBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(1);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(12);
        }

        // The alarm is hidden on exit, so it doesn't show when the window reopens.
        if(Txt_Alarm != null)
            Txt_Alarm.color = new Color(Txt_Alarm.color.r, Txt_Alarm.color.g, Txt_Alarm.color.b, 0f);

        gameObject.SetActive(false);
    }
    public void ApplyBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(0);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(11);
        }

        m_Graphic.GraphicApply();
        m_OthersUI.OthersApply();

        SaveData.Instance.Save();
    }
    public void InitBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(0);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlaySfx(11);
        }

        m_Graphic.GraphicInit();

        SaveData.Instance.Save();
    }

    private void OnDestroy()
    {
        // Stops the fade so it doesn't touch the text after this object is destroyed.
        Timing.KillCoroutines(_corhandle);
    }
}
