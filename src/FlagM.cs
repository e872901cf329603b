/*
 * A pooled allied flag-bearer unit that spawns, wanders near its saved home point and boosts
 * nearby allies' attack on a timer. It chases, attacks, gets stunned or knocked back, follows wall
 * commands and dies through a single `m_State` state machine. Movement runs as MEC coroutines
 * stored in `_corHandle` and `_corFreeFunc`, and tweens are tracked in `m_MoveInfo`. Nearly every
 * transition sets `m_MoveInfo.end` and kills both handles before it starts new work, so only one
 * movement drives the unit at a time. Spine animation start and complete events feed `StartEvent`
 * and `CompleteEvent`, which start the attack delay and re-evaluate targets.
 */
using Spine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MEC;
using Spine.Unity;
using System;

/// <summary>
/// Unit subclass whose overrides replace the base movement, attack, stun and death flow with
/// flag-specific behaviour. It reuses the base fields for position, buffs, target and coroutine
/// handles.
/// </summary>
public class FlagM : GameUnit
{
    /// <summary>
    /// Base speed from the Inspector. `ShowEvent` treats 0 as 1, so an unset value still lets the
    /// unit move.
    /// </summary>
    [SerializeField, Header("-----------STAT----------")]
    private float MoveSpeed;
    /// <summary>
    /// Seconds `AttackCheckC` waits after an attack animation starts before calling `AttackCheck`.
    /// </summary>
    [SerializeField]
    private float m_AtkDelay;
    /// <summary>
    /// Handle of the aura loop started by `BuffSet`. It is killed on death, on card return and on
    /// destroy so the loop stops with the unit.
    /// </summary>
    CoroutineHandle _corBuff;

