using System.Collections.Generic;
using MEC;
using UnityEngine;

/// <summary>
/// Scaffold ("bone") effect from BuildingMgr.Pool_BuildEffect. Building: the scaffold rises,
/// stands while the structure goes up (BuildingMgr spawns it after 3.5 s), drops and goes back to
/// the pool. Repair: RepairUI keeps one; it rises while the repair button is held (BoneUp) and
/// drops on release (BoneDown), going back to the pool when the repair is done.
/// </summary>
public class BuildEffect : MonoBehaviour
{
    public Transform Tf_LeftBone;
    public Transform Tf_RightBone;
    public Animator m_Animator;

    CoroutineHandle _corhandle;

    /// <summary>
    /// Sizes 1 to 4 (the card's Effect_ValueD) spread the poles 0.35 units per size step, like
    /// HammerEft does with its hammers.
    /// </summary>
    void SizeSet(int size)
    {
        if (size < 1 || size > 4) return;
        Tf_LeftBone.localPosition = new Vector3(-0.35f * size, 0, 0);
        Tf_RightBone.localPosition = new Vector3(0.35f * size, 0, 0);
    }

    public void EffectActive(int size)
    {
        EffectActive(size, false);
    }

    public void EffectActive(int size, bool smoke)
    {
        SizeSet(size);
        Timing.KillCoroutines(_corhandle);
        _corhandle = Timing.RunCoroutine(EffectActiveC(smoke));
    }

    IEnumerator<float> EffectActiveC(bool smoke)
    {
        gameObject.SetActive(true);
        Play("BoneUp");
        yield return Timing.WaitForSeconds(3.5f);
        Play("BoneDown");
        yield return Timing.WaitForSeconds(0.5f);
        if (smoke)
        {
            GameMgr.Instance._BuildingMgr.SmokeEffect(transform.position);
        }
        m_Animator.enabled = false;
        GameMgr.Instance._BuildingMgr.Pool_BuildEffect.AddObj(gameObject);
    }

    /// <summary>
    /// Placed for a repair; stays down until BoneUp.
    /// </summary>
    public void RepairActive(int size)
    {
        SizeSet(size);
        Timing.KillCoroutines(_corhandle);
        gameObject.SetActive(true);
        Play("BoneDown");
    }

    public void BoneUp()
    {
        Timing.KillCoroutines(_corhandle);
        gameObject.SetActive(true);
        Play("BoneUp");
    }

    /// <summary>
    /// done true: the repair finished, so the effect drops and goes back to the pool; false: the
    /// button was released and RepairUI keeps the effect for the next press.
    /// </summary>
    public void BoneDown(bool done)
    {
        Play("BoneDown");
        if (done)
        {
            Timing.KillCoroutines(_corhandle);
            _corhandle = Timing.RunCoroutine(ReleaseC());
        }
    }

    IEnumerator<float> ReleaseC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        m_Animator.enabled = false;
        GameMgr.Instance._BuildingMgr.Pool_BuildEffect.AddObj(gameObject);
    }

    void Play(string state)
    {
        m_Animator.enabled = true;
        m_Animator.Play(state);
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
