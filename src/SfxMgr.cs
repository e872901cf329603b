/*
 * Plays sound effects by index into EffectSoundClip through a fixed pool of 30 AudioSources, which
 * Awake adds to this GameObject and m_CurIndex hands out round-robin. One-shot and looping plays
 * share the pool and take their volume from m_Volume. Pause/resume, stop-by-clip and stop-all act
 * across the whole pool.
 */
using UnityEngine;
using System.Collections.Generic;
public class SfxMgr : MonoBehaviour {
    [SerializeField]
    public AudioClip[] EffectSoundClip;
    [HideInInspector]
    AudioSource[] PlaySource = new AudioSource[30];

    /// <summary>
    /// Sources paused by the last PauseAllSfx; only these are resumed.
    /// </summary>
    List<AudioSource> List_PauseSource = new List<AudioSource>();

    [HideInInspector]
    private int m_CurIndex;
    [HideInInspector]
    public float m_Volume;
    public bool Mute;
    /// <summary>
    /// Slot just played, kept because m_CurIndex advances before PlayEffectClip returns.
    /// </summary>
    private int m_SaveIndex;

    void Awake()
    {
        GameMgr.Instance._SfxMgr = this;
        m_CurIndex = 0;
        // Volume is master × effect setting, e.g. 0.8 × 0.5 = 0.4; GameMgr already points at this
        // object, so both assignments hit the same field.
        m_Volume = GameMgr.Instance._SfxMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.SfxVolume;
        for (int i = 0; i < PlaySource.Length; i++)
        {
            PlaySource[i] = gameObject.AddComponent<AudioSource>();
            PlaySource[i].playOnAwake = false;
            PlaySource[i].loop = false;
        }
    }

    /// <summary>
    /// Records which sources are playing and pauses them. ResumeAllSfx continues those sources
    /// from where they were paused.
    /// </summary>
    public void PauseAllSfx()
    {
        // Paused sources report isPlaying false, so a second call before ResumeAllSfx rebuilds the
        // list without them.
        List_PauseSource.Clear();
        for(int i = 0; i < PlaySource.Length; ++i)
        {
            if (PlaySource[i].isPlaying)
            {
                List_PauseSource.Add(PlaySource[i]);
                PlaySource[i].Pause();
            }
        }
    }

    public void ResumeAllSfx()
    {
        for (int i = 0; i < List_PauseSource.Count; ++i)
        {
            List_PauseSource[i].UnPause();
        }
    }

    public AudioSource PlaySfx(int index)
    {
        return PlayEffectClip(index);
    }

    public void voidPlaySfx(int index)
    {
        PlayEffectClip(index);
    }

    public void PlaySfxLoop(int index)
    {
        PlayLoopEffectClip(index);
    }

    /// <summary>
    /// Returns the source used, or null when Mute is set or the clip entry is null. The 31st play
    /// reuses slot 0, cutting off whatever it holds, looping sounds included.
    /// </summary>
    public AudioSource PlayEffectClip(int index)
    {
        if (!Mute)
        {
            if (EffectSoundClip[index] != null)
            {
                PlaySource[m_CurIndex].clip = EffectSoundClip[index];
                PlaySource[m_CurIndex].volume = m_Volume;
                PlaySource[m_CurIndex].loop = false;
                PlaySource[m_CurIndex].Play();
                m_SaveIndex = m_CurIndex;
                m_CurIndex++;
                if (m_CurIndex == PlaySource.Length)
                {
                    m_CurIndex = 0;
                }
                return PlaySource[m_SaveIndex];
            }
            else
            {
                Log_Controller.Log("Error : Sfx index -" + index + " NULL");
            }
        }
        return null;
       
    }

    /// <summary>
    /// Applies the current m_Volume to every source, including ones already playing; call it after
    /// changing m_Volume.
    /// </summary>
    public void SoundPatch()
    {
        for (int i = 0; i < PlaySource.Length; ++i)
        {
            if (PlaySource[i] != null)
            {
                PlaySource[i].volume = m_Volume;
            }
        }
    }

    /// <summary>
    /// Shares the rotation with one-shots and returns nothing, so the loop ends through StopSfx or
    /// StopAllSfx, or when its slot comes round again.
    /// </summary>
    public void PlayLoopEffectClip(int index)
    {
        if (!Mute)
        {
            if (EffectSoundClip[index] != null)
            {
                PlaySource[m_CurIndex].clip = EffectSoundClip[index];
                PlaySource[m_CurIndex].volume = m_Volume;
                PlaySource[m_CurIndex].loop = true;
                PlaySource[m_CurIndex].Play();
                m_CurIndex++;
                if (m_CurIndex == PlaySource.Length)
                {
                    m_CurIndex = 0;
                }
            }
            else
            {
                print("Sfx_Clicp is null !!!");
            }
        }
    }

    /// <summary>
    /// Matches by clip, so every source playing that clip stops, one-shot or looping.
    /// </summary>
    public void StopSfx(int index)
    {
        for (int i = 0; i < PlaySource.Length; i++)
        {
            if (PlaySource[i].clip == EffectSoundClip[index])
            {
                PlaySource[i].Stop();
            }
        }
    }

    /// <summary>
    /// Leaves List_PauseSource as it is.
    /// </summary>
    public void StopAllSfx()
    {
        for (int i = 0; i < PlaySource.Length; i++)
        {
            PlaySource[i].Stop();
        }
    }
    


}
