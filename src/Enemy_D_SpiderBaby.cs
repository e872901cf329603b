/*
 * Drives a small enemy unit through spawn, walking toward x = 0, melee attacks, stuns and death,
 * using GameUnit state and MEC coroutines. ShowEvent either starts walking at once or, for a
 * nonzero time, runs ShowUpC as an entry move; during that move the unit stays in Death state with
 * its collider off. Spine callbacks drive combat: each Complete re-checks targets through
 * RangeOutAlarm and AttackSet, which restarts the attack animation, and that animation's Start
 * schedules the hit coroutine. _corHandle and _corMove hold the current hit and movement
 * coroutines and are killed before new ones start, and SetHP ends in UnitDeathC, which returns the
 * object to its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine;
using Spine.Unity;

public class Enemy_D_SpiderBaby : GameUnit
{
    /// <summary>
    /// Inspector walk speed, read when the unit spawns.
    /// </summary>
    [SerializeField, Header("-----------STAT----------")]
    float MoveSpeed;
    /// <summary>
    /// Seconds from the start of each attack to AttackCheck, including the fixed 0.3 s before the
    /// hit sound.
    /// </summary>
    [SerializeField] float m_AtkDelay;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // Targets are cleared on every spawn because the pooled object may still hold those from
        // its previous life.
        m_Wall = null;
        m_Enemy = null;
        // A time of 0 spawns the unit ready to walk; any other value spawns it in Death state with
        // its collider disabled, so it takes no hits and ignores targets until ShowUpC finishes.
        if (time == 0)
        {
            m_State = UnitState.Walk;
            BuffInit();
            m_Box2d.enabled = true;
            m_Outline = false;
            gameObject.SetActive(true);
            m_MeshRender.enabled = true;
            m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
            m_AttackRange.AttackRangeSet(this);
            // A speed left at 0 in the Inspector falls back to 1, so the unit still moves.
            m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
            m_HealEffect.transform.localPosition = new Vector3(0, 1.24f, -1.6f);
            // Damage numbers are nudged toward x = 0: +0.1 for a unit left of x = 0, -0.1
            // otherwise.
            m_UnitDmg.transform.localPosition = new Vector3(m_Tf.position.x < 0 ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0);
            m_SpineAni.timeScale = 1;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Guards the Spine subscriptions so a pooled unit that respawns many times adds each
            // handler only once; without it, every respawn would multiply the StartEvent and
            // CompleteEvent calls.
            if (!m_DelegateCheck)
            {
                m_DelegateCheck = true;
                m_SpineAni.AnimationState.Start += delegate (TrackEntry a)
                {
                    StartEvent();
                };
                m_SpineAni.AnimationState.Complete += delegate (TrackEntry a)
                {
                    CompleteEvent();
                };
            }
            MoveSet();
        }
        else
        {
            m_State = UnitState.Death;
            BuffInit();
            m_Box2d.enabled = false;
            m_Outline = false;
            gameObject.SetActive(true);
            m_MeshRender.enabled = true;
            m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
            m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
            m_HealEffect.transform.localPosition = new Vector3(0, 1.24f, -1.6f);
            m_UnitDmg.transform.localPosition = new Vector3(m_Tf.position.x < 0 ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0);
            m_SpineAni.timeScale = 1;

            if (!m_DelegateCheck)
            {
                m_DelegateCheck = true;
                m_SpineAni.AnimationState.Start += delegate (TrackEntry a)
                {
                    StartEvent();
                };
                m_SpineAni.AnimationState.Complete += delegate (TrackEntry a)
                {
                    CompleteEvent();
                };
            }
            // The state is Death here, so MoveSet returns without moving; ShowUpC does the entry
            // move and calls MoveSet itself afterwards.
            MoveSet();
            _corHandle = Timing.RunCoroutine(ShowUpC());
        }
        // The enum index is cast and shifted by one, so UnitKind value n raises alarm slot n - 1.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// Staggers the entry by a random 0–1 s. It then plays the non-looping "in" animation while
    /// cocos2d.MoveBy runs for 2.5 s, using the unit's own x and the y of the wave manager's ready
    /// position for its side. After a further 0.83 s it switches to Walk, re-enables the collider,
    /// refreshes the attack range and starts MoveSet.
    /// </summary>
    IEnumerator<float> ShowUpC()
    {
        yield return Timing.WaitForSeconds(Random.Range(0f, 1f));
        _corMove = Func.Instance.cocos2d.MoveBy(
            new Vector2(m_Tf.position.x, GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0).y),
            2.5f, 1, ref obj);

        // With either IsRight setting, these two lines leave CurRight equal to x > 0. For example,
        // with IsRight false at x = 3, flipX is false and CurRight is !false = true.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "in", false);

        // Polls every frame until the entry move coroutine ends.
        while (Timing.IsRunning(_corMove))
        {
            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.83f);
        OutlineReset();
        m_Wall = null;
        m_Enemy = null;
        m_State = UnitState.Walk;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        MoveSet();
    }

    /// <summary>
    /// Moves the buff icon toward x = 0: -0.1 for a unit right of x = 0, +0.1 otherwise.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
            return;
        }

        m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
    }
    /// <summary>
    /// Unless the unit is dead or stunned, kills any running hit or movement coroutine so only one
    /// drives the transform. The unit then walks toward x = 0 at m_MoveSpeed times the buff speed
    /// multiplier: speed 2 with multiplier 1.5 gives (-3, 0) at x = 4 and (3, 0) at x = -4.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;

            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed *
               (m_Buff.GetSpdValue()) * -1 : m_MoveSpeed * (m_Buff.GetSpdValue()), 0), 1, ref obj);
        }
    }
    /// <summary>
    /// Only while already walking, rebuilds the looping move from the current multiplier and facing
    /// and leaves the run animation playing.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed *
               (m_Buff.GetSpdValue()) * -1 : m_MoveSpeed * (m_Buff.GetSpdValue()), 0), 1, ref obj);
        }
    }
    /// <summary>
    /// Ignored while already stunned, while dead, or when the unit kind is Enemy6; _corStun is kept
    /// so that SetHP can cancel the stun on death.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    /// <summary>
    /// EnemyStunSet may change the stun duration through ref and returns a flag. When the flag is
    /// false, a stun effect appears 0.5 above the unit for that duration.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        var _saveState = m_State;
        float ypos = m_Tf.position.y;
        var arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x,
                   m_Tf.position.y + 0.5f, -2), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;
        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1;
        }

        // The state saved before the stun comes back, unless the unit died during the stun, in
        // which case Death must stay.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        // With the flag set, the movement coroutine is stopped and the unit is put back at the y
        // it had when the stun began.
        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An interrupted attack resumes its pending hit coroutine. A walking unit chooses between
        // walking on and attacking any target that is now set.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
            {
                MoveSet();
            }
            else
            {
                AttackSet();
            }
        }
    }
    /// <summary>
    /// Enters Attack unless the unit is dead or in Push, cancelling movement and any pending hit.
    /// It faces the enemy first, then the wall, then the building; flipX is true when the target's
    /// x is equal to or greater than the unit's. Setting the animation raises Spine's Start, which
    /// reaches StartEvent and schedules a hit, and its Complete leads back here through
    /// CompleteEvent and RangeOutAlarm.
    /// </summary>
    public override void AttackSet()
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Push))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Attack;

            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, true);
        }
    }
    /// <summary>
    /// Keeps an existing target, so a second unit entering range doesn't replace it, but always
    /// re-enters AttackSet.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    /// <summary>
    /// Negative values are damage and positive values are healing; an active HealDbuff turns
    /// healing into 0. HP is capped at m_MaxHP, so 10 of 12 healed by 5 becomes 12. Calls after
    /// death or at HP 0 are ignored, so the death path runs only once.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    m_UnitHeal.ActiveDmg(value);
                }
                else
                {
                    value = 0;
                }
            }

            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            // Only damage that leaves the unit alive blinks red; a killing blow goes straight to
            // the death path.
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red);
            }

            if (m_HP <= 0)
            {
                // The unit leaves the live enemy list at once, before the delayed death sequence,
                // and its movement, hit, blink and stun coroutines are cancelled so none of them
                // acts on the dying unit.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corStun);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Pays gold and shows the death effect immediately. It disables both the body and attack-range
    /// colliders, freezes the animation and fades it out over 0.5 s. One second later, the object
    /// goes back to Pool_D_SpiderBaby and the reward and kill counters update.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }

        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(298);
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_SpiderBaby.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    /// <summary>
    /// Acts only in Attack: it schedules AttackCheckC while any target exists, and otherwise falls
    /// back to walking.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// Times one hit: the sound plays at 0.3 s and AttackCheck runs at m_AtkDelay from the start,
    /// so a delay of 1.0 gives the hit at 1.0 s.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(0.3f);
        GameMgr.Instance._SfxMgr.PlaySfx(297);
        yield return Timing.WaitForSeconds(m_AtkDelay - 0.3f);
        AttackCheck();
    }
    /// <summary>
    /// RangeOutCheck runs first so that List_AttackUnit reflects who is still in range. In Attack,
    /// a unit with no enemy walks if nothing is left, otherwise takes the first listed unit or
    /// keeps hitting a wall or building; a unit that still has an enemy simply re-enters AttackSet.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                {
                    MoveSet();
                }
                else if (m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if (m_Wall != null || m_Building != null)
                {
                    AttackSet();
                }
            }
            else
            {
                AttackSet();
            }
        }
    }

    /// <summary>
    /// Each finished animation re-evaluates targets, except after death.
    /// </summary>
    public override void CompleteEvent()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Cancels the stored coroutine handles so they stop running for a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
