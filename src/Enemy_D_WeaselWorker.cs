/*
 * Drives a melee enemy with a directional shield through its spawn, walk, attack, stun and death
 * states, using MEC coroutines for timing and Spine animation events for the attack loop.
 * ShowEvent hides the unit for a random delay, places it at a wave ready position and starts it
 * walking toward x = 0. An attack runs as a cycle: AttackSet plays the one-shot attack animation,
 * its Start event launches AttackCheckC, which hits after m_AtkDelay, and its Complete event calls
 * RangeOutAlarm, which replays the attack or walks on. _corHandle and _corMove are shared by all
 * states and killed before each state change. A lethal SetHP hands off to UnitDeathC, which fades
 * the unit and returns it to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy_D_WeaselWorker : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float m_AtkDelay;
    [SerializeField]
    private ShieldRange2 m_Shield;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The spawn coroutine is kept in _corHandle, the same handle that MoveSet and AttackSet
        // kill.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        // The unit stays hidden during the wait; the extra random 0 to 3 s staggers units spawned
        // with the same time.
        gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        BuffInit();

        // The current side (x > 0 means right) is passed so the ready position is picked for that
        // side.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);

        // Resets state left over from a previous life of this pooled object: collider on, outline
        // off, full white tint, targets cleared.
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);
        m_Shield.ShieldRangeSet(this);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Handlers are attached only once per instance because the pooled object runs ShowEvent
        // again on each reuse; without the flag every respawn would add another StartEvent and
        // CompleteEvent call.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (a) =>
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += (a) =>
            {
                CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();
        // The alarm index is the UnitKind value minus one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// Moves the buff icon to x = -0.2 when the unit is on the right side and to 0.2 on the left,
    /// keeping its y.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
    }
    /// <summary>
    /// Starts walking toward x = 0 unless the unit is dead or stunned. In both branches of the
    /// flip, CurRight ends up equal to x &gt; 0; IsRight only decides whether the skeleton needs
    /// flipX for that facing.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && StunCheck == false)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = (IsRight) ? m_Tf.position.x > 0f : (m_Tf.position.x > 0f) == false;
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_Shield.DirectionSet(!m_SpineAni.skeleton.flipX);
            // Velocity is speed times the buff speed multiplier, signed toward x = 0. For example,
            // speed 2 and multiplier 1.5 at x = 4 give (-3, 0).
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 :
                m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }

    /// <summary>
    /// Restarts only the mover while walking, so it picks up the current speed multiplier; the
    /// state and looping run animation are left as they are, and other states ignore the call.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && StunCheck == false)
        {
            if (m_State == UnitState.Walk)
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                m_SpineAni.skeleton.flipX = (IsRight) ? m_Tf.position.x > 0f : (m_Tf.position.x > 0f) == false;
                CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
                _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 :
                    m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
            }
        }
    }

    /// <summary>
    /// A stun is ignored while already stunned, for UnitKind.Enemy6, or when dead.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (StunCheck == false)
        {
            if (m_Index != UnitKind.Enemy6)
            {
                if (m_State != UnitState.Death)
                {
                    Timing.RunCoroutine(StunSetC(time, _unit));
                }
            }
        }
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state and height are captured so they can be restored when the stun ends.
        UnitState _saveState = m_State;
        var ypos = m_Tf.position.y;
        // EnemyStunSet may change time through ref; its result selects the arrow case, which shows
        // no stun effect and has its height restored afterwards.
        bool arrow = base.EnemyStunSet(ref time);
        
        if (arrow == false)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);
        // StunCheck is cleared before the MoveSet or AttackSet below, since MoveSet does nothing
        // while it is set.
        StunCheck = false;

        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1f;
        }
        // A death during the stun wins over the saved state.
        m_State = (m_State != UnitState.Death) ? _saveState : UnitState.Death;
        if (arrow == true && m_State != UnitState.Death)
        {
            // The mover is stopped and y is put back to its pre-stun value; x is kept.
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        if (m_State == UnitState.Attack)
        {
            // An attacking unit resumes the timer in _corHandle instead of restarting its
            // animation.
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            // A walking unit that gained a target during the stun attacks instead of walking on.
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
    /// Enters the attack state unless dead or being pushed. Facing uses the first target set, in
    /// the order enemy, wall, building, and flipX is true when that target is to the right. The
    /// one-shot animation fires the Start event that begins AttackCheckC, and its completion fires
    /// CompleteEvent.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Attack;
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? true : false;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = (m_Wall.m_Tf.position.x > m_Tf.position.x) ? true : false;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = (m_Building.m_Tf.position.x > m_Tf.position.x) ? true : false;
            }
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            // The shield turns with the attacker, facing !flipX.
            m_Shield.AttackSet(!m_SpineAni.skeleton.flipX);
        }
    }

    /// <summary>
    /// A newly detected unit becomes the target only if none is held; AttackSet runs either way and
    /// restarts the current attack.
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
    /// A negative value is damage and a positive one is healing; calls while dead or at 0 HP are
    /// ignored. Under HealDbuff a heal is zeroed and shows nothing. HP is capped at m_MaxHP.
    /// Example: HP 10 and value -15 show 15 damage, HP becomes -5, there is no red blink, and death
    /// starts.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death)
        {
            if (m_HP > 0)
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

                if (value < 0)
                {
                    if (m_HP > 0)
                    {
                        HitBlink(ColorType.Red);
                    }
                }

                if (m_HP <= 0)
                {
                    // Removal from the list and the Death state are set before the coroutines are
                    // killed, so later SetHP calls return early.
                    GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                    m_State = UnitState.Death;

                    Timing.KillCoroutines(_corHandle);
                    Timing.KillCoroutines(_corMove);
                    Timing.KillCoroutines(_corBlink);

                    Timing.RunCoroutine(UnitDeathC());
                }
            }
        }
    }

    /// <summary>
    /// Turns off collisions, effects and animation at once, grants gold and shows the death effect.
    /// After a 2 s wait that covers the 0.5 s fade, it returns the object to its pool and counts
    /// the kill.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
            m_StunEffect.StunExit();
        m_Buff.AllBuffOff();
        m_Shield.m_collider.enabled = false;
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxIndex.Enemy_Death2);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_WeaselWorker.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Runs on every Spine animation start but acts only in the attack state: it starts the hit
    /// timer if a target remains and walks otherwise.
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
    /// The total time from animation start to the hit is m_AtkDelay. With 1.2, the sound plays at
    /// 0.5 s and AttackCheck at 1.2 s. AttackSet kills this handle, so a restarted attack or a move
    /// cancels a pending hit.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxIndex.Enemy_TodoorHit);
        yield return Timing.WaitForSeconds(m_AtkDelay - 0.5f);
        AttackCheck();
    }

    /// <summary>
    /// Reached when an animation completes. After the range refresh, the attack state keeps
    /// attacking a held enemy, takes the first unit in range, attacks a wall or building, or walks
    /// on when nothing is left; other states get only the refresh.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0)
                {
                    if (m_Wall == null && m_Building == null)
                    {
                        MoveSet();
                    }
                    else
                    {
                        AttackSet();
                    }
                }
                else
                {
                    if (m_AttackRange.List_AttackUnit.Count != 0)
                    {
                        m_Enemy = m_AttackRange.List_AttackUnit[0];
                        AttackSet();
                    }
                    else if (m_Wall != null || m_Building != null)
                    {
                        AttackSet();
                    }
                }
            }
            else
            {
                AttackSet();
            }

        }
    }

    /// <summary>
    /// Spine fires Complete on each loop of the run animation too, so this also runs while walking.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Kills every coroutine handle so none keeps running against a destroyed object.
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
