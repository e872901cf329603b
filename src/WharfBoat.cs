/*
 * Boat whose animator events drive its Spine animations. Start_Key plays the loaded sailing loop.
 * Arrive_Key unloads the cargo, then switches to the sinking animator state with the empty sailing
 * loop. UnderSea_Key plays the arrival state again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

/// <summary> 정박하는 보트 </summary>
public class WharfBoat : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    public SkeletonAnimation m_SpineAni;

    /// <summary> 애니메이션키 ( 도착 ) </summary>
    public void Arrive_Key()
    {
        Timing.RunCoroutine(Arrive_KeyC());
    }

    private IEnumerator<float> Arrive_KeyC()
    {
        // After game over, the unload and the 3.35s wait are skipped.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "cago_out", false);
            yield return Timing.WaitForSeconds(3.35f);
        }

        // This second check also catches a game over that happens during the wait, leaving the
        // boat in its current state.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_Animator.Play("UnderSeaAni");
            m_SpineAni.AnimationState.SetAnimation(0, "seafaring(cago_off)", true);
        }


    }

    /// <summary> 애니메이션키 ( 사라지기 ) </summary>
    public void UnderSea_Key()
    {
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            m_Animator.Play("Arrive_Ani");
        }
    }
    /// <summary> 애니메이션키 ( 도착 ) </summary>
    public void Start_Key()
    {
        m_SpineAni.AnimationState.SetAnimation(0, "seafaring(cago_on)" , true);
    }

}
