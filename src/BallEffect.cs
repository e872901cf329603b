/*
 * Plays one pooled ball effect. EffectActive resets the colour, places the effect at z = 0,
 * enables the animator and starts a timer. The timer fades the sprite, disables the animator after
 * 0.4 s and returns the object to Pool_BallEffect 0.4 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class BallEffect : MonoBehaviour
{
    [SerializeField] SpriteRenderer m_Spr;
    [SerializeField] Animator m_Animator;

    Transform Tf;
    CoroutineHandle _corhandle;

    public void EffectActive(Vector3 pos)
    {
        // The colour is reset because a previous use's fade may have left the sprite faded.
        m_Spr.color = Collector.Color_Basic;
        if (Tf == null) Tf = transform;

        Tf.position = new Vector3(pos.x, pos.y, 0);
        m_Animator.enabled = true;

        _corhandle = Timing.RunCoroutine(AnimatorOffC());
    }

    IEnumerator<float> AnimatorOffC()
    {
        Func.Instance.cocos2d.FadeOut(.4f, 0, ref m_Spr);

        yield return Timing.WaitForSeconds(.4f);
        m_Animator.enabled = false;

        yield return Timing.WaitForSeconds(.4f);
        GameMgr.Instance._BEffectMgr.Pool_BallEffect.AddObj(this.gameObject);
    }

    private void OnDestroy()
    {
        // Stops a pending return-to-pool step so it cannot run on a destroyed object.
        Timing.KillCoroutines(_corhandle);
    }
}
