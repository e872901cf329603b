/*
 * Shows heal, power and soul-chain visuals, each hidden again by its own timer coroutine. Because
 * the handles are stored, a repeat call cancels the pending hide and restarts the timer, so an
 * older timer cannot cut the new showing short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class HealEffect : BEffect
{
    [SerializeField] ParticleSystem Parc_Heal;
    [SerializeField] ParticleSystem Parc_Power;
    [SerializeField] GameObject Obj_SoulChain;

    CoroutineHandle cor_heal;
    CoroutineHandle cor_power;
    CoroutineHandle cor_soul;

    /// <summary>
    /// Places the effect at z −1.6. Its hide coroutine is not stored, so AllEffectOff and a later
    /// EffectActive cannot cancel it.
    /// </summary>
    public override void EffectActive(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, pos.y, -1.6f);
        Parc_Heal.gameObject.SetActive(true);

        Timing.RunCoroutine(EffectOffC());
    }

    public void EffectActive()
    {
        Parc_Heal.gameObject.SetActive(true);
        Timing.KillCoroutines(cor_heal);
        cor_heal = Timing.RunCoroutine(EffectOffC());
    }

    IEnumerator<float> EffectOffC()
    {
        yield return Timing.WaitForSeconds(1.2f);
        Parc_Heal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the 1.5 s power display from the moment of each call.
    /// </summary>
    public void PowerEffectActive()
    {
        Parc_Power.gameObject.SetActive(true);
        Timing.KillCoroutines(cor_power);
        cor_power = Timing.RunCoroutine(PowerEffectOffC());
    }

    IEnumerator<float> PowerEffectOffC()
    {
        yield return Timing.WaitForSeconds(1.5f);
        Parc_Power.gameObject.SetActive(false);
    }

    public void AllEffectOff()
    {
        Timing.KillCoroutines(cor_power);
        Timing.KillCoroutines(cor_heal);
        Parc_Heal.gameObject.SetActive(false);
        Parc_Power.gameObject.SetActive(false);

        // The soul-chain object is optional and is touched only when assigned.
        if(Obj_SoulChain != null)
        {
            Obj_SoulChain.SetActive(false);
            Timing.KillCoroutines(cor_soul);
        }
    }

    /// <summary>
    /// time is how long the soul chain stays visible. A new call restarts it.
    /// </summary>
    public void SoulChainEffectActive(float time)
    {
        Timing.KillCoroutines(cor_soul);
        cor_soul = Timing.RunCoroutine(SoulChainC(time));
    }

    IEnumerator<float> SoulChainC(float time)
    {
        Obj_SoulChain.SetActive(true);
        yield return Timing.WaitForSeconds(time);
        Obj_SoulChain.SetActive(false);
    }

    void OnDestroy()
    {
        Timing.KillCoroutines(cor_power);
        Timing.KillCoroutines(cor_heal);
    }
}
