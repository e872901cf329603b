/*
 * Runs a friendly spear-throwing unit as a state machine on m_State, driven by MEC coroutines and
 * Spine animation events. ShowEvent prepares a pooled instance and starts idle wandering.
 * FightMove sends it to a post beside a wall, and RangeAlarm, RangeOutAlarm and CompleteEvent
 * choose between attacking, chasing and returning to that post. Attacks go from AttackSet to the
 * attack animation, whose Start event runs StartEvent, then AttackCheckC, then ThrowSpear. Its
 * Complete event re-evaluates through CompleteEvent. Pos_Save (the post), m_MoveInfo (the current
 * tween) and m_Enemy (the target) are shared by all of these. Most transitions end the tween and
 * kill both _corHandle and _corFreeFunc before starting new work, so only one movement runs at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class WatchM : GameUnit
{
    /// <summary>
    /// Speed set in the Inspector. ShowEvent copies it to m_MoveSpeed and uses 1 in its place when
    /// it is 0.
    /// </summary>
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;

    /// <summary>
    /// Resets a pooled unit each time it is shown. It clears the target, recomputes speed, picks
    /// the skin, fades the skeleton in from transparent, starts idle, then hands off to FreeMove.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        GameMgr.Instance._DeckMgr.m_UseGuardCheck = true;

        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0 ? 1f : MoveSpeed;
        // The Dancer advisor scales speed by its percentage value. For example, MoveSpeed 2 with a
        // value of 0.25 gives 2 × 1.25 = 2.5.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= 1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        }
        m_Index = UnitKind.Watch;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        Pos_Save = m_Tf.position;
        m_Buff.BuffInit(this);
        if (m_Upgrade)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("basic");
        }
        // Alpha starts at 0 so the FadeIn below begins from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(80, 83));
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        m_UnitHeal.m_Time = 1f;
        m_SpineAni.timeScale = 1;
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // The Spine handlers are attached only on the first show. The pooled object is reused, and
        // attaching them again would run StartEvent and CompleteEvent more than once per event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (Spine.TrackEntry a)
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate (Spine.TrackEntry a)
            {
                CompleteEvent();
            };
        }
        // State was just set to Idle, which is the only state FreeMove acts in.
        FreeMove();
    }



    /// <summary>
    /// Ignored while already stunned or dead, so stuns never stack. The handle is kept in _corStun
    /// so OnDestroy can stop it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
        {
            _corStun = MEC.Timing.RunCoroutine(StunSetC(time,_unit));
        }
    }

    /// <summary>
    /// Freezes the unit in the Push state for time seconds and applies a reaction that depends on
    /// the attacker. It then restores the saved state and decides what to do next.
    /// </summary>
    IEnumerator<float> StunSetC(float time,GameUnit _unit)
    {
        var _saveState = m_State;
        StunCheck = true;
        // The height is kept so it can be snapped back after a knockback arc.
        var ypos = m_Tf.position.y;
        // These coroutines are paused rather than killed, so the Attack branch after the wait can
        // resume them.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            MEC.Timing.PauseCoroutines(_corHandle);
            MEC.Timing.PauseCoroutines(_corFreeFunc);
        }
        if (m_MoveInfo != null)
        {
            m_MoveInfo.end = true;
        }
        if (m_BezInfo != null)
        {
            m_BezInfo.end = true;
        }
        // A null attacker and Enemy9 both show the stun effect. Enemy8 instead blinks green and
        // poisons. The listed large enemies knock the unit back along a Bezier arc.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // Arc size is about 0.5 for BigRat and 1 for LizardGeneral, plus or minus 0.1. The
            // unit moves away from the attacker's side. For example, BigRat to the right, unit at
            // x 0 and bezvalue 0.5 give a control point of (−0.5, y+0.5) and a landing point of
            // (−1, y).
            var bezvalue = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - bezvalue, m_Tf.position.y + bezvalue, m_Tf.position.z), new Vector3(m_Tf.position.x - (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + bezvalue, m_Tf.position.y + bezvalue, m_Tf.position.z), new Vector3(m_Tf.position.x + (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            // The knockback carries the unit away, so the current target is dropped from the
            // attack list and cleared.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws further: 1.5 plus or minus 0.2 sideways with a fixed 0.8
            // rise, landing about 3 away. An attacking one uses the small arc. In any other
            // WeaselKing state there is no arc, but the target is still cleared.
            if (_unit.m_State == UnitState.Rush)
            {
                var bezvalue = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - bezvalue, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x - (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + bezvalue, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x + (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                var bezvalue = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - bezvalue, m_Tf.position.y + bezvalue, m_Tf.position.z), new Vector3(m_Tf.position.x - (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + bezvalue, m_Tf.position.y + bezvalue, m_Tf.position.z), new Vector3(m_Tf.position.x + (bezvalue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        // Push stops FightMove from starting movement during the stun. Time scale 0 freezes the
        // animation.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0f;
        yield return MEC.Timing.WaitForSeconds(time);
        // Only a living, still-active unit is restored after the wait.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1f; 
            m_State = _saveState;
            StunCheck = false;
            // After a knockback the paused coroutines are killed instead of resumed, the arc is
            // ended and the saved height is restored. The unit then follows a pending setback or
            // order, or re-evaluates through CompleteEvent.
            if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
            {
                MEC.Timing.KillCoroutines(_corFreeFunc);
                MEC.Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                    m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                MEC.Timing.ResumeCoroutines(_corFreeFunc);
                MEC.Timing.ResumeCoroutines(_corHandle);
            }
            else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
            else
                CompleteEvent();
        }
    }

    /// <summary>
    /// Sends the unit to a post next to _wall. Moving to a different wall while the RushLeader
    /// advisor is active grants an attack buff. Under Order the buff value holds the signed
    /// distance still to travel. A setback replaces only the Setback buff.
    /// </summary>
    public override void FightMove(Wall _wall,bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if(m_Wall != _wall&&GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                m_HealEffect.PowerEffectActive();
            }
            m_Wall = _wall;
            Pos_Save = MakePosSave();
            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
            }
            // While stunned (Push), only the post and buffs change. StunSetC calls FightMove again
            // after the stun when either buff is still present.
            if (m_State != UnitState.Push)
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FightMoveC());
            }
        }
    }
    /// <summary>
    /// Places the post about 1 unit from the wall on the side toward x 0, with plus or minus 0.2
    /// jitter, keeping the old y and z. For example, wall at x 5 and jitter 0.1 give 5 + 0.1 − 1 =
    /// 4.1. Requires m_Wall to be set.
    /// </summary>
    Vector3 MakePosSave()
    {
        var value = Random.Range(-0.2f, 0.2f);
        return new Vector3(m_Wall.m_Tf.position.x + value + (m_Wall.m_Tf.position.x > 0 ? -1f : 1f), Pos_Save.y, Pos_Save.z);
    }
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;
        // Travel time is distance divided by speed. For example, 3 units at speed 1 with a buff
        // factor of 1.5 take 2 seconds.
        var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // Polls until the tween ends, either by finishing or by another method setting end.
        while (m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // At the post the unit faces away from x 0 and idles.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Wandering starts only from Idle, and only when the wave manager reports no alarm on the
    /// post's side: x above 0 checks the right, x below 0 checks the left. A post at exactly x 0
    /// never wanders.
    /// </summary>
    public override void FreeMove()  
    {
        if (m_State.Equals(UnitState.Idle))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.Idle;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.Idle;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
            }
        }
    }
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // Idle pauses are shorter while fewer than 50 own units are alive.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return MEC.Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return MEC.Timing.WaitForSeconds(Random.Range(2f, 4.5f));
        var xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        var time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        // Waits for the travel time rather than polling the tween, then restarts itself. The
        // handle is reassigned each time so KillCoroutines(_corFreeFunc) stops the newest loop.
        yield return MEC.Timing.WaitForSeconds(time);
        _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
    }

    /// <summary>
    /// Refits a running tween to the current speed, for example after a speed buff changes. It is
    /// skipped when dead, stunned or without a tween. A posXY 3 tween gets a new per-step speed,
    /// signed by facing and divided by its time. A posXY 1 tween is ended and restarted toward
    /// Pos_Save with a recomputed duration.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death)&&!StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    if (m_MoveInfo.posXY == 3)
                    {
                        var speed = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2(speed / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1)
                    {
                        m_MoveInfo.end = true;
                        var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Starts an open-ended walk in the current facing direction using a looping tween. It is
    /// skipped under Order so a march to a wall is not broken off to chase.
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
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);
            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    /// <summary>
    /// Same as MoveSet, but first turns toward _unit, which must not be null. RangeOutAlarm passes
    /// the target that SearchList just chose.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);
            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    /// <summary>
    /// Returns to the post on _corHandle. It is skipped under Order, which already moves the unit
    /// to its post.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);
            _corHandle = MEC.Timing.RunCoroutine(BackMoveSetC());
        }
    }
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            // While the unit's wall is under repair, it switches to the nearest wall only if that
            // wall is on the same side of x 0 (the product of the x positions is positive), and
            // re-rolls the post.
            if (m_Wall != null && m_Wall.m_Repair)
            {
                var _shotwall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (_shotwall != null)
                {
                    if (_shotwall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _shotwall;
                        Pos_Save = MakePosSave();
                    }
                }
            }
            if (m_Wall != null)
            {
                m_SpineAni.timeScale = 1;
                m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;
                var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                time /= (m_MoveSpeed * m_Buff.GetSpdValue());
                m_State = UnitState.Walk;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
                m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                // After the run it always idles, even if the tween was cut short.
                yield return MEC.Timing.WaitForSeconds(time);
                IdleSet(0f);
            }
            else
            {
                IdleSet(0f);
            }
        }
        else
        {
            IdleSet(0f);
        }
    }

    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.timeScale = 1;
            // Idle units face away from x 0.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }
    /// <summary>
    /// Under Order, it attacks only if the target is ahead in the facing direction, so a marching
    /// unit never turns back. In that state m_Enemy must not be null. In any other state it attacks
    /// unconditionally, retargeting to the first unit in the attack list after sorting it by this
    /// unit's x.
    /// </summary>
    public override void AttackSet()
    {
        var AttackCheck = false;
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    AttackCheck = true;
                }

            }
            if(m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    AttackCheck = true;
                }
            }
        }
        if (AttackCheck|| !m_State.Equals(UnitState.Order))
        {
            if(m_AttackRange.List_AttackUnit.Count > 0)
            {
                m_AttackRange.ListSort(m_Tf.position.x);
                m_Enemy = m_AttackRange.List_AttackUnit[0];
            }
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);
            // Half time scale slows the attack animation. AtkAniC starts it after 0.15 seconds.
            // Its Start event leads to the throw, and its Complete event re-evaluates, which
            // repeats the attack while a target remains.
            m_SpineAni.timeScale = 0.5f;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            m_State = UnitState.Attack;
            _corHandle = MEC.Timing.RunCoroutine(AtkAniC());
        }
    }

    IEnumerator<float> AtkAniC()
    {
        yield return MEC.Timing.WaitForSeconds(0.15f);
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
    }

    /// <summary>
    /// An existing target is kept. The alarming unit becomes the target only if there is none.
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
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_WatchMouse.AddObj(gameObject);
    }
    public override void SetHP(int value)
    {
        // A negative value is damage and a positive one is healing. Healing under HealDbuff
        // becomes 0, but the bar still refreshes. HP is capped at m_MaxHP. For example, 80 of 100
        // healed by 30 gives 100 and a full bar.
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value<0)
            {
                m_UnitDmg.ActiveDmg(value*-1);
                if (m_HP > 0)
                    HitBlink(ColorType.Red, 1);
            }
            else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else
            {
                value = 0;
            }
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            // At zero HP the unit leaves the own-unit list, so counts such as the 50-unit check in
            // FreeMoveC exclude it. All its movement and blink coroutines stop before the death
            // sequence starts.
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
                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                MEC.Timing.KillCoroutines(_corBlink);
                MEC.Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Pays the Gravekeeper bonus, disables both colliders so the unit can no longer be hit or
    /// detect enemies, and plays the death effect. It expects m_KilledUnit to be set.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0;
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(83, 86));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        // When killed by Enemy7, the body instead shrinks to 0.1 scale and arcs to just above the
        // killer, placed slightly behind it in z.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return MEC.Timing.WaitForSeconds(0.6f);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            var length = m_KilledUnit.m_Tf.position - m_Tf.position;
            var t3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            var t1 = new Vector3(m_Tf.position.x + (length.x * 0.33f), t3.y + 0.4f, t3.z);
            var t2 = new Vector3(m_Tf.position.x + (length.x * 0.66f), t3.y - 0.4f, t3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, t1, t2, t3, 0, ref obj);
            yield return MEC.Timing.WaitForSeconds(0.6f);
            // The scale is restored before pooling, because the same object is shown again later.
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_WatchMouse.AddObj(gameObject);
        // Returning to the pool also frees this card's population cost.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Runs on every animation start, but acts only in Attack with a target, so the throw timing
    /// follows the attack animation.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack) && m_Enemy!=null)
        {
            _corHandle = MEC.Timing.RunCoroutine(AttackCheckC());
        }
    }

    /// <summary>
    /// Refreshes the range lists, then acts by state. In Attack, a lost target is replaced from the
    /// attack list; otherwise the unit chases anyone in sight or goes back to its post. In Walk, it
    /// returns only when no target exists and nobody is in sight. In Idle, it attacks, or walks
    /// toward the unit SearchList picked. Other states are left alone.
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
                    MoveSet();
                }
                else
                {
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
            if (m_Enemy == null && !SearchList(m_AttackRange.List_RangeUnit, true))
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

    /// <summary>
    /// Turns toward the target and waits 0.4 seconds into the throw. It then throws at the current
    /// or a fresh target. If nothing is in attack range, it chases (SearchList false does not
    /// retarget) or returns to its post.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
        { 
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true; 
        }
        yield return MEC.Timing.WaitForSeconds(0.4f);
        if (m_Enemy != null)
        {
            ThrowSpear();
        }
        else if (SearchList(m_AttackRange.List_AttackUnit, true))
        {
            ThrowSpear();
        }
        else if (SearchList(m_AttackRange.List_RangeUnit, false))
        {
            MoveSet();
        }
        else
        {
            BackMoveSet();
        }
    }

    /// <summary>
    /// Takes a spear from the pool, spawns it 0.1 above the unit at z −0.1, and throws it toward
    /// m_Enemy, which must not be null.
    /// </summary>
    void ThrowSpear()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(263, 265));
        var Spear = GameMgr.Instance._PoolMgr.Pool_Spear.GetNextObj().GetComponent<WatchSpear>();
        Spear.SpearSet(this);
        Spear.Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y + 0.1f, -0.1f);
        Spear.ThrowSpear(m_SpineAni.skeleton.flipX, Spear.Tf.position, m_Enemy.m_Tf.position);
    }

    /// <summary>
    /// Runs after each animation completes. An idle unit wanders when its side has no alarm, and
    /// any living unit then re-checks its ranges.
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

    /// <summary>
    /// Returns the first entry with HP above 0 and, when Enemy is true, makes it the target;
    /// it returns false for an empty list.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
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
    /// Stops every stored coroutine handle so MEC does not keep running code on a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        MEC.Timing.KillCoroutines(_corBlink);
        MEC.Timing.KillCoroutines(_corDeath);
        MEC.Timing.KillCoroutines(_corFade);
        MEC.Timing.KillCoroutines(_corFreeFunc);
        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        MEC.Timing.KillCoroutines(_corStun);

    }
}