    /// <summary>
    /// Runs each time the pooled object is shown. It resets target, speed, skin, animation and
    /// state, then starts the aura and wandering.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        m_Enemy = null;
        // Example: with MoveSpeed 0 and a Dancer per-value of 0.2, speed becomes 1 × 1.2 = 1.2.
        m_MoveSpeed = (MoveSpeed == 0) ? 1f : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= 1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        }

        m_Index = UnitKind.Flag;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // The spawn point becomes the home position that wandering, returning and command targets
        // are measured from.
        Pos_Save = m_Tf.position;
        m_Buff.BuffInit(this);
        if (m_Upgrade)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("bacis");
        }
        // Alpha is set to zero first, so the following FadeIn starts from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 0f));
        m_MeshRender.enabled = true;
        // The integer overload of Random.Range excludes its upper bound, so one of 125, 126 or 127
        // is picked.
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(125, 128));
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        m_UnitHeal.m_Time = 1f;
        m_SpineAni.timeScale = 1f;
        // State must be Idle before `FreeMove` below, because `FreeMove` does nothing from any
        // other state.
        m_State = UnitState.Idle;
        if(m_Upgrade)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "E_idle", true);
        }
        else
        {
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
        // Pooled objects run `ShowEvent` repeatedly, so the flag keeps the Spine handlers from
        // being added again. Without it, each reuse would fire `StartEvent` and `CompleteEvent`
        // once more per event.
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
        BuffSet();
        FreeMove();
    }

    /** 기절 **/
    public override void StunSet(float time, GameUnit _unit)
    {
        // A second stun while one is active is ignored rather than stacked or extended, and a dead
        // unit cannot be stunned.
        if (!StunCheck && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The pre-stun state is kept so the unit can resume or re-plan when the stun ends.
        UnitState _saveState = m_State;
        StunCheck = true;
        // The height is saved because the knockback arcs move the unit vertically, and knockback
        // recovery snaps it back to this y.
        float ypos = m_Tf.position.y;
        // Coroutines are paused rather than killed so that an interrupted attack can be resumed
        // after the stun.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order || m_State == UnitState.FreeMove)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        if (m_MoveInfo != null)
        {
            m_MoveInfo.end = true;
        }
        if (m_BezInfo != null)
        {
            m_BezInfo.end = true;
        }
        // An Enemy9 attacker and a null attacker both show the same stun effect. Other attackers
        // fall through to push or poison handling.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        }
        
        else if (_unit.m_Index == UnitKind.Enemy8) // 독쥐에게 공격당하면 잠시 멈춤 + 중독
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral) //타겟이 부딪히면 밀림
        {
            // Push is 0.5 ± 0.1 for BigRat and 1 ± 0.1 for LizardGeneral. Example: push 0.5, unit
            // at x = 0, attacker to the right: the arc passes (-0.5, y+0.5) and lands at (-1, y).
            float push = UnityEngine.Random.Range(-0.1f, 0.1f) + ((_unit.m_Index == UnitKind.BigRat) ? 0.5f : 1f);
            /* 어디에서 공격을 받았는지 판단 */
            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x - push, m_Tf.position.y + push, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x + push, m_Tf.position.y + push, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            // After being pushed away, the current target is dropped from the attack list and
            // cleared, so target selection starts fresh after the stun.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing) // 보스의 경우 특수하게 처리
        {
            if (_unit.m_State == UnitState.Rush) // 돌진 공격에는 크게 밀림
            {
                // A rush pushes 1.5 ± 0.2 with a fixed 0.8 lift, landing about 3 units away. Other
                // WeaselKing states cause no movement but still clear the target below.
                float push = UnityEngine.Random.Range(-0.2f, 0.2f) + 1.5f;
                /* 어디에서 공격을 받았는지 판단 */
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - push, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + push, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            else if (_unit.m_State == UnitState.Attack) // 평타에 살짝 밀림
            {
                float push = UnityEngine.Random.Range(-0.1f, 0.1f) + 0.5f;
                /* 어디에서 공격을 받았는지 판단 */
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - push, m_Tf.position.y + push, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + push, m_Tf.position.y + push, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + (push * 2f), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }

        // Push state plus a timeScale of 0 freezes the animation for the stun. `FightMove` checks
        // Push so it does not start a move coroutine meanwhile.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0f;
        yield return Timing.WaitForSeconds(time);
        // If the unit died or was deactivated during the wait, nothing is restored.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1f;
            // Order and FreeMove revert to Idle, so the unit re-plans instead of continuing a
            // paused move. Attack, Walk and Idle are restored as they were.
            m_State = (_saveState == UnitState.Order || _saveState == UnitState.FreeMove) ? UnitState.Idle : _saveState;
            StunCheck = false;
            // After a knockback, the paused coroutines are discarded and y is reset. The unit then
            // re-runs its pending wall command (Setback buff means setback true) or re-evaluates
            // through `CompleteEvent`.
            if(_unit != null ? _unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral : false )
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                {
                    m_BezInfo.end = true;
                }
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    // The wall passed in is the current one, so `FightMove` does not grant the
                    // RushLeader bonus again here.
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
            else if(m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else
            {
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
        }
    }

    /** 버프 오라 **/
    private void BuffSet()
    {
        _corBuff = Timing.RunCoroutine(BuffSetC());
    }
    /// <summary>
    /// The first pulse comes after 1 s, then one pulse every 6 s until the state becomes Death.
    /// </summary>
    IEnumerator<float> BuffSetC()
    {
        yield return Timing.WaitForSeconds(1f);
        while (!m_State.Equals(UnitState.Death))
        {
            for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
            {
                // Distance is horizontal only. Every listed ally within 3.5 units on x that has a
                // buff component gets AtkUp of `m_AtkBuf` and the power effect.
                if (Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 3.5f)
                {
                    if (GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Buff != null)
                    {
                        GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Buff.BuffSet(BuffIdx.AtkUp, m_AtkBuf, 5f);
                        GameMgr.Instance._PoolMgr.List_OurUnit[i].m_HealEffect.PowerEffectActive();
                    }
                }
            }
            /** 트럼펫 체크 **/
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Trumpet))
            {
                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
                {
                    // Trumpet debuffs only enemies that are alive and active within 3.5 units.
                    // ValueB is negated so the AtkDown value is negative.
                    if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_State != UnitState.Death && GameMgr.Instance._WaveMgr.List_Enemy[i].gameObject.activeSelf)
                    {
                        if (Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position) < 3.5f)
                        {
                            GameMgr.Instance._WaveMgr.List_Enemy[i].m_Buff.BuffSet(BuffIdx.AtkDown, -GameMgr.Instance._AdvisorUI.GetValueB(Advisor.Trumpet), 5);
                        }
                    }
                }
            }
            yield return Timing.WaitForSeconds(6f);
        }
    }

    #region FightMove 명령
    /// <summary>
    /// The command is ignored when the unit is dead or already under an Order. The RushLeader
    /// attack bonus applies only when the command names a different wall from the current one.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Order)) //명령 상태가 아닐 때 명령 가능
        {
            if (m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader),
                    GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                m_HealEffect.PowerEffectActive();
            }
            m_Wall = _wall;
            Pos_Save = MakePosSave();
            if (!setback) //끌어들이기
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // The Order buff stores the signed x distance to the target. Example: from x = 1
                // to a target at 6.05, the value is 5.05.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
            }
            else //몰아넣기
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0f, 99f);
            }

            // While pushed, only the wall, home point and command buffs are updated. The stun
            // coroutine re-issues `FightMove` after recovery because it sees the buff.
            if (m_State != UnitState.Push)
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }
    }

    /** 명령 후 이동할 저장된 위치 잡아주기 **/
    Vector3 MakePosSave()
    {
        float Range = UnityEngine.Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + Range + (m_Wall.m_Tf.position.x > 0f ? 1f : -1f), Pos_Save.y, Pos_Save.z);
    }

    /** 명령 이동 **/
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = ((Pos_Save.x - m_Tf.position.x) > 0) ? false : true;
        // Travel time = distance / (speed × speed buff). Example: 3 units at speed 1.5 with a buff
        // of 1 takes 2 s.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        while (m_MoveInfo != null ? !m_MoveInfo.end : false)
        {
            yield return 0f;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // On arrival the unit faces away from the centre: right on the positive side, left on the
        // negative side.
        m_SpineAni.skeleton.flipX = (Pos_Save.x > 0f) ? false : true;
        if (m_Upgrade)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "E_idle", true);
        }
        else
        {
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
        m_State = UnitState.Idle;
    }
    #endregion

    #region 배회로 이동
    /// <summary>
    /// Wandering starts only from Idle, and only when the home side has no active alarm. A home
    /// point at exactly x = 0 starts nothing.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }
    /// <summary>
    /// One wander step: idle for a random pause, longer once there are 50 or more allied units,
    /// then walk to a position from `GetRandMovePos`. It then restarts itself under `_corFreeFunc`,
    /// so killing that handle ends the loop.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1f;
        if (m_Upgrade)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "E_idle", true);
        }
        else
        {
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
        }
        else
        {
            // With a float second argument the float overload is used, so the pause is any value
            // from 2 to 4.5 s.
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(2, 4.5f));
        }
        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = (xpos > m_Tf.position.x) ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        // Same time formula as `FightMoveC`: horizontal distance divided by speed × speed buff.
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    #endregion

    #region 보스가 경보를 울리면 MoveReCall 호출
    /// <summary>
    /// Re-syncs a running move, for example after a speed change. It acts only while moving, not
    /// stunned, and with an unfinished tween.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    // A posXY of 3 keeps the tween but sets its x speed to the signed current
                    // speed divided by its time. A posXY of 1 ends the tween and starts a fresh
                    // one toward `Pos_Save`.
                    if (m_MoveInfo.posXY == 3)
                    {
                        float speed = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2(speed / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1)
                    {
                        m_MoveInfo.end = true;
                        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }
    }
    #endregion

    #region 이동
    /// <summary>
    /// Starts an endless horizontal walk in the facing direction at current speed. The sign comes
    /// from flipX: flipped means negative x. It does nothing under an Order.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_SpineAni.timeScale = 1f;
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2((m_SpineAni.skeleton.flipX ?
                m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
        }
    }
    /// <summary>
    /// Walks toward a unit unless the flag has strayed farther than `Defines.TeamRange` from its
    /// wall, in which case it returns home instead.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            /** 팀 반경 체크 **/
            if (m_Wall != null)
            {
                if (Func.Instance.DistanceX(m_Tf.position.x, m_Wall.m_Tf.position.x) > Defines.TeamRange)
                {
                    BackMoveSet();
                    return;
                }
            }
            
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_SpineAni.timeScale = 1f;
            m_State = UnitState.Walk;
            // The unit faces the target: flipX is true when the target lies to the left.
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > _unit.m_Tf.position.x) ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2((m_SpineAni.skeleton.flipX ?
                m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
            if (m_Wall != null)
            {
                // The wall UI is told this unit is answering the alarm raised by `_unit`.
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
            }
        }
    }
    #endregion

    #region 돌아가기
    /// <summary>
    /// Returns to `Pos_Save` on `_corHandle`. It is refused while under an Order so commanded
    /// marches are not cancelled.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            _corHandle = Timing.RunCoroutine(BackMoveSetC());
        }
    }
    /// <summary>
    /// Ends in `IdleSet` either way. If the unit is already exactly at `Pos_Save`, it idles at
    /// once.
    /// </summary>
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            /** 성벽 파괴 시 복구 성벽으로 정보 갱신 **/
            if (m_Wall != null ? m_Wall.m_Repair : false)
            {
                Wall UnitWall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (UnitWall != null)
                {
                    // Only a nearest wall on the same side is adopted, tested by a positive
                    // product of x values. Example: 5 × 4 = 20 is accepted, while -5 × 4 = -20 is
                    // ignored.
                    if (UnitWall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = UnitWall;
                        Pos_Save = MakePosSave();
                    }
                }
            }
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = (m_Tf.position.x - Pos_Save.x > 0) ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= (m_MoveSpeed * m_Buff.GetSpdValue());
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            // The wait matches the tween duration, so `IdleSet` runs on arrival.
            yield return Timing.WaitForSeconds(time);
            IdleSet(0f);
        }
        else
        {
            IdleSet(0f);
        }
    }
    #endregion

    #region 대기
    /// <summary>
    /// Stops every movement, clears command buffs and faces outward by side: right when x &gt; 0,
    /// left otherwise.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0f) ? false : true;
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            if (m_Upgrade)
            {
                m_SpineAni.AnimationState.SetAnimation(0, "E_idle", true);
            }
            else
            {
                m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
            }
        }
    }
    #endregion

    #region 공격
    /// <summary>
    /// Outside an Order it always attacks. Under an Order it attacks only when `m_Enemy` (which
    /// must be set) lies in the direction being faced, so the march is not reversed to fight.
    /// </summary>
    public override void AttackSet()
    {
        bool AttackOrderCheck = false;
        if (m_State.Equals(UnitState.Order))
        {
            
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    AttackOrderCheck = true;
                }
            }
            if (m_SpineAni.skeleton.flipX)
            {
                if(m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    AttackOrderCheck = true;
                }
            }
        }
       
        if(AttackOrderCheck || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            // The non-looping attack animation runs at half speed. Its start triggers `StartEvent`
            // and its completion triggers `CompleteEvent` to re-evaluate.
            m_SpineAni.timeScale = 0.5f;
            m_State = UnitState.Attack;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }
    #endregion
    #region 적 감지 경보
    /// <summary>
    /// An existing target is kept. A newly detected unit is adopted only when there is none.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_Enemy == null)
            {
                m_Enemy = _unit;
            }
            AttackSet();
        }
    }
    #endregion

    /// <summary>
    /// Besides the base handling, it stops the aura loop and returns the object to the flag pool.
    /// </summary>
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        Timing.KillCoroutines(_corBuff);
        GameMgr.Instance._PoolMgr.Pool_FlagMouse.AddObj(this.gameObject);
    }

    #region 체력 변환
    /// <summary>
    /// Negative values are damage and positive values are heals, where HealDbuff turns a heal into
    /// 0. HP is capped at max. Example: 10/20 with -4 gives 6 and a bar of 0.3. It is ignored once
    /// HP is 0 or the unit is dead.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0)
                {
                    HitBlink(ColorType.Red, 1);
                }
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff)) //힐 금지 상태 체크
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
            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            // On death, the unit is removed from the ally list and all its coroutines are killed
            // before the death sequence starts, so no stun, move or aura code runs afterwards.
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                m_State = UnitState.Death;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corBuff);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Needs `m_KilledUnit` set. Colliders are disabled so the unit can no longer be hit or
    /// targeted. After 0.6 s the object returns to the pool, and the card's PopCost is subtracted
    /// from the population.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper),
                GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0f;
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(128, 131));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_FlagMouse.AddObj(this.gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }
    #endregion

    #region 이벤트
    /// <summary>
    /// Called on every animation start. Only attack starts with a target launch the delayed hit on
    /// `_corHandle`.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack) && m_Enemy != null)
        {
            _corHandle = Timing.RunCoroutine(AttackCheckC());
        }
    }

    #region 사거리 벗어나는 이벤트
    /// <summary>
    /// After `RangeOutCheck` refreshes the lists, the action depends on state. With no target,
    /// Attack and Idle search in-range units first and then detected units; Walk does the same.
    /// Walk with a target returns home, and other states do nothing.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
                else
                {
                    // Nothing alive is in either list, so the attacker goes home.
                    BackMoveSet();
                }
            }
            else
            {
                AttackSet();
            }
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
                else
                {
                    BackMoveSet();
                }
            }
            else
            {
                BackMoveSet();
            }
        }
        else if (m_State.Equals(UnitState.Idle))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
            }
            else
            {
                AttackSet();
            }
        }
    }
    #endregion
    #region 공격 체크

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /** 공격 후 딜레이 이후 다음 공격 체크 **/
    IEnumerator<float> AttackCheckC()
    {
        if(m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
        }
        GameMgr.Instance._SfxMgr.PlaySfx(261);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }
    #endregion
    #region 완료 이벤트
    /// <summary>
    /// Runs on every animation completion. An idle unit starts wandering when its current side has
    /// no alarm, then any living unit re-evaluates targets.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            if (m_Tf.position.x > 0)
            {
                if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
                {
                    FreeMove();
                }
            }
            else
            {
                if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
                {
                    FreeMove();
                }
            }
        }
        if (!m_State.Equals(UnitState.Death))
        {
            RangeOutAlarm();
        }
    }
    #endregion
    #endregion

    #region 리스트 가져오기
    /// <summary>
    /// Returns false for an empty list or when no unit has HP above 0, leaving `m_Enemy` unchanged.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // Units with HP above 0 count as targets. The first match wins, and with Enemy set it
            // overwrites m_Enemy.
            if (_list[i].m_HP > 0)
            {
                if (Enemy)
                {
                    m_Enemy = _list[i];
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// All stored MEC handles are killed so no coroutine keeps running against a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corStun);
        Timing.KillCoroutines(_corBuff);
    }
    #endregion
}
