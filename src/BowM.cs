/*
 * Drives a pooled friendly ranged unit as a state machine over m_State. ShowEvent resets it on
 * spawn and starts idle wandering. After that, RangeAlarm, RangeOutAlarm and the Spine
 * Start/Complete callbacks choose between attacking, walking toward a foe and returning to a saved
 * post near a wall. Motion runs in the MEC coroutines _corHandle and _corFreeFunc plus the move
 * record m_MoveInfo, and most transitions end the old move and kill both coroutines before
 * starting the next, so one motion drives the unit at a time. When an attack animation starts,
 * AttackCheckC waits and then throws a pooled BowArrow or strikes a close target directly. Stuns
 * pause or cancel that work, and SetHP runs the death sequence that returns the object to
 * Pool_BowM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class BowM : GameUnit
{
    #region Inspector declaration
    [Header("-----------STAT----------")]
    [SerializeField] float m_MeleeDelay;
    /// <summary>
    /// Inspector base speed. ShowEvent treats 0 as 1 when copying it into m_MoveSpeed, and every
    /// travel-time calculation divides by that value.
    /// </summary>
    [SerializeField] float MoveSpeed;
    #endregion
    #region Unity lifecycle
    /// <summary>
    /// Resets the pooled object for a new appearance. Because objects are reused, target, skin,
    /// alpha, animation speed, state and flags left by the previous life are all set again here.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        GameMgr.Instance._DeckMgr.m_UseGuardCheck = true;
        m_Enemy = null;
        // Worked example: MoveSpeed 2 with a Dancer advisor value of 0.25 gives m_MoveSpeed 2 ×
        // 1.25 = 2.5.
        m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));
        }
        m_Index = UnitKind.BowM;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // Pos_Save is the post the unit returns to; on spawn it is the spawn position.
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
        // Alpha starts at 0 so the FadeIn below brings the skeleton into view.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;
        // The integer overload of Random.Range excludes its upper bound, so one of the three clips
        // 178, 179 or 180 plays.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(178, 181));
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);
        m_UnitHeal.m_Time = 1;
        m_Elite = false;
        m_SpineAni.timeScale = 1;
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // The Spine callbacks are attached only once per object. Without this guard, each reuse
        // from the pool would add another Start/Complete handler and fire StartEvent and
        // CompleteEvent several times per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate
            {
                CompleteEvent();
            };
        }
        // State is Idle at this point, so FreeMove can start wandering if no alarm is raised on
        // this unit's side.
        FreeMove();
    }
    #endregion
    #region Base Action
    public override void StunSet(float time, GameUnit _unit)
    {
        // Ignored while already stunned or dead, so overlapping stuns neither start a second
        // coroutine nor overwrite the saved state.
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    /// <summary>
    /// Freezes the unit for time seconds with a reaction chosen by the kind of source unit, then
    /// restores the earlier state or sends the unit back toward its wall.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // Captured before the state is overwritten with Push, so it can be restored after the
        // wait.
        var _saveState = m_State;
        StunCheck = true;
        // Knockback arcs move the unit vertically, so the original height is kept and restored
        // after the stun for the three knockback kinds.
        var ypos = m_Tf.position.y;
        // Attack, walk and order work is paused rather than killed, so a plainly stunned attack
        // can resume later.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        // Ending any current straight or curved move stops those tweens from fighting the stun or
        // a new knockback arc.
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        if (m_BezInfo != null)
            m_BezInfo.end = true;
        // A null source and Enemy9 get the same stun effect. The null test must come before the
        // later branches, which read _unit.m_Index.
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
            // Enemy8 causes a green blink and a poison buff instead of a stun effect.
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // Knockback distance is about 0.5 for BigRat and about 1 for LizardGeneral, varied by
            // ±0.1. For example, BigRat with a random 0.05 gives 0.55, so the unit arcs up 0.55
            // and lands 1.1 away.
            var cutValue = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1);

            // The arc always moves away from the attacker: left when the attacker is to the right,
            // right otherwise.
            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x - cutValue, m_Tf.position.y + cutValue, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x + cutValue, m_Tf.position.y + cutValue, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }


            // A knocked-back unit drops its target and removes it from the attack list, so it must
            // search again after the stun.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (_unit.m_State == UnitState.Rush)
            {
                // A rushing WeaselKing throws the unit about 1.5 (±0.2) at a fixed height of 0.8.
                // For example, 1.5 lands the unit 3 away.
                var cutValue = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                new Vector3(m_Tf.position.x - cutValue, m_Tf.position.y + 0.8f, m_Tf.position.z),
                new Vector3(m_Tf.position.x - (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                new Vector3(m_Tf.position.x + cutValue, m_Tf.position.y + 0.8f, m_Tf.position.z),
                new Vector3(m_Tf.position.x + (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);

                }

            }
            else if (_unit.m_State == UnitState.Attack)
            {
                // An attacking WeaselKing uses the same short arc as BigRat. Other WeaselKing
                // states make no arc, but the target is still dropped below.
                var cutValue = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - cutValue, m_Tf.position.y + cutValue, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + cutValue, m_Tf.position.y + cutValue, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + (cutValue * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }


        // Push marks the unit as stunned; FightMove, for example, records an order but does not
        // start marching while Push is set. timeScale 0 freezes the Spine animation.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);
        // If the unit died or was deactivated during the wait, nothing is restored.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;
            // After a knockback, the paused coroutines refer to the old position. They are killed
            // and the unit is returned to its pre-stun height before the next action is chosen.
            if (_unit != null
                && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                    m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);

                // A Setback or Order buff still set means a wall march was ordered, possibly
                // during the stun. The march restarts toward m_Wall and keeps whether it was a
                // setback; otherwise CompleteEvent re-evaluates targets.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }

            }
            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                // An attack interrupted by a plain stun resumes from where it paused.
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
    /// <summary>
    /// Orders a march to a post beside _wall. The destination and the Order or Setback buff are
    /// recorded even during Push, but the march itself starts only outside Push; StunSetC later
    /// restarts it from those buffs.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (m_State.Equals(UnitState.Death)) return;
        // The RushLeader attack buff applies only when the order names a different wall, so
        // repeated orders to the same wall give no extra buff.
        if (m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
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
            // The Order buff stores the signed distance still to travel. For example, a post at x
            // 3 seen from x 1 stores 2.
            m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
        }
        else
        {
            m_Buff.BuffOff(BuffIdx.Setback);
            m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
        }
        // During Push, the stun coroutine owns the unit, so only the bookkeeping above is done.
        if (m_State != UnitState.Push)
        {
            m_State = UnitState.Order;
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            _corFreeFunc = Timing.RunCoroutine(FightMoveC());
        }
    }
    /// <summary>
    /// Picks a post one unit inward from m_Wall, toward x = 0, with ±0.2 jitter so units do not
    /// stack. A wall at x 6 with jitter 0.1 gives x 5.1; a wall at x -6 gives about -4.9. y and z
    /// are kept from the old Pos_Save, and m_Wall must be set.
    /// </summary>
    Vector3 MakePosSave()
    {
        var cutValue = UnityEngine.Random.Range(-0.2f, 0.2f);
        return new Vector3(m_Wall.m_Tf.position.x + cutValue + (m_Wall.m_Tf.position.x > 0 ? -1 : 1), Pos_Save.y, Pos_Save.z);
    }
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;
        // Duration is distance over effective speed. For example, 3 units at m_MoveSpeed 2 with a
        // speed multiplier of 1 takes 1.5 s.
        var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // Polls each frame until the move record reports end, then clears the march buffs.
        while (m_MoveInfo!=null&&!m_MoveInfo.end)
        {
            yield return 0f;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // At the post the unit faces outward: right on the positive side, left otherwise.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }
    public override void FreeMove()
    {
        // Wandering starts only from Idle, and only when the wave manager reports no alarm on the
        // side of Pos_Save. A post at exactly x 0 matches neither branch and never wanders.
        if(m_State.Equals(UnitState.Idle))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.Idle;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.Idle;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }
    /// <summary>
    /// Each pass waits, walks to a random x from GetRandMovePos, waits out the walk, then starts a
    /// fresh copy of itself in _corFreeFunc. Killing _corFreeFunc is therefore what stops the loop.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // With 50 or more friendly units, pauses are longer: 2–4.5 s instead of 0.5–2.5 s.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(Random.Range(2f, 4.5f));
        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        var time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        // Waits the computed travel time instead of polling the move record.
        yield return Timing.WaitForSeconds(time);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    /// <summary>
    /// Rebuilds an active move after the speed multiplier changes. It does nothing when dead,
    /// stunned, without a move record, or when the move has already ended.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State.Equals(UnitState.Death)) return;
        if (StunCheck) return;
        if (m_MoveInfo == null) return;
        if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            if (!m_MoveInfo.end)
            {
                if (m_MoveInfo.posXY == 3)
                {
                    // For posXY 3, the step speed is rebuilt from the current speed and facing,
                    // divided by the record's time, and the y speed is kept.
                    var _result = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue();
                    m_MoveInfo.Speed = new Vector2(_result / m_MoveInfo.time, m_MoveInfo.Speed.y);

                }

                else if (m_MoveInfo.posXY == 1)
                {
                    // For posXY 1, the move is ended and restarted toward Pos_Save, with a
                    // duration taken from the new speed.
                    m_MoveInfo.end = true;
                    var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                    time /= (m_MoveSpeed * m_Buff.GetSpdValue());
                    m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                }
            }
        }
        
    }
    /// <summary>
    /// Starts an open-ended walk in the facing direction. Order blocks it, so a wall march is not
    /// cut short by sighting an enemy.
    /// </summary>
    public override void MoveSet()
    {
        if (m_State.Equals(UnitState.Order)) return;

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        if (m_MoveInfo != null) m_MoveInfo.end = true;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);

        m_SpineAni.timeScale = 1;
        m_State = UnitState.Walk;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Velocity is speed times the buff multiplier, negated when facing left. For example,
        // speed 2 facing left gives -2 on x.
        m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);

    }
    /// <summary>
    /// Same walk, but the unit first turns toward _unit, which is dereferenced and so must be
    /// non-null.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {

        if (m_State.Equals(UnitState.Order)) return;
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        if (m_MoveInfo != null) m_MoveInfo.end = true;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);

        m_SpineAni.timeScale = 1;
        m_State = UnitState.Walk;
        m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
    }
    /// <summary>
    /// Sends the unit back to its post unless a wall march is in progress. The return walk runs in
    /// _corHandle, so attack cancellation also stops it.
    /// </summary>
    public override void BackMoveSet()
    {
        if (m_State.Equals(UnitState.Order)) return;
        if (m_MoveInfo != null) m_MoveInfo.end = true;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);
        _corHandle = Timing.RunCoroutine(BackMoveSetC());
    }
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            // If the assigned wall is being repaired, the nearest wall replaces it. This happens
            // only when both are on the same side of x = 0 (their x positions multiply to a
            // positive number), and a new post is then made.
            if(m_Wall != null && m_Wall.m_Repair)
            {
                var _newWall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if(_newWall != null)
                {
                    if (_newWall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _newWall;
                        Pos_Save = MakePosSave();
                    }
                }
            }
            // Without a wall, the unit stops where it is.
            if (m_Wall != null)
            {
                m_SpineAni.timeScale = 1;
                m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;
                var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                time /= (m_MoveSpeed * m_Buff.GetSpdValue());
                m_State = UnitState.Walk;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
                m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                // Waits the travel time and then goes Idle at the post.
                yield return Timing.WaitForSeconds(time);
                IdleSet();
            }
            else
            {
                IdleSet();
            }

        }
        else
        {
            IdleSet();
        }
    }
    /// <summary>
    /// Stops all motion, timers and march buffs, and faces outward by side: right when x &gt; 0,
    /// left otherwise.
    /// </summary>
    public override void IdleSet(float time = 0)
    {
        if (m_State.Equals(UnitState.Death)) return;
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        m_SpineAni.timeScale = 1;
        m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
    }
    public override void AttackSet()
    {
        var setValue = false;
        // In Order, an attack is allowed only against an enemy ahead in the marching direction, so
        // a marching unit does not turn to fight behind it. Outside Order, it always proceeds.
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    setValue = true;
            if (m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    setValue = true;
        }

        if (setValue || !m_State.Equals(UnitState.Order))
        {
            // The attack list is sorted with ListSort using this unit's x, and its first entry
            // becomes the target.
            if (m_AttackRange.List_AttackUnit.Count > 0)
            {
                m_AttackRange.ListSort(m_Tf.position.x);
                m_Enemy = m_AttackRange.List_AttackUnit[0];
            }
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            // Facing is first set by side; AttackCheckC turns toward the actual target when the
            // animation starts.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            m_State = UnitState.Attack;
            // Under 1.5 horizontal units, the melee animation is used and m_Elite is set, which
            // sends AttackCheckC down the melee path. For example, a target 1.2 away gets a
            // strike, while one 2 away gets a projectile.
            if (m_Enemy != null && Func.Instance.DistanceX(m_Tf.position.x, m_Enemy.m_Tf.position.x) < 1.5F)
            {
                m_Elite = true;
                m_SpineAni.AnimationState.SetAnimation(0, "melee_attack", false);
            }
            else
            {
                m_Elite = false;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
        }
    }
    public override void RangeAlarm(GameUnit _unit)
    {
        // An existing target is kept; the alarming unit becomes the target only when none is set.
        if (m_State.Equals(UnitState.Death)) return;
        if (m_Enemy == null)
            m_Enemy = _unit;
        AttackSet();
    }
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        // After the base handling, the object goes back to the BowM pool.
        GameMgr.Instance._PoolMgr.Pool_BowM.AddObj(gameObject);
    }
    public override void SetHP(int value)
    {
        // Negative values are damage and positive values are healing. Calls are ignored once dead
        // or at 0 HP.
        if (m_State.Equals(UnitState.Death)) return;
        if (m_HP <= 0) return;
        if (value < 0)
        {
            m_UnitDmg.ActiveDmg(value * -1);
            if (m_HP > 0) HitBlink(ColorType.Red);
        }
        else
        {
            // HealDbuff cancels healing by zeroing value before it is added.
            if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                m_UnitHeal.ActiveDmg(value);
            else
                value = 0;
        }
        m_HP += value;
        // Clamps to the maximum. For example, 90 HP with max 100 healed by 20 ends at 100.
        if (m_MaxHP < m_HP)
            m_HP = m_MaxHP;
        m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);

        // Death runs once: state becomes Death and HP is pinned to 0, so the early returns above
        // block later calls.
        if (m_HP <= 0)
        {
            GameMgr.Instance._BuildingMgr.GraveyardCheck();

            m_HP = 0;

            m_State = UnitState.Death;

            if (m_MoveInfo != null) m_MoveInfo.end = true;


            // The unit leaves List_OurUnit at once, so FreeMoveC's 50-unit check stops counting it
            // before the death animation ends.
            GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            Timing.KillCoroutines(_corBlink);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    /// <summary>
    /// Plays the death sequence and then returns the object to the pool and releases the card's
    /// population cost.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }

        m_Buff.AllBuffOff();


        m_SpineAni.timeScale = 0;
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(131, 134));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        // m_KilledUnit is dereferenced here and must be set by the killer. When killed by Enemy7,
        // the body shrinks and curves into that enemy instead of fading in place.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5F, 0, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6F);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4F, 0, ref m_SpineAni);
            var Obj_sp = m_SpineAni.gameObject;
            var _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            // Control points at one and two thirds of the horizontal gap, 0.4 above and below the
            // end height, give an S-shaped path ending 0.15 above the killer.
            var length = (Vector2)m_KilledUnit.m_Tf.position - (Vector2)m_Tf.position;
            var p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            var p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            var p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6F);
            // Scale is restored before pooling so the next spawn starts at normal size.
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_BowM.AddObj(gameObject);
        // Population drops by the card's PopCost. For example, a cost of 2 passes -2.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }
    /// <summary>
    /// Spine start callback. An animation that starts while in Attack with a target launches
    /// AttackCheckC in _corHandle, so killing _corHandle cancels a pending shot or strike.
    /// </summary>
    public void StartEvent()
    {
        if (!m_State.Equals(UnitState.Attack)) return;
        if (m_Enemy == null) return;
        _corHandle = Timing.RunCoroutine(AttackCheckC());
    }
    /// <summary>
    /// Re-evaluates after the range lists change. RangeOutCheck prunes them first, then the current
    /// state decides between attacking, advancing and retreating. SearchList with true also sets
    /// m_Enemy.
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
                // With a target still set, the attack repeats; this is how the Complete callback
                // chains attacks.
                AttackSet();
            }
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            // A walking unit with nothing alive in sight returns to its post.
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
                    // m_Enemy was just set by SearchList, so the unit walks toward that unit.
                    MoveSet(m_Enemy);
                }

            }
            else
            {
                AttackSet();
            }


        }
    }
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
        {
            // Ranges are pruned and m_Enemy is tested again before committing to the attack.
            m_AttackRange.RangeOutCheck();
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
                if (!m_Elite)
                {
                    // Ranged path: the projectile leaves 1.2 s after the animation starts. If the
                    // target was lost, another live unit in attack range is chosen. Otherwise the
                    // unit advances toward anything in sight or returns to its post.
                    yield return Timing.WaitForSeconds(1.2F);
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
                else
                {
                    yield return Timing.WaitForSeconds(m_MeleeDelay);
                    // The hit lands only if the unit is still alive, m_UnitIndex is 0, the state
                    // is still Attack and the target is still within 1.5.
                    if (m_State != UnitState.Death && m_UnitIndex == 0)
                    {
                        m_AttackRange.RangeOutCheck();
                        if (m_State == UnitState.Attack)
                        {
                            if (m_Enemy != null)
                            {
                                if (Func.Instance.DistanceX(m_Tf.position.x, m_Enemy.m_Tf.position.x) < 1.5F)
                                {
                                    m_Enemy.BeAttacked(this);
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
                            else if (SearchList(m_AttackRange.List_RangeUnit, false))
                            {
                                MoveSet();
                            }
                            else
                            {
                                BackMoveSet();
                            }

                        }
                    }
                    // m_Elite is cleared however the melee path ended.
                    m_Elite = false;
                }
            }
        }
    }
    /// <summary>
    /// Takes a projectile from Pool_BowArrow, places it 0.1 left of and 0.2 above the unit at z
    /// -0.1, and launches it toward the target's current position. m_Enemy must be non-null.
    /// </summary>
    void ThrowSpear()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(263, 265));
        BowArrow Spear = GameMgr.Instance._PoolMgr.Pool_BowArrow.GetNextObj().GetComponent<BowArrow>();
        Spear.SpearSet(this);
        Spear.Tf.position = new Vector3(m_Tf.position.x - 0.1f, m_Tf.position.y + 0.2f, -0.1f);
        Spear.ThrowSpear(m_SpineAni.skeleton.flipX, Spear.Tf.position, m_Enemy.m_Tf.position);
    }
    /// <summary>
    /// Spine complete callback: every finished animation leads to RangeOutAlarm, so the next action
    /// comes from the current range lists.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Death)) return;
        RangeOutAlarm();
    }
    /// <summary>
    /// Returns true for the first listed unit with HP above 0. Only when Enemy is true does it
    /// also make that unit the current target.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        // Entries at 0 HP or below are skipped. An empty list returns false and leaves m_Enemy
        // unchanged.
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].m_HP > 0)
            {
                if (Enemy)
                    m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }
    #endregion
    /// <summary>
    /// Kills every coroutine handle so none keep running against a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corStun);
    }
}
