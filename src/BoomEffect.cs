using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Explosion (bomb and grenade pools of BEffectMgr share it): plays at the position, then goes
/// back to the pool it came from, which is its parent.
/// </summary>
public class BoomEffect : BEffect
{
    [SerializeField] Animator m_Animator;

    Transform Tf;
    MemoryPool m_Pool;
    CoroutineHandle _corhandle;

    public void BoomEffectActive(Vector3 pos)
    {
        if (Tf == null) Tf = transform;
        if (m_Pool == null && Tf.parent != null) m_Pool = Tf.parent.GetComponent<MemoryPool>();
        Tf.position = new Vector3(pos.x, pos.y, -2f);
        m_Animator.enabled = true;
        m_Animator.Play("BoomEffect");
        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(EffectOffC());
    }

    IEnumerator<float> EffectOffC()
    {
        yield return Timing.WaitForSeconds(1f);
        m_Animator.enabled = false;
        if (m_Pool != null)
        {
            m_Pool.AddObj(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
