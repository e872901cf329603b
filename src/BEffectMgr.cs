/*
 * Spawns pooled visual effects. Awake registers the instance on GameMgr.Instance. Each Active
 * method then takes the next object from its pool, gets the effect component and hands it the
 * position. Most spawners return early once the game is over, but death, stun and NogadaEffect
 * spawns do not. Finished effects hand their object back through this registered instance, as
 * BallEffect and DeathEffect do with AddObj on their own pool. The stun overloads that return
 * StunEffect let the caller keep hold of the running effect.
 */
using System;
using UnityEngine;

public class BEffectMgr : MonoBehaviour
{
    /// <summary>
    /// Pools are assigned in the Inspector and each spawner draws from one. Grenade reuses the
    /// BoomEffect component, and GoldEffect uses GoldBEffect.
    /// </summary>
    [SerializeField] public MemoryPool Pool_DeathEffect;
    [SerializeField] public MemoryPool Pool_GoldBonus;
    [SerializeField] public MemoryPool Pool_GoldEffect;
    [SerializeField] public MemoryPool Pool_BoomEffect;
    [SerializeField] public MemoryPool Pool_AtkCardEffect;
    [SerializeField] public MemoryPool Pool_StunEffect;
    [SerializeField] public MemoryPool Pool_MiningEffect;
    [SerializeField] public MemoryPool Pool_PopBonus;
    [SerializeField] public MemoryPool Pool_BallEffect;
    [SerializeField] public MemoryPool Pool_NogadaEffect;
    [SerializeField] public MemoryPool Pool_GrenadeEffect;

    private void Awake()
    {
        // This must run before any effect calls back through GameMgr.Instance._BEffectMgr to
        // return itself to a pool.
        GameMgr.Instance._BEffectMgr = this;
    }

    public void NogadaEffect(Vector3 s_pos, CardInfo info)
    {
        GameObject _obj = Pool_NogadaEffect.GetNextObj();
        // The object is placed at z = 0 before activation, but the effect still receives the
        // original s_pos.
        _obj.transform.position = new Vector3(s_pos.x, s_pos.y, 0);
        _obj.GetComponent<NogadaEffect>().EffectActive(s_pos, info);
    }

    public void ActiveBallEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_BallEffect.GetNextObj();
        BallEffect script = obj.GetComponent<BallEffect>();
        script.EffectActive(pos);
    }
    public void ActivePopBonus(Vector3 pos, System.Int32 value)
    {
        // A value of 0 spawns nothing and plays no sound.
        if (value == 0 || GameMgr.Instance._EventMgr.m_GameOver) return;
        // PopBonus and both GoldBonus overloads play the same sound id before drawing from the
        // pool.
        GameMgr.Instance._SfxMgr.PlaySfx(60);
        var obj = Pool_PopBonus.GetNextObj();
        PopBEffect script = obj.GetComponent<PopBEffect>();
        script.EffectActvie(pos, value);
    }
    public void AcitveDeathEffect(Vector3 pos)
    {
        // There is no game-over check here, so death effects still spawn after the game ends.
        var obj = Pool_DeathEffect.GetNextObj();
        DeathEffect script = obj.GetComponent<DeathEffect>();
        script.EffectActive(pos);
    }
    public void ActiveGoldBonus(Vector3 pos, System.Int32 value)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        GameMgr.Instance._SfxMgr.PlaySfx(60);
        var obj = Pool_GoldBonus.GetNextObj();
        var script = obj.GetComponent<GoldBEffect>();
        script.EffectActvie(pos, value);
    }
    /// <summary>
    /// Same as the overload above, but it also passes a title through to GoldBEffect.
    /// </summary>
    public void ActiveGoldBonus(Vector3 pos, System.Int32 value, string title)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        GameMgr.Instance._SfxMgr.PlaySfx(60);
        var obj = Pool_GoldBonus.GetNextObj();
        var script = obj.GetComponent<GoldBEffect>();
        script.EffectActvie(pos, value, title);
    }
    public void ActiveUseEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_GoldEffect.GetNextObj();
        var script = obj.GetComponent<GoldBEffect>();
        script.UseEffectActive(pos);
    }
    public void ActiveBoomEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_BoomEffect.GetNextObj();
        var script = obj.GetComponent<BoomEffect>();
        script.BoomEffectActive(pos);
    }
    public void ActiveGrenadeEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_GrenadeEffect.GetNextObj();
        var script = obj.GetComponent<BoomEffect>();
        script.BoomEffectActive(pos);
    }
    public void ActiveAtkCardEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_AtkCardEffect.GetNextObj();
        var script = obj.GetComponent<AtkCardEffect>();
        script.EffectActive(pos);

    }
    public void ActiveMiningEffect(Vector3 pos)
    {
        if (GameMgr.Instance._EventMgr.m_GameOver) return;
        var obj = Pool_MiningEffect.GetNextObj();
        var script = obj.GetComponent<MiningEffect>();
        script.EffectActive(pos);
    }
    /// <summary>
    /// Returns the StunEffect so the caller can hold onto it. Like the other stun overloads, it
    /// skips the game-over check.
    /// </summary>
    public StunEffect ActiveStunEffect(Vector3 pos, float time)
    {
        var obj = Pool_StunEffect.GetNextObj();
        var script = obj.GetComponent<StunEffect>();
        script.StunActive(pos, time);

        return script;
    }
    public StunEffect ActiveStunEffect(Vector3 pos, Vector3 scale, float time)
    {
        var obj = Pool_StunEffect.GetNextObj();
        var script = obj.GetComponent<StunEffect>();
        script.StunActive(pos, scale, time);

        return script;
    }
    /// <summary>
    /// This variant passes the unit on to StunActive and returns nothing.
    /// </summary>
    public void ActiveStunEffect(Vector3 pos, Vector3 scale, float time, GameUnit _unit)
    {
        var obj = Pool_StunEffect.GetNextObj();
        var script = obj.GetComponent<StunEffect>();
        script.StunActive(pos, scale, time, _unit);
    }
}
