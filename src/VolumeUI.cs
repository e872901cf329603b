/*
 * Runs three volume scrollbars (master, music and effects), stored in SaveData as 0 to 1 and shown
 * as whole percentages. Awake sets the scrollbars and labels from the saved values. Each change
 * handler drops the value to a whole percent, stores it, gives GameMgr's music and effects
 * managers the master volume times the channel volume, and restarts a save delayed by one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MEC;
using TMPro;

public class VolumeUI : MonoBehaviour
{
    //전체
    [Header ("----------------전체음량-------------")]
    [SerializeField]
    Scrollbar Scb_AllSound;
    [SerializeField]
    TextMeshProUGUI Txt_AllSoundPer;
        
    private int m_AllSoundValue;

    //배경음
    [Header("----------------배경음량-------------")]
    [SerializeField]
    Scrollbar Scb_BgmSound;
    [SerializeField]
    TextMeshProUGUI Txt_BgmPer;
    private int m_BgmValue;

    //효과음
    [Header("----------------효과음량-------------")]
    [SerializeField]
    Scrollbar Scb_SfxSound;
    [SerializeField]
    TextMeshProUGUI Txt_SfxPer;
    private int m_SfxValue;

    CoroutineHandle _corhandle;

    private void Awake()
    {
        Scb_AllSound.value = SaveData.Instance.m_SaveData.AllSoundVolume;
        // The cast truncates, so a value of 0.657 shows 65%.
        m_AllSoundValue = (int)((float)Scb_AllSound.value * 100f);
        Txt_AllSoundPer.text = m_AllSoundValue + "%";

        Scb_BgmSound.value = SaveData.Instance.m_SaveData.BgmVolume;
        m_BgmValue = (int)((float)Scb_BgmSound.value * 100f);
        Txt_BgmPer.text = m_BgmValue + "%";

        Scb_SfxSound.value = SaveData.Instance.m_SaveData.SfxVolume;
        m_SfxValue = (int)((float)Scb_SfxSound.value * 100f);
        Txt_SfxPer.text = m_SfxValue + "%";
    }

    public void AllSoundChange()
    {
        m_AllSoundValue = (int)((float)Scb_AllSound.value * 100f);
        // The stored value is truncated to a whole percent, so a scrollbar value of 0.657 stores
        // 0.65.
        SaveData.Instance.m_SaveData.AllSoundVolume = m_AllSoundValue * 0.01f;
        Txt_AllSoundPer.text = m_AllSoundValue + "%";


        // The effective volume is master times channel; for example, master 0.5 and music 0.8 give
        // 0.4. A master change updates both managers.
        GameMgr.Instance._BgmMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.BgmVolume;
        GameMgr.Instance._SfxMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.SfxVolume;
        GameMgr.Instance._BgmMgr.SoundPatch();
        GameMgr.Instance._SfxMgr.SoundPatch();

        // Killing the pending save and starting a new one means a drag produces a single save
        // after the last change.
        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(SaveInfoC());
    }

    public void BgmChange()
    {
        m_BgmValue = (int)((float)Scb_BgmSound.value * 100f);
        SaveData.Instance.m_SaveData.BgmVolume = m_BgmValue * 0.01f;
        Txt_BgmPer.text = m_BgmValue + "%";

        // Only the music manager changes here; the effects volume keeps its product.
        GameMgr.Instance._BgmMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.BgmVolume;
        GameMgr.Instance._BgmMgr.SoundPatch();

        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(SaveInfoC());
    }

    public void SfxChange()
    {
        m_SfxValue = (int)((float)Scb_SfxSound.value * 100f);
        SaveData.Instance.m_SaveData.SfxVolume = m_SfxValue * 0.01f;
        Txt_SfxPer.text = m_SfxValue + "%";

        // Only the effects manager changes here.
        GameMgr.Instance._SfxMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.SfxVolume;
        GameMgr.Instance._SfxMgr.SoundPatch();

        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(SaveInfoC());
    }

    IEnumerator<float> SaveInfoC()
    {
        // The save runs only after a full second with no further change, because each change kills
        // this coroutine.
        yield return Timing.WaitForSeconds(1f);
        SaveData.Instance.Save();
    }
}
