/*
 * Plays a pooled hammer effect. HammerActive spreads two hammers according to size, then starts a
 * coroutine. The coroutine activates the object, turns the animator on after 0.5 seconds and off 3
 * seconds later, then returns the object to the building manager's hammer pool unless m_PoolCheck
 * is set. HammerOff and OnDestroy stop that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class HammerEft : MonoBehaviour
{
    public Transform Tf_LeftHammer;
    public Transform Tf_RightHammer;
    public Animator m_Animator;
    [HideInInspector]
    public bool m_PoolCheck;
    CoroutineHandle _corhandle;
    public void HammerActive(int size)
    {
        // For sizes 1 to 4 each hammer sits 0.3 × size from the centre, so size 3 places them at
        // -0.9 and 0.9. Any other size keeps their previous positions.
        if (size == 1)
        {
            Tf_LeftHammer.localPosition = new Vector3(-0.3f, 0.3f, 0);
            Tf_RightHammer.localPosition = new Vector3(0.3f, 0.55f, 0);
        }
        else if (size == 2)
        {
            Tf_LeftHammer.localPosition = new Vector3(-0.6f, 0.3f, 0);
            Tf_RightHammer.localPosition = new Vector3(0.6f, 0.55f, 0);
        }
        else if (size == 3)
        {
            Tf_LeftHammer.localPosition = new Vector3(-0.9f, 0.3f, 0);
            Tf_RightHammer.localPosition = new Vector3(0.9f, 0.55f, 0);
        }
        else if (size == 4)
        {
            Tf_LeftHammer.localPosition = new Vector3(-1.2f, 0.3f, 0);
            Tf_RightHammer.localPosition = new Vector3(1.2f, 0.55f, 0);
        }
        _corhandle = Timing.RunCoroutine(HammerActiveC());
    }

    IEnumerator<float> HammerActiveC()
    {
        this.gameObject.SetActive(true);
        yield return Timing.WaitForSeconds(0.5f);
        m_Animator.enabled = true;

        yield return Timing.WaitForSeconds(3f);
        m_Animator.enabled = false;
        // When m_PoolCheck is set, the object stays active and is not handed back to the pool.
        if (!m_PoolCheck)
        {
            GameMgr.Instance._BuildingMgr.Pool_HammerEffect.AddObj(gameObject);
        }
    }

    public void HammerOff()
    {
        // Stopping the coroutine first keeps a pending step from re-enabling the animator or
        // pooling the object after it is switched off.
        Timing.KillCoroutines(_corhandle);
        this.gameObject.SetActive(false);
        m_Animator.enabled = false;
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
