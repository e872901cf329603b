/*
 * Drives one bee sprite in a swarm owned by a BeeMgr. The manager calls BeeInit to fade the bee in
 * and face it, and BeeOff to fade it out and deactivate it. While the bee overlaps an enemy unit,
 * it stuns that unit for whatever stun time the manager has left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Bee : MonoBehaviour
{
    public SpriteRenderer m_Spr = null;
    public Animator m_Animator = null;

    CoroutineHandle _corhandle;
    CoroutineHandle _corFade;
    CoroutineHandle _corExit;

    Transform Tf;
    [HideInInspector]
    public bool m_ResetCheck;
    bool m_ExitCheck;
    /// <summary>
    /// Owner swarm, read for its stun clock in RangeCheck, so BeeInit must run before a trigger can
    /// use it.
    /// </summary>
    BeeMgr m_BeeMgr;

    /// <summary>
    /// 벌레 셋팅
    /// </summary>
    public void BeeInit(bool right, BeeMgr _mgr)
    {
        m_ExitCheck = false;
        // The sprite starts from the transparent colour so the 0.5 s fade-in that follows begins
        // from invisible.
        m_Spr.color = Collector.Color_Transparent;
        _corFade = Func.Instance.cocos2d.FadeIn(0.5f, 1f, ref m_Spr);
        m_BeeMgr = _mgr;
        m_ResetCheck = false;
        if (Tf == null) { Tf = transform; }
        m_Animator.Play("BeeIdle");
        // The sprite is flipped when BeeMgr reports that the swarm starts right of x = 0.
        m_Spr.flipX = right;
    }

    /// <summary>
    /// 애니메이션 리셋
    /// </summary>
    public void AniReset()
    {
        if (m_ResetCheck == true)
        {
            // Picks one of five idle clips with equal odds; Random.Range with int bounds excludes
            // 5, so rand is 0 to 4.
            int rand = Random.Range(0, 5);
            if (rand == 0)
            {
                m_Animator.Play("BeeIdle");
            }
            else if (rand == 1)
            {
                m_Animator.Play("BeeIdle2");
            }
            else if (rand == 2)
            {
                m_Animator.Play("BeeIdle3");
            }
            else if (rand == 3)
            {
                m_Animator.Play("BeeIdle4");
            }
            else if (rand == 4)
            {
                m_Animator.Play("BeeIdle5");
            }
        }
    }

    /// <summary>
    /// 벌레 끄기
    /// </summary>
    public void BeeOff(float time)
    {
        _corhandle = Timing.RunCoroutine(_BeeOffC(time));
    }
    IEnumerator<float> _BeeOffC(float time)
    {
        _corFade = Func.Instance.cocos2d.FadeOut(time, 0f, ref m_Spr);
        // Deactivation waits the same time as the fade so the bee hides once the fade has run.
        yield return Timing.WaitForSeconds(time);
        gameObject.SetActive(false);
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        RangeCheck(collision);
    }
    void OnTriggerStay2D(Collider2D collision)
    {
        RangeCheck(collision);
    }
    void RangeCheck(Collider2D collision)
    {
        GameUnit unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit == null) { return; }
        
        // The stun length is the manager's remaining time, m_StunTime minus m_ActTime. For
        // example, 3 s total with 2.95 s elapsed leaves 0.05 s, which is under the 0.1 s floor, so
        // no stun is applied. OnTriggerStay2D repeats this check on each physics step.
        if (unit.m_UnitIndex == UnitIndex.Enemy && (m_BeeMgr.m_StunTime - m_BeeMgr.m_ActTime) > 0.1f)
        {
            unit.StunSet(m_BeeMgr.m_StunTime - m_BeeMgr.m_ActTime, null);
        }
    }
    void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corFade);
    }
}
