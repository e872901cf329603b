/*
 * Pooled stun indicator with three ways to start. It can sit at a fixed spot at scale 0.2, sit at
 * a fixed spot with a given scale, or follow a unit. Each start runs EffectActvieC, which loops
 * the Spine animation, fades it, nudges it upward and returns the effect to the pool after the
 * given time. StunExit ends it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;

public class StunEffect : BEffect
{
    [SerializeField] SkeletonAnimation m_SpineAni;

    /// <summary>
    /// Unit the effect follows in Update. Null means the effect stays where it was placed.
    /// </summary>
    GameUnit m_Matser;
    Vector3 Pos_Dif;

    Transform Tf;

    CoroutineHandle _corhandle;
    CoroutineHandle _corMove;

    public void StunActive(Vector3 pos,float time)
    {
        m_Matser = null;

        if(Tf == null)
        {
            Tf = transform;
        }

        Tf.localScale = new Vector3(0.2f, 0.2f, 1f);
        Tf.position = new Vector3(pos.x, pos.y + 0.2f, -2f);
        _corhandle = Timing.RunCoroutine(EffectActvieC(time));
    }


    public void StunActive(Vector3 pos, Vector3 _scale,float time)
    {
        m_Matser = null;

        if (Tf == null)
        {
            Tf = transform;
        }

        Tf.localScale = new Vector3(_scale.x, _scale.y, 1f);
        Tf.position = new Vector3(pos.x, pos.y + 0.2f, -2f);
        _corhandle = Timing.RunCoroutine(EffectActvieC(time));
    }

    public void StunActive(Vector3 pos, Vector3 _scale, float time,GameUnit _unit)
    {
        m_Matser = null;

        if (Tf == null)
        {
            Tf = transform;
        }

        Tf.localScale = new Vector3(_scale.x, _scale.y, 1f);
        m_Matser = _unit;
        // In follow mode pos is an offset from the unit, not a world point. Update adds another
        // 0.2 on y, so pos (0, 1) sits 1.4 above the unit. The first Update does the placing.
        Pos_Dif = new Vector3(pos.x,pos.y + 0.2f,-2f);
        _corhandle = Timing.RunCoroutine(EffectActvieC(time));
    }



    IEnumerator<float> EffectActvieC(float time)
    {
        m_SpineAni.AnimationState.SetAnimation(0, "animation", true);
        Func.Instance.cocos2d.FadeOut(0.5f, 1, ref m_SpineAni);
        GameObject Obj = gameObject;
        // Starts a 0.1 upward move over 0.5 s. Its handle lets StunExit stop the move.
        _corMove = Func.Instance.cocos2d.MoveTo(new Vector2(0, 0.1f), 0.5f, ref Obj);

        yield return Timing.WaitForSeconds(time);
        // Clears the followed unit before pooling, so a pooled effect stops tracking it.
        m_Matser = null;
        GameMgr.Instance._BEffectMgr.Pool_StunEffect.AddObj(gameObject);      
    }

    /// <summary>
    /// Ends the stun early by stopping both coroutines and pooling at once.
    /// </summary>
    public void StunExit()
    {
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corhandle);
        m_Matser = null;
        GameMgr.Instance._BEffectMgr.Pool_StunEffect.AddObj(this.gameObject);
    }

    void Update()
    {
        if(m_Matser != null)
        {
            Tf.position = new Vector3(m_Matser.m_Tf.position.x + Pos_Dif.x, m_Matser.m_Tf.position.y + Pos_Dif.y + 0.2f, -2f);
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
