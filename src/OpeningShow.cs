/*
 * Plays the opening, lets Escape or a button skip it with a one-second fade, then hands over to
 * the title screen and asks for a game ID when none is saved. m_SkipCheck makes the skip run at
 * most once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class OpeningShow : MonoBehaviour
{
    public Image Img_SkipFade;

    private bool m_SkipCheck;
    private void Awake()
    {
        Mgr.Instance._Opening = this;
    }
    private void Start()
    {
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.Openning_2);
    }
    private void Update()
    {
        if (!m_SkipCheck && Input.GetKeyDown(KeyCode.Escape))
        {
            OpeningSkipBtn();
        }
    }

    public void OpeningSkipBtn()
    {
        if (!m_SkipCheck)
        {
            m_SkipCheck = true;
            // The coroutine is started by its name string, so renaming SkipFade breaks this call
            // without a compile error.
            StartCoroutine("SkipFade");
        }
    }

    private IEnumerator SkipFade()
    {
        Mgr.Instance._SfxMgr.StopSfx(Sfx_Infor.Openning_2);
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref Img_SkipFade);
        yield return new WaitForSeconds(1f);
        OpeningEnd();
    }

    public void OpeningEnd()
    {
        Mgr.Instance._TitleMgr.StartTitleAnimation();
        this.gameObject.SetActive(false);
        // OpeningEnd is public, so this stop also covers an end that does not pass through
        // SkipFade.
        Mgr.Instance._SfxMgr.StopSfx(Sfx_Infor.Openning_2);
        Mgr.Instance._BGMMgr.PlaySoundLoop(BGM_Infor.title, 1f);

        if (SaveData.m_LoadData.GameID == string.Empty || SaveData.m_LoadData.GameID == null)
        {
            Mgr.Instance._TitleMgr.m_MakeIDBox.gameObject.SetActive(true);
        }
    }
}
