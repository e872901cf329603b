/*
 * Dialog that asks whether to play the tutorial, stores the toggle state as the save's
 * TutorialSkip value, then starts the title script; the yes and no buttons differ only in the
 * TutorialOff flag.
 */
using UnityEngine;

public class TutorialBox : MonoBehaviour
{
    /// <summary>
    /// Starts false and changes only through ToggleBtn, so it matches a checkbox only if every
    /// click calls it.
    /// </summary>
    bool m_Toggle;

    public void ToggleBtn()
    {
        m_Toggle = !m_Toggle;
    }

    public void YesBtn()
    {
        // Once the dialog hides itself, later clicks do nothing, so the save and scene start run
        // once.
        if (gameObject.activeSelf)
        {
            // 토글 상태를 저장합니다.
            SaveData.Instance.m_SaveData.TutorialSkip = m_Toggle;
            SaveData.Instance.Save();

            // 씬을 로드하고 튜토리얼을 진행합니다.
            Func.Instance.SceneLoad = true;
            Mgr.Instance._SfxMgr.PlaySfx(0);
            // Yes leaves TutorialOff false so the tutorial runs; NoBtn sets it true.
            Func.Instance.TutorialOff = false;
            Mgr.Instance._TitleMgr.StartScript();
            gameObject.SetActive(false);
        }
    }

    public void NoBtn()
    {
        if (gameObject.activeSelf)
        {
            // 토글 상태를 저장합니다.
            SaveData.Instance.m_SaveData.TutorialSkip = m_Toggle;
            SaveData.Instance.Save();

            // 씬을 로드하고 튜토리얼을 스킵합니다.
            Func.Instance.SceneLoad = true;
            Mgr.Instance._SfxMgr.PlaySfx(0);
            Func.Instance.TutorialOff = true;
            Mgr.Instance._TitleMgr.StartScript();
            gameObject.SetActive(false);
        }
    }
}
