/*
 * Plays one rain shower: it starts the rain sound loop, particles and splashes, stops the
 * particles and sound after a random 20–40 s, then one second later clears the flag and hides
 * everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Rain : MonoBehaviour
{
    [SerializeField] GameObject Obj_Rain;
    [SerializeField] ParticleSystem Part_Rain1;
    [SerializeField] ParticleSystem Part_Rain2;
    [SerializeField] RainSplash[] m_RainSplash;

    CoroutineHandle m_CorCheck;
    /// <summary>
    /// Stays true for the whole shower, including the one-second tail after the particles stop.
    /// </summary>
    [SerializeField] public bool m_RainCheck = false;

    public void ActiveRain()
    {
        // Each call overwrites the handle, so OnDestroy kills only the latest shower.
        m_CorCheck = Timing.RunCoroutine(ActiveRainC());
    }

    IEnumerator<float> ActiveRainC()
    {
        GameMgr.Instance._BgmMgr.PlaySoundLoop(2);
        GameMgr.Instance._BgmMgr.m_CurBgmIndex = GameMgr.Instance._GroundTileMgr.m_BgmIndex;

        Obj_Rain.SetActive(true);
        m_RainCheck = true;

        Part_Rain1.Play();
        Part_Rain2.Play();

        for (int ii = 0; ii < m_RainSplash.Length; ii++)
        {
            m_RainSplash[ii].StartSplash();
        }

        float time = Random.Range(20f, 40f);

        yield return Timing.WaitForSeconds(time);
        Part_Rain1.Stop();
        Part_Rain2.Stop();
        GameMgr.Instance._BgmMgr.StopSound(2);
        
        // Gives the particles already emitted a second to finish before the object is hidden.
        yield return Timing.WaitForSeconds(1);

        m_RainCheck = false;
               
        Obj_Rain.SetActive(false);

        for (int ii = 0; ii < m_RainSplash.Length; ii++)
        {
            m_RainSplash[ii].SplashOff();
        }

    }

    void OnDestroy()
    {
        Timing.KillCoroutines(m_CorCheck);
    }
}
