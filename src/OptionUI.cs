/*
 * Runs the options popup used during battle, with one yes/no confirm panel shared by give up and
 * quit. GiveUpBtn or GameExitBtn sets a flag and opens the panel. YesBtn acts on the flags,
 * checking give up first, and NoBtn or closing the popup clears both flags.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;

/// 오른쪽 상단 교전중 옵션버튼 팝업창 
public class OptionUI : MonoBehaviour
{
    public GameObject Obj_ReCheckUI;
    public Text Txt_ReCheckUI;
    public SetUpUI m_SetUpUI;

    bool m_GiveUp;
    bool m_GameExit;

    //종료 버튼
    public void OptionOff_Btn()
    {
        // Closing leaves no choice pending, as NoBtn does.
        m_GiveUp = false;
        m_GameExit = false;
        Obj_ReCheckUI.SetActive(false);
        gameObject.SetActive(false);

        GameMgr.Instance._SfxMgr.PlaySfx(12);
    }

    public void GiveUpBtn()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(11);

        // m_GameExit is left as it is here, but YesBtn tests m_GiveUp first, so give up takes
        // precedence.
        m_GiveUp = true;
        Obj_ReCheckUI.SetActive(true);
    }
    public void GameExitBtn()
    {
        m_GiveUp = false;
        m_GameExit = true;
        Obj_ReCheckUI.SetActive(true);
    }
    public void SetUpBtn()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(10);

        m_SetUpUI.gameObject.SetActive(true);
    }

    public void YesBtn()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(11);

        if (m_GiveUp)
        {
            GameMgr.Instance._EventMgr.GameOver();
            Obj_ReCheckUI.SetActive(false);
            gameObject.SetActive(false);
        }
        else if (m_GameExit)
        {
            // Settings are saved before Application.Quit; in the editor Quit does nothing.
            SaveData.Instance.Save();
            Application.Quit();
        }
    }

    public void NoBtn()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(11);

        m_GiveUp = false;
        m_GameExit = false;
        Obj_ReCheckUI.SetActive(false);
    }
}
