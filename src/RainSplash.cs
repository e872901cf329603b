/*
 * Shows a splash animation at a random spot after a short random delay. The spot is within ±14 on
 * local x and −2 to 0 on local y. ChangePos rolls a new spot, and SplashOff stops and hides the
 * splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
public class RainSplash : MonoBehaviour
{
    Transform Tf;
    [SerializeField] public Animator m_Animator;

    private void Awake()
    {
        Tf = transform;
    }

    public void StartSplash()
    {
        Timing.RunCoroutine(StartSplashC());
    }

    IEnumerator<float> StartSplashC()
    {
        // The random 0.3–0.8 s delay staggers the splashes started together by Rain.
        yield return Timing.WaitForSeconds(Random.Range(0.3f, 0.8f));
        Tf.localPosition = new Vector3(Random.Range(-14f, 14f), Random.Range(-2f, 0f), -1f);
        gameObject.SetActive(true);
        m_Animator.enabled = true;
    }

    public void ChangePos()
    {
        Tf.localPosition = new Vector3(Random.Range(-14f, 14f), Random.Range(-2f, 0f), -1f);
    }

    public void SplashOff()
    {
        m_Animator.enabled = false;
        gameObject.SetActive(false);
    }
}
