/*
 * Drives a friendly melee unit through the states Idle, FreeMove, Walk, Order, Attack, Push and
 * Death, and most transitions end the running movement tween and kill the _corHandle and
 * _corFreeFunc coroutines before starting new ones. ShowEvent resets the unit on spawn and hooks
 * the Spine Start and Complete callbacks once. StartEvent then schedules a hit whenever an attack
 * animation begins, and CompleteEvent re-evaluates targets through RangeOutAlarm each time an
 * animation finishes. Movement goals come from Pos_Save, a point beside the assigned wall built by
 * MakePosSave, and every travel time is distance divided by m_MoveSpeed times the buff speed
 * factor. A stun pauses or kills the active coroutines, may knock the unit back along a Bezier
 * curve, and restores the saved state afterwards, while reaching zero HP sends the unit through a
 * death sequence back into the militia pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class MilitiaM : GameUnit
{
    /// <summary>
    /// MoveSpeed is the inspector speed, and a value of 0 falls back to 1 in ShowEvent. m_AtkDelay
    /// is the wait in seconds between the start of the attack animation and the hit.
    /// </summary>
    [Header("-----------STAT----------")]
    [SerializeField]
    float MoveSpeed;
    [SerializeField] private float m_AtkDelay;

    /// <summary>
    /// The object goes back to Pool_Militia on death and is shown again later, so every per-spawn
    /// value is reset here rather than kept from the previous life.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        m_Enemy = null;
        // For example, MoveSpeed 0 gives 1, and with the Dancer advisor returning a per-value of
        // 0.2 this becomes 1.2.
        m_MoveSpeed = (MoveSpeed == 0) ? 1f : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= 1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        this.m_Index = UnitKind.Militia;


        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // The spawn point becomes the home point, and its sign later decides which side's alarm
        // FreeMove and CompleteEvent consult.
        this.Pos_Save = m_Tf.position;

        m_Buff.BuffInit(this);

        m_SpineAni.timeScale = 1f;

        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("basic");
        // Alpha starts at 0 so that FadeIn can bring the skeleton up over one second.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;


        //------ SHOW ANI------
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(95, 98));
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);

        //------ IDLE SET ------
        this.m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // Anonymous delegates cannot be detached later, so without this flag every reuse from the
        // pool would add another handler and fire StartEvent and CompleteEvent several times per
        // animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        m_UnitHeal.m_Time = 1f;

        // The state was just set to Idle, so FreeMove may start wandering here unless an alarm is
        // active on the home side.
        FreeMove();
    }

    /// <summary>
    /// A second stun is ignored while one is running, and a dead unit is ignored as well. The
    /// handle is stored so that FightMove can kill it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!this.StunCheck && this.m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    /// <summary>
    /// The state before the stun is kept so it can be restored afterwards, and the y position is
    /// kept so a knockback arc can be snapped back to ground height.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        float ypos = m_Tf.position.y;

        // Attack, Walk and Order coroutines are paused so they can resume after the stun.
        // Wandering is killed instead, and Idle is restored, because CompleteEvent restarts
        // wandering from Idle.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.FreeMove)
        {
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }
        // Any tween still in flight is stopped so that it does not fight the stun or the
        // knockback.
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        if (m_BezInfo != null)
            m_BezInfo.end = true;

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
            this.HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral || _unit.m_Index == UnitKind.D_LizardTwinA || _unit.m_Index == UnitKind.D_Spider)
        {
            // The distance is 0.5 ± 0.1 for BigRat and 1 ± 0.1 for the other three kinds. The
            // curve rises by st and lands 2·st away from the attacker; for example, with st = 0.5,
            // the unit at x = 2 and the attacker at x = 3, the control point is (1.5, y + 0.5) and
            // the end is (1, y).
            float st = UnityEngine.Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1);

            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x - st, m_Tf.position.y + st, m_Tf.position.z), new Vector3(m_Tf.position.x - st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x + st, m_Tf.position.y + st, m_Tf.position.z), new Vector3(m_Tf.position.x + st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);

            // The current target is dropped from the attack list and cleared, so a fresh target is
            // searched for after the stun.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws the unit 1.3 to 1.7 out and 0.8 up, landing twice that
            // distance away, while an attacking one gives the smaller 0.5-based push. In any other
            // WeaselKing state there is no knockback, but the target is still cleared.
            if (_unit.m_State == UnitState.Rush)
            {
                float st = UnityEngine.Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - st, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x - st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + st, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x + st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                float st = UnityEngine.Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - st, m_Tf.position.y + st, m_Tf.position.z), new Vector3(m_Tf.position.x - st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + st, m_Tf.position.y + st, m_Tf.position.z), new Vector3(m_Tf.position.x + st * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }


        // Push freezes the animation through timeScale 0, and it also keeps FightMove from
        // starting a march and FreeMove from starting a wander until the stun ends.
        this.m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;

        yield return Timing.WaitForSeconds(time);
        // Nothing is restored if the unit died or was deactivated during the stun.
        if (m_State != UnitState.Death && this.gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1f;
            this.m_State = _saveState;
            StunCheck = false;

            // Only these three kinds take this branch; D_LizardTwinA and D_Spider also knock back
            // but continue to the branches below. The paused coroutines are killed because the
            // unit has moved, its height is reset to ypos, and then either the pending wall move
            // is reissued or the state is re-evaluated.
            if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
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
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
            else
                CompleteEvent();
        }
    }
    /// <summary>
    /// Assigns the unit to a wall and marches it to a spot beside that wall. The RushLeader attack
    /// buff is granted only when the wall actually changes.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (this.m_Wall != _wall)
            {
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
                {
                    m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                    m_HealEffect.PowerEffectActive();
                }
            }
            this.m_Wall = _wall;
            this.Pos_Save = MakePosSave();
            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // The Order buff carries the signed distance still to travel. Setback below
                // carries 0, and both are created with 99 as the third argument.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
            }

            // During Push only the buffs and Pos_Save are updated, and StunSetC sees the buff
            // after the stun and calls FightMove again.
            if (this.m_State != UnitState.Push)
            {
                this.m_State = UnitState.Order;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }
    }
    /// <summary>
    /// Needs m_Wall to be set. It returns wall x ± 0.1 plus 1.3 when the wall is at x &gt; 0 or
    /// minus 1.3 otherwise, and keeps the old y and z. For example, a wall at x = 5 gives an x
    /// between 6.2 and 6.4, and a wall at x = -5 gives one between -6.4 and -6.2.
    /// </summary>
    private Vector3 MakePosSave()
    {
        float _ry = UnityEngine.Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + _ry + (m_Wall.m_Tf.position.x > 0 ? 1.3f : -1.3f), Pos_Save.y, Pos_Save.z);
    }
    /// <summary>
    /// flipX false faces +x. The time is the distance divided by the speed; for example, 3 units at
    /// speed 1.2 with a factor of 1 take 2.5 seconds.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // The loop reads the field on every frame, so it follows a replacement tween from
        // MoveReCall and stops early when a stun or another command sets end.
        while (m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0f;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // On arrival the unit faces away from x = 0, which points outward on either side.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    public override void FreeMove()
    {
        // Only an Idle unit can start wandering. A Pos_Save.x of exactly 0 matches neither branch,
        // so no wandering starts.
        if (m_State == UnitState.Idle && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                this.m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                this.m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }

    /// <summary>
    /// Waits 0.5 to 2.5 seconds, or 2 to 4.5 seconds once 50 or more units are alive, runs to a
    /// random x, and then relaunches itself. The loop ends only when _corFreeFunc is killed, which
    /// is why each restart stores the new handle.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(2f, 4.5f));

        float xpos = GetRandMovePos();

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    /// <summary>
    /// Re-times the active tween after a speed change, for example a buff. Stunned or dead units
    /// and units without a tween are skipped.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    if (m_MoveInfo.posXY == 3)
                    {
                        // With posXY 3 the speed is rescaled and signed by facing: speed 1, factor
                        // 1.5 and flipX true give -1.5, divided by the tween time, which is 1 for
                        // the tweens MoveSet creates.
                        float value = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue();
                        this.m_MoveInfo.Speed = new Vector2(value / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1)
                    {
                        // With posXY 1 the tween is replaced by a new move to Pos_Save, whatever
                        // the old tween's destination was, and the time is recomputed from the
                        // remaining distance.
                        m_MoveInfo.end = true;
                        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= m_MoveSpeed * m_Buff.GetSpdValue();
                        this.m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Walks forward in the current facing direction with a looping tween until another command
    /// ends it. A unit under Order is left marching.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            this.m_State = UnitState.Walk;

            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0),
                1f, ref obj);
        }
    }
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_Wall != null)
            {
                // A unit more than Defines.TeamRange from its wall retreats home instead of
                // chasing the target.
                if (Func.Instance.DistanceX(m_Tf.position.x, m_Wall.m_Tf.position.x) > Defines.TeamRange)
                {
                    BackMoveSet();
                    return;
                }
            }
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            this.m_State = UnitState.Walk;

            // The unit faces the target, with flipX true when the target lies to the left. _unit
            // must not be null here.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;

            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0),
                1f, ref obj);

            if (m_Wall != null)
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }
    }

    /// <summary>
    /// Runs the return trip on _corHandle, so a stun pauses it like any other walk.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            _corHandle = Timing.RunCoroutine(BackMoveSetC());
        }
    }
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            // While the wall has m_Repair set, the unit may switch to the nearest wall, but only
            // on the same side of 0. The x product is positive only for matching signs: -4 and -2
            // give 8, so the unit switches, while -4 and 3 give -12, so it keeps its wall.
            if (m_Wall != null && m_Wall.m_Repair)
            {
                Wall _wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (_wall != null)
                {
                    if (_wall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _wall;
                        Pos_Save = MakePosSave();
                    }
                }
            }

            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;

            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= m_MoveSpeed * m_Buff.GetSpdValue();

            this.m_State = UnitState.Walk;

            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);

            // Waits the computed travel time rather than polling the tween, then settles into
            // Idle.
            yield return Timing.WaitForSeconds(time);
            IdleSet(0f);
        }
        else
            IdleSet(0f);
    }

    /// <summary>
    /// Stops all movement and faces outward by the current x, using the same rule as the arrival in
    /// FightMoveC.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            this.m_State = UnitState.Idle;

            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }
    public override void AttackSet()
    {
        bool _check = false;

        // While marching under Order, the march is interrupted only when the enemy is in front of
        // the facing direction, and an enemy behind is ignored. m_Enemy must be set in this state.
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    _check = true;
            if (m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    _check = true;
        }
        if (_check || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            this.m_State = UnitState.Attack;

            m_SpineAni.timeScale = 1f;
            // The attack animation does not loop, so each swing fires Start, which leads to
            // StartEvent and the hit timer, and then Complete, which leads to CompleteEvent,
            // RangeOutAlarm and AttackSet for the next swing.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);

            // The toggle means the wall's enemy alarm is closed on every second swing.
            m_Alarm = !m_Alarm;
            if (!m_Alarm)
                if (this.m_Wall != null && this.m_Enemy != null)
                    this.m_Wall.m_WallUI.CloseEnemyAlarm(this.m_Enemy, this);
        }
    }
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // An existing target is kept, and the newcomer is only taken when the unit has none.
            if (m_Enemy == null)
                this.m_Enemy = _unit;
            AttackSet();
        }
    }
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_Militia.AddObj(this.gameObject);
    }
    /// <summary>
    /// A negative value is damage and a positive one is healing. HealDbuff turns a heal into 0, and
    /// the result is clamped to m_MaxHP; for example, HP 8 of 10 plus 5 gives 13 and is clamped to
    /// 10.
    /// </summary>
    public override void SetHP(int value)
    {
        // Dead units and units already at 0 HP are ignored, so the death branch runs at most once
        // per life.
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0) HitBlink(ColorType.Red, 1);
            }
            else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                m_UnitHeal.ActiveDmg(value);
            else
                value = 0;


            this.m_HP += value;
            if (m_MaxHP < m_HP) m_HP = m_MaxHP;
            this.m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);

            // For example, HP 8 with a value of -9 gives -1, which is stored as 0. Leaving
            // List_OurUnit also lowers the count that FreeMoveC compares with 50.
            if (this.m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                this.m_HP = 0;
                this.m_State = UnitState.Death;

                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;

                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corBlink);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }

    }

    /// <summary>
    /// The colliders are switched off first so the dying unit can no longer be hit or detect
    /// targets. m_KilledUnit must be set before SetHP kills the unit.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);

        m_Buff.AllBuffOff();
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(86, 89));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        m_SpineAni.timeScale = 0;

        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // A kill by Enemy7 shrinks the unit and sends it along a Bezier curve to just above
            // the killer. The control points sit one third and two thirds of the way across, 0.4
            // above and 0.4 below the end height.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            var _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);

            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            // The pooled object is reused, so its original scale is restored before it returns to
            // the pool.
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_Militia.AddObj(this.gameObject);
        // The unit's population cost is given back according to its card entry.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Attached to Spine's Start event, so it runs each time any animation starts, but the hit is
    /// timed only in Attack with a target.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
        }
    }

    /// <summary>
    /// RangeOutCheck refreshes the lists first. Without a target, the unit attacks the first living
    /// unit in reach, walks toward one in sight, or goes home. Walk with a target goes home, and
    /// Idle with nothing found stays put. Other states do nothing here.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (this.m_State.Equals(UnitState.Attack))
        {
            if (this.m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit))
                    MoveSet(m_Enemy);
                else BackMoveSet();
            }
            else AttackSet();
        }
        else if (this.m_State.Equals(UnitState.Walk))
        {
            if (this.m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit))
                    MoveSet(m_Enemy);
                else BackMoveSet();
            }
            else BackMoveSet();
        }
        else if (this.m_State.Equals(UnitState.Idle))
        {
            if (this.m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit))
                    MoveSet(m_Enemy);
            }
            else AttackSet();
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }
    /// <summary>
    /// With the Militia advisor the animation plays at double speed and the delay is halved; for
    /// example, an m_AtkDelay of 0.6 becomes 0.3. In both cases the unit turns toward the enemy
    /// before the wait.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Militia))
        {
            m_SpineAni.timeScale = 2f;
            if (m_Enemy != null)
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;

            yield return Timing.WaitForSeconds(m_AtkDelay * 0.5f);
            GameMgr.Instance._SfxMgr.PlaySfx(151);
            AttackCheck();
        }
        else
        {
            if (m_Enemy != null)
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;

            yield return Timing.WaitForSeconds(m_AtkDelay);
            GameMgr.Instance._SfxMgr.PlaySfx(151);
            AttackCheck();
        }

    }
    /// <summary>
    /// Spine fires Complete at the end of each loop of a looping animation too, so an idle unit
    /// retries FreeMove on every idle cycle until its side has no alarm.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            if (m_Tf.position.x > 0)
            {
                if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
                    FreeMove();
            }
            else
            {
                if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
                    FreeMove();
            }

        }
        if (!m_State.Equals(UnitState.Death))
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Takes the first unit with HP above 0 and stores it as m_Enemy. With Enemy false,
    /// nothing matches.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy = true)
    {
        // The scan follows list order. When the result is false, m_Enemy is left unchanged.
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Kills every stored coroutine handle so that none keeps running against the destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
