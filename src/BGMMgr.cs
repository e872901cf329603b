/*
 * Drives the background music. One AudioSource is created per configured clip, and callers pick a
 * track by its index in AudioClips. Awake registers the component with GameMgr and sets the shared
 * base volume m_Volume from the save data. Every start, fade and resume scales from m_Volume.
 * m_CurBgmIndex remembers the last track started so PauseCurBgm and ResumeCurBgm can act on it.
 * Awake must run before any other method, because they all index m_Audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class BGMMgr : MonoBehaviour
{
    /// <summary>
    /// Array position is the track index used by every method; Awake builds one AudioSource per
    /// slot, so empty slots still get a source with no clip.
    /// </summary>
    [SerializeField]
    AudioClip[] AudioClips = new AudioClip[5];
    AudioSource[] m_Audio;

    /// <summary>
    /// Blocks only the methods that start playback; Stop, Pause and MuteActive still act while it
    /// is set.
    /// </summary>
    public bool Mute;
    [HideInInspector]
    public float m_Volume;
    [HideInInspector]
    public int m_CurBgmIndex;

    void Awake()
    {
        GameMgr.Instance._BgmMgr = this;
        m_Audio = new AudioSource[AudioClips.Length];
        // Base volume is the product of the master and BGM settings, e.g. 0.8 × 0.5 gives 0.4.
        m_Volume = GameMgr.Instance._BgmMgr.m_Volume = SaveData.Instance.m_SaveData.AllSoundVolume * SaveData.Instance.m_SaveData.BgmVolume;

        for (int i = 0; i < AudioClips.Length; ++i)
        {
            m_Audio[i] = gameObject.AddComponent<AudioSource>();
            m_Audio[i].Stop();
            m_Audio[i].clip = AudioClips[i];
            m_Audio[i].volume = m_Volume;
            // Looping is off by default and is turned on only by the PlaySoundLoop overloads,
            // PlayDelay with loop set, or the fade-in.
            m_Audio[i].loop = false;
            m_Audio[i].playOnAwake = false;
        }
    }


    public void PlaySound(int index)
    {
        if (!Mute)
        {
            m_CurBgmIndex = index;
            m_Audio[index].volume = m_Volume;
            m_Audio[index].Play(); // 일시정지 됐을 경우 Play시 해당 시점부터 
        }
    }

    /// <summary>
    /// The volume argument is a multiplier on m_Volume, not an absolute level: 0.5 with m_Volume
    /// 0.4 plays at 0.2.
    /// </summary>
    public void PlaySound(int index, float volume)
    {
        if (!Mute)
        {
            m_CurBgmIndex = index;
            m_Audio[index].volume = volume * m_Volume;
            m_Audio[index].Play(); // 일시정지 됐을 경우 Play시 해당 시점부터 
        }
    }

    public void StopSound(int index)
    {
        m_Audio[index].Stop();
    }

    public void PauseSound(int index)
    {
        m_Audio[index].Pause();
    }


    /// <summary>
    /// Sets loop and the current index even when the track is already playing, but calls Play only
    /// if it is not, so an already running track keeps its position.
    /// </summary>
    public void PlaySoundLoop(int index)
    {
        if (!Mute)
        {
            m_Audio[index].loop = true;
            m_CurBgmIndex = index;
            if (!m_Audio[index].isPlaying)
            {
                m_Audio[index].Play(); // 일시정지 됐을 경우 Play시 해당 시점부터 
            }
        }
    }

    public void PlaySoundLoop(int index, float volume)
    {
        if (!Mute)
        {
            m_Audio[index].loop = true;
            m_CurBgmIndex = index;
            // The scaled volume is applied only when the track is not already playing; a running
            // track keeps its current volume.
            if (!m_Audio[index].isPlaying)
            {
                m_Audio[index].volume = m_Volume * volume;
                m_Audio[index].Play(); // 일시정지 됐을 경우 Play시 해당 시점부터 
            }
        }
    }

    /// <summary>
    /// Pushes m_Volume to every source again, for use after m_Volume changes, since sources keep
    /// the value they were given.
    /// </summary>
    public void SoundPatch()
    {
        for (int i = 0; i < m_Audio.Length; i++)
        {
            if (m_Audio[i] != null)
                m_Audio[i].volume = m_Volume;
        }
    }

    public void PauseCurBgm()
    {
        m_Audio[m_CurBgmIndex].Pause();
    }

    public void ResumeCurBgm()
    {
        // Play on a paused AudioSource resumes from the paused position.
        m_Audio[m_CurBgmIndex].Play();
    }

    public void PlayDelay(float delayTime, bool loop, int index)
    {
        AudioInfo info;
        info.Delay = delayTime;
        info.index = index;
        info.loop = loop;
        info.save_time = 0;

        // Starting by name lets Unity's StopCoroutine("PlayDelayC") cancel the pending start.
        StartCoroutine("PlayDelayC", info);
    }


    IEnumerator PlayDelayC(AudioInfo info)
    {
        yield return new WaitForSeconds(info.Delay);

        // Mute is checked after the wait, so muting during the delay still prevents the start.
        if (!Mute)
        {
            m_Audio[info.index].loop = info.loop;
            m_Audio[info.index].Play();
        }
    }

    public void SoundFadeOut(float time, int index)
    {
        // The faded track becomes the current one even though it ends up stopped.
        m_CurBgmIndex = index;
        AudioInfo info;
        info.Delay = time;
        info.save_time = 0;
        info.index = index;
        info.loop = true;
        Timing.RunCoroutine(SoundFadeOutC(info));
    }

    IEnumerator<float> SoundFadeOutC(AudioInfo info)
    {
        if (m_Audio[info.index] != null)
        {
            float rate = 0f;
            while (info.save_time < info.Delay)
            {
                info.save_time += Time.deltaTime;
                // Linear ramp from m_Volume down to 0: with Delay 2 and m_Volume 0.4, after 1
                // second the volume is 0.2. A time of 0 or less skips the loop and stops at once.
                rate = (m_Volume) - ((info.save_time / info.Delay) * m_Volume);
                m_Audio[info.index].volume = rate;
                yield return 0f;
            }
            m_Audio[info.index].Stop();
            // The volume is restored after stopping so the next Play of this track starts at full
            // base volume.
            m_Audio[info.index].volume = m_Volume;
        }
    }

    public void SoundFadeIn(float time, int index)
    {
        m_CurBgmIndex = index;
        AudioInfo info;
        info.Delay = time;
        info.save_time = 0;
        info.index = index;
        info.loop = true;
        Timing.RunCoroutine(SoundFadeInC(info));
    }

    IEnumerator<float> SoundFadeInC(AudioInfo info)
    {
        if (m_Audio[info.index] != null)
        {
            float rate = 0f;
            // info.loop is always true here, set by SoundFadeIn.
            m_Audio[info.index].loop = info.loop;
            m_Audio[info.index].volume = 0f;
            m_Audio[info.index].Play();

            while (info.save_time < info.Delay)
            {
                info.save_time += Timing.DeltaTime;
                rate = (m_Volume) * ((info.save_time / info.Delay));
                m_Audio[info.index].volume = rate;
                
                yield return 0f;
            }
            // Reset to exactly m_Volume because the last loop step can push the rate slightly past
            // it.
            m_Audio[info.index].volume = m_Volume;
        }
    }

    public void StopAllSound()
    {
        for (int i = 0; i < m_Audio.Length; ++i)
        {
            m_Audio[i].Stop();
        }
    }

    public void MuteActive(bool value)
    {
        for (int i = 0; i < m_Audio.Length; ++i)
        {
            // Sets AudioSource.mute, which silences sources that are already playing; this is
            // separate from the Mute field.
            m_Audio[i].mute = value;
        }
    }
}
