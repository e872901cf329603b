/*
 * Plays a pooled death effect. EffectActive lifts the position by 0.2 and starts a coroutine. The
 * coroutine plays the Spine "animation" once, fades and moves the object, then returns it to
 * Pool_DeathEffect after 0.5 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class DeathEffect : BEffect
{
    [SerializeField] SkeletonAnimation m_SpineAni;

    public override void EffectActive(Vector3 pos)
    {
        // 사망이펙트 원점보정.
        transform.position = new Vector3(pos.x, pos.y + 0.2f, pos.z);

        Timing.RunCoroutine(EffectActvieC());
    }

    IEnumerator<float> EffectActvieC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, "animation", false);
        Func.Instance.cocos2d.FadeOut(.5f, 1f, ref m_SpineAni);
        // A ref argument must be a variable, so gameObject is copied into a local first.
        var obj = gameObject;
        Func.Instance.cocos2d.MoveTo(new Vector2(0, 0.5f), 0.5f, ref obj);

        yield return Timing.WaitForSeconds(0.5f);
        GameMgr.Instance._BEffectMgr.Pool_DeathEffect.AddObj(gameObject);
    }

}
