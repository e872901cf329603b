/*
 * Shows an on-screen error notice and saves a screenshot when an error is reported, then stops
 * more notices for a while. Awake registers the component in Func.Instance and sets the release
 * screenshot folder. SaveError sets a cooldown flag, writes the message, captures the screen and
 * starts a five-second coroutine that hides the text and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using MEC;
using Steamworks;

public class ErSystem : MonoBehaviour
{
    [SerializeField]
    Text Txt_Error;
    /// <summary>
    /// While this is true, SaveError does nothing, so errors reported during the five-second
    /// cooldown get no notice and no screenshot.
    /// </summary>
    bool m_CoolTime = false;

    string defaultpath = string.Empty;

    CoroutineHandle _corhandle;

    private void Awake()
    {
        Func.Instance._ErSystem = this;
        defaultpath = Application.dataPath + "/Log/";
    }
    public void SaveError(string msg)
    {
        if (!m_CoolTime)
        {
            m_CoolTime = true; //쿨타임 끝날때까지는 못보내게

            Txt_Error.color = Collector.Color_Red;
            Txt_Error.enabled = true;
            Txt_Error.text = "[시스템] 오류가 발생하여 현재 화면을 다음 경로에 저장하였습니다.\n" + "FilePath : " + Log_Controller.s_LogPath + "\n" + "Error : " + msg;

            // Debug builds write under the project's Assets/Log path; other builds use the Log
            // folder under dataPath that Awake set.
            if (Debug.isDebugBuild)
            {
                // The hh-mm-ss stamp uses a 12-hour clock, so a capture at 14:05:09 is named
                // 02-05-09.png.
                string filename = DateTime.Now.ToString("hh-mm-ss") + ".png";
                ScreenCapture.CaptureScreenshot("Assets/Log/" + filename);
            }
            else
            {
                string filename = DateTime.Now.ToString("hh-mm-ss") + ".png";
                ScreenCapture.CaptureScreenshot(defaultpath + filename);
            }
                Timing.RunCoroutine(CoolTimeC());
        }
    }

    public void ScreenShotActive()
    {
        if (Debug.isDebugBuild)
        {
            string filename = DateTime.Now.ToString("hh-mm-ss") + ".png";
            ScreenCapture.CaptureScreenshot("Assets/Log/" + filename);
        }
        else
        {
            string filename = DateTime.Now.ToString("hh-mm-ss") + ".png";
            ScreenCapture.CaptureScreenshot(defaultpath + filename);
        }
    }

    IEnumerator<float> CoolTimeC()
    {
        Func.Instance.cocos2d.FadeOut(5.0f, 0f, ref Txt_Error);
        yield return Timing.WaitForSeconds(5.0f);
        Txt_Error.enabled = false;
        m_CoolTime = false;
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
