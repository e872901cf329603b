/*
 * Grows a damaged building's fire and smoke particles in. ActiveParticle zeroes their start sizes,
 * gives each a random 2–4 second duration, shows the object and starts ParticleOnC, which scales
 * the sizes up to FireMaxSize and SmokeMaxSize over half a second. ParticleOff hides the object
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingDmg : MonoBehaviour
{
    [SerializeField] private float FireMaxSize;
    [SerializeField] private float SmokeMaxSize;
    [SerializeField] public ParticleSystem[] Par_Fire;
    [SerializeField] public ParticleSystem[] Par_Smoke;

    /// <summary>
    /// Grow-in length in seconds; ParticleOnC divides elapsed time by this to get the size ratio.
    /// </summary>
    private float sum_time = 0.5f;

    public void ActiveParticle()
    {
        for (int i = 0; i < Par_Fire.Length; i++)
        {
            Par_Fire[i].startSize = 0f;

            var duration = Par_Fire[i].main;
            duration.duration = UnityEngine.Random.Range(2f, 4f);
        }

        for (int i = 0; i < Par_Smoke.Length; i++)
        {
            Par_Smoke[i].startSize = 0f;

            var duration = Par_Smoke[i].main;
            duration.duration = UnityEngine.Random.Range(2f, 4f);
        }
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(ParticleOnC());
    }

    IEnumerator ParticleOnC()
    {
        float var_time = 0;

        while (var_time < sum_time)
        {
            var_time += Time.deltaTime;

            for (int i = 0; i < Par_Fire.Length; i++)
            {
                // Linear growth: after 0.25 s the ratio is 0.25 / 0.5 = 0.5, so fire is at half of
                // FireMaxSize.
                Par_Fire[i].startSize = (var_time / sum_time * FireMaxSize);
            }

            for (int i = 0; i < Par_Smoke.Length; i++)
            {
                Par_Smoke[i].startSize = (var_time / sum_time * SmokeMaxSize);
            }

            yield return new WaitForEndOfFrame();
        }

        // The last frame can push var_time past sum_time, so the sizes are set to their exact
        // maxima here.
        for (int i = 0; i < Par_Fire.Length; i++)
        {
            Par_Fire[i].startSize = FireMaxSize;
        }

        for (int i = 0; i < Par_Smoke.Length; i++)
        {
            Par_Smoke[i].startSize = SmokeMaxSize;
        }
    }

    public void ParticleOff()
    {
        gameObject.SetActive(false);
    }
}
