/*
 * Runs the graphics settings panel: vsync, full screen, and a resolution index where 0, 1 and 2
 * mean 1920x1080, 1600x900 and 1280x720. Awake copies the saved values into local fields, the
 * label and the marks. The toggles and resolution buttons update both the fields and SaveData,
 * apply the change through QualitySettings or Screen.SetResolution, and save at once. GraphicApply
 * writes the fields back without saving, since SetUpUI.ApplyBtn saves right after calling it.
 * GraphicInit resets vsync on, full screen and index 0.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
using TMPro;

public class GraphicUI : MonoBehaviour
{
    [SerializeField]
    Text Txt_CurResolution;
    [SerializeField]
    GameObject Obj_CheckMark;
    [SerializeField]
    GameObject Obj_VsyncMark;
    [SerializeField]
    GameObject Obj_Scroll;

#pragma warning disable 0414
    /// <summary>
    /// Holds the index 0 to 2 picked by the resolution buttons; every apply path copies it into
    /// SaveData.
    /// </summary>
    private int m_Resolution;
#pragma warning restore 0414
    /// <summary>
    /// These defaults are replaced by the saved values in Awake.
    /// </summary>
    private bool m_vSync = true;
    private bool m_FullScreen = true;

    private void Awake()
    {
        m_vSync = SaveData.Instance.m_SaveData.VSync;
        m_FullScreen = SaveData.Instance.m_SaveData.FullScreen;
        m_Resolution = SaveData.Instance.m_SaveData.ResolutionIndex;

        // An index other than 0, 1 or 2 leaves the label as it is in the scene.
        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Txt_CurResolution.text = " 1920 x 1080";
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Txt_CurResolution.text = " 1600 x 900";
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Txt_CurResolution.text = " 1280 x 720";
        }

        Obj_CheckMark.SetActive(SaveData.Instance.m_SaveData.FullScreen);
        Obj_VsyncMark.SetActive(SaveData.Instance.m_SaveData.VSync);
    }

    public void VSyncTog()
    {
        // Mgr's sound manager is used when present, and otherwise GameMgr's manager with another
        // clip; every button in this panel follows this pattern.
        if(Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }
        // The mark is set from the old value negated before the flip, so it matches the new
        // m_vSync.
        Obj_VsyncMark.SetActive(!m_vSync);
        m_vSync = !m_vSync;

        SaveData.Instance.m_SaveData.VSync = m_vSync;
        // A vSyncCount of 1 waits for each vertical blank; 0 turns sync off.
        QualitySettings.vSyncCount = (m_vSync == true) ? 1 : 0;
        SaveData.Instance.Save();
    }
    public void GraphicApply()
    {
        SaveData.Instance.m_SaveData.VSync = m_vSync;
        QualitySettings.vSyncCount = (m_vSync == true) ? 1 : 0;

        SaveData.Instance.m_SaveData.FullScreen = m_FullScreen;

        SaveData.Instance.m_SaveData.ResolutionIndex = m_Resolution;

        // An index outside 0 to 2 leaves the screen mode unchanged.
        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }
    }

    public void GraphicInit()
    {
        // Each chained assignment sets the SaveData value and the local field to the same default.
        m_vSync = SaveData.Instance.m_SaveData.VSync = true;
        m_FullScreen = SaveData.Instance.m_SaveData.FullScreen = true;
        m_Resolution = SaveData.Instance.m_SaveData.ResolutionIndex = 0;
        QualitySettings.vSyncCount = (m_vSync == true) ? 1 : 0;

        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }
    }

    public void FullScreenTog()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }

        // The flip reuses the current resolution index, so only the mode changes: with index 1,
        // turning full screen off calls SetResolution(1600, 900, false).
        m_FullScreen = !m_FullScreen;
        Obj_CheckMark.SetActive(m_FullScreen);

        SaveData.Instance.m_SaveData.FullScreen = m_FullScreen;
        SaveData.Instance.m_SaveData.ResolutionIndex = m_Resolution;

        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }
        SaveData.Instance.Save();
    }
    public void ScrollBtn()
    {
        if (Mgr.Instance._SfxMgr != null)
        {
            Mgr.Instance._SfxMgr.PlayEffectClip(5);
        }
        else
        {
            GameMgr.Instance._SfxMgr.PlayEffectClip(1);
        }

        // Each click shows or hides the resolution list.
        Obj_Scroll.SetActive(!Obj_Scroll.activeSelf);
    }

    public void Resolution1920()
    {
        Log_Controller.Log("해상도 변경 : 1920 x 1080");

        Txt_CurResolution.text = " 1920 x 1080";
        // Each resolution button stores its own index and then goes through the same three-way
        // check, so here only the 1920x1080 branch can run.
        m_Resolution = 0;

        // Full screen comes from the field, which FullScreenTog keeps equal to the saved value.
        SaveData.Instance.m_SaveData.FullScreen = m_FullScreen;
        SaveData.Instance.m_SaveData.ResolutionIndex = m_Resolution;
        if(SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }

        SaveData.Instance.Save();
    }

    public void Resolution1600()
    {
        Log_Controller.Log("해상도 변경 : 1600 x 900");

        Txt_CurResolution.text = " 1600 x 900";
        // Index 1 selects the 1600x900 branch below.
        m_Resolution = 1;

        SaveData.Instance.m_SaveData.FullScreen = m_FullScreen;
        SaveData.Instance.m_SaveData.ResolutionIndex = m_Resolution;
        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }

        SaveData.Instance.Save();
    }

    public void Resolution1280()
    {
        Log_Controller.Log("해상도 변경 : 1280 x 720");
        
        Txt_CurResolution.text = " 1280 x 720";
        // Index 2 selects the 1280x720 branch below.
        m_Resolution = 2;

        SaveData.Instance.m_SaveData.FullScreen = m_FullScreen;
        SaveData.Instance.m_SaveData.ResolutionIndex = m_Resolution;
        if (SaveData.Instance.m_SaveData.ResolutionIndex == 0)
        {
            Screen.SetResolution(1920, 1080, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 1)
        {
            Screen.SetResolution(1600, 900, SaveData.Instance.m_SaveData.FullScreen);
        }
        else if (SaveData.Instance.m_SaveData.ResolutionIndex == 2)
        {
            Screen.SetResolution(1280, 720, SaveData.Instance.m_SaveData.FullScreen);
        }

        SaveData.Instance.Save();
    }
}
