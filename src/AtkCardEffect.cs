using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Hit flash of the attack card's cursor strike (BEffectMgr.Pool_AtkCardEffect): plays its
/// animation at the cursor and goes back to the pool.
/// </summary>
public class AtkCardEffect : BEffect
{
    [SerializeField] Animator m_Animator;

    Transform Tf;
    CoroutineHandle _corhandle;

    public override void EffectActive(Vector3 pos)
    {
        if (Tf == null) Tf = transform;
        Tf.position = new Vector3(pos.x, pos.y, -2f);
        m_Animator.enabled = true;
        m_Animator.Play("AtkCardEffect");
        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(EffectOffC());
    }

    IEnumerator<float> EffectOffC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        m_Animator.enabled = false;
        GameMgr.Instance._BEffectMgr.Pool_AtkCardEffect.AddObj(gameObject);
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
