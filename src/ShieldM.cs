/*
 * Drives one pooled shield soldier through spawning, idle wandering, marching to a wall, chasing,
 * attacking, being stunned or knocked back, and dying. The unit's behaviour is chosen by m_State,
 * and at most one movement coroutine runs at a time: most transitions first end the current tween
 * through m_MoveInfo.end, then kill _corHandle and _corFreeFunc, and only then start new work. The
 * Spine animation events drive the combat loop. When an animation starts, StartEvent schedules a
 * hit after m_AtkDelay. When it completes, CompleteEvent calls RangeOutAlarm, which picks the next
 * target and calls AttackSet, MoveSet or BackMoveSet. The Order and Setback buffs mark a march to
 * a wall that is still in progress, so a stun that interrupts it can resume it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class ShieldM : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;
    /// <summary>
    /// Chooses the idle animation. When true, the unit plays Defines.idle while wandering freely;
    /// when false, it plays defcon_idle while holding a wall position.
    /// </summary>
    private bool m_FreeCheck = false;
    private string defcon_idle = "battleidle";
    /// <summary>
    /// Resets the unit each time it comes out of the pool. It then starts it idle and lets FreeMove
    /// decide whether it wanders.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        m_Enemy = null;
        // With the Dancer advisor active, the speed is scaled by (1 + percent). For example, the
        // default 0.7 with a value of 0.2 gives 0.84.
        m_MoveSpeed = MoveSpeed == 0 ? 0.7f : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));

        m_Index = UnitKind.Shield;

        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);


        Pos_Save = m_Tf.position;

        m_Buff.BuffInit(this);
        // Stores the spawn point as the first home position, which MakePosSave and the wandering
        // logic read.
        m_SpineAni.skeleton.SetSkin(m_Upgrade ? "elite" : "basic");

        // Starts fully transparent so that the FadeIn below can bring the skeleton in over one
        // second.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(185, 188));

        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        m_UnitHeal.m_Time = 1;
        m_SpineAni.timeScale = 1;

        m_FreeCheck = true;

        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // The flag keeps the Start and Complete handlers from being added again every time the
        // pooled object is reused, which would fire each event several times.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        // The state was set to Idle just above, so FreeMove can start wandering here if this side
        // has no alarm.
        FreeMove();
    }
    /// <summary>
    /// A stun is ignored while one is already running or the unit is dead. The handle is kept in
    /// _corStun so that death can cancel it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    /// <summary>
    /// Freezes the unit for time seconds and applies an extra effect chosen by the source's kind.
    /// It then restores the saved state and picks the next action.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        float ypos = m_Tf.position.y;

        // Only the states that own running coroutines pause them. Pausing rather than killing lets
        // a plain stun during an attack continue it afterwards.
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

        // A null source and an Enemy9 source both show the stun effect. An Enemy8 source poisons
        // the unit instead, and BigRat, LizardGeneral and WeaselKing knock it back.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }
        else if(_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }

        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // The knockback goes away from the source's side and lands 2 × _randP10 away. With
            // BigRat that is 0.8 to 1.2 units, and with LizardGeneral 1.8 to 2.2.
            float _randP10 = (Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1.0f));
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - _randP10, m_Tf.position.y + _randP10, m_Tf.position.z), new Vector3(m_Tf.position.x - (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + _randP10, m_Tf.position.y + _randP10, m_Tf.position.z), new Vector3(m_Tf.position.x + (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            // The knockback separates the unit from its target, so that target is dropped from the
            // attack list and a new one will be searched for afterwards.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (_unit.m_State == UnitState.Rush)
            {
                // A rushing WeaselKing throws the unit 2.6 to 3.4 units along a 0.8-high arc. If
                // it is attacking, the arc is shorter, about 0.8 to 1.2 units.
                float _randP10 = (Random.Range(-0.2f, 0.2f) + 1.5f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - _randP10, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x - (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + _randP10, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x + (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                float _randP10 = (Random.Range(-0.1f, 0.1f) + 0.5f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - _randP10, m_Tf.position.y + _randP10, m_Tf.position.z), new Vector3(m_Tf.position.x - (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + _randP10, m_Tf.position.y + _randP10, m_Tf.position.z), new Vector3(m_Tf.position.x + (_randP10 * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        // Push marks the unit as stunned for the other methods: FightMove does not start a march
        // while in this state, and FreeMove does not act.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            // A unit stunned while wandering comes back as Idle, not FreeMove.
            m_State = _saveState == UnitState.FreeMove ? UnitState.Idle : _saveState;
            StunCheck = false;
            // After a knockback, the paused coroutines and the arc are discarded. The y position
            // saved before the stun is restored, so the unit lands on its original line.
            if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                    m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);

                // A pending Order or Setback buff means a march was interrupted, so it is
                // restarted toward m_Wall. Otherwise CompleteEvent re-evaluates idle wandering and
                // targets.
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
            else
            {
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }

        }
    }

    /// <summary>
    /// Sends the unit to stand beside _wall. setback picks whether the march is tagged with the
    /// Setback buff or with the Order buff.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack bonus and its effect apply only when the unit is moved to a
            // different wall, not when it is re-sent to its current one.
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
                // The Order buff's value holds the signed distance left to march, for example 5.5
                // − 2.0 = 3.5. Its 99 is passed in the same slot that the RushLeader call above
                // fills from GetValueB.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
            }
            // A stunned unit only records the new wall and buff here. StunSetC sees the buff when
            // the stun ends and starts the march then.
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
    /// <summary>
    /// Builds a home point 1.5 units outside m_Wall with ±0.1 jitter, keeping the saved y and z.
    /// For example, a wall at x = 4 gives 5.4 to 5.6, and a wall at x = −4 gives −5.6 to −5.4.
    /// m_Wall must be set before this is called.
    /// </summary>
    Vector3 MakePosSave()
    {
        float val = Random.Range(-0.1f, 0.1f);

        return new Vector3(m_Wall.m_Tf.position.x + val + (m_Wall.m_Tf.position.x > 0 ? 1.5f : (-1.5f)), Pos_Save.y, Pos_Save.z);
    }
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // The skeleton is flipped to face left when the target lies to the left.
        m_SpineAni.skeleton.flipX = (Pos_Save.x - m_Tf.position.x) > 0 ? false : true;
        // The travel time is distance ÷ (speed × speed buff). For example, 3 units at 0.7 × 1.0
        // takes about 4.29 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // Polls every frame until the tween ends, so an early end set by a stun or another
        // transition also finishes the march.
        while (m_MoveInfo != null && !m_MoveInfo.end)
            yield return 0;
        m_FreeCheck = false;
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // On arrival, the unit faces outward by the sign of its home x and switches to the defcon
        // idle animation.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? Defines.idle : defcon_idle, true);
        m_State = UnitState.Idle;
    }
    /// <summary>
    /// Starts the wandering loop only from Idle and only when the side the home point is on has no
    /// alarm. Otherwise the unit stays put in battle idle.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State == UnitState.Idle)
        {
            if (!m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // A home x of exactly 0 matches neither side and falls through to the battle idle
                // branch.
                if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
                {
                    m_State = UnitState.FreeMove;
                    m_FreeCheck = true;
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
                    m_FreeCheck = true;
                    if (m_MoveInfo != null)
                    {
                        m_MoveInfo.end = true;
                    }
                    Timing.KillCoroutines(_corHandle);
                    Timing.KillCoroutines(_corFreeFunc);
                    _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
                }
                else
                {
                    m_FreeCheck = false;
                    m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? Defines.idle : defcon_idle, true);
                }
            }
        }
    }
    /// <summary>
    /// Wanders in an endless loop: it waits, walks to a random x, waits out the walk, and then
    /// schedules itself again.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_FreeCheck = true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? Defines.idle : defcon_idle, true);
        // With 50 or more friendly units, the pause before each stroll is longer, 2 to 4.5 seconds
        // instead of 0.5 to 2.5.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(Random.Range(2.0f, 4.5f));
        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        // The new run's handle replaces _corFreeFunc, so killing that handle elsewhere is what
        // stops the loop.
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    
    /// <summary>
    /// Walks indefinitely in the current facing direction. A unit that is marching under Order is
    /// left alone.
    /// </summary>
    public override void MoveSet()
    {
        if (m_State != UnitState.Order)
        {
            m_Buff.BuffOff(BuffIdx.Order);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
            // The x component is the signed speed: it is negative when the skeleton is flipped,
            // that is, facing left.
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1) : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
        }
    }

    /// <summary>
    /// Chases _unit along x. If the unit has already strayed more than Defines.TeamRange from its
    /// wall, it returns home instead.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if(m_Wall != null)
            {
                if(Func.Instance.DistanceX(m_Tf.position.x, m_Wall.m_Tf.position.x) > Defines.TeamRange)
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
            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            // The unit faces the target before the looping move starts, so the speed sign set
            // below points toward the target.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1) : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
            // Tells the wall's interface that this enemy is now being dealt with by this unit.
            if(m_Wall != null)
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }
    }
    /// <summary>
    /// Re-applies the current speed to a move that is still running. Nothing happens if the unit is
    /// dead, stunned or not in a moving state.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            if (m_MoveInfo != null)
            {
                if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
                {
                    if (!m_MoveInfo.end)
                    {
                        // For a posXY 3 move, only Speed.x is rescaled: the signed speed is
                        // divided by the move's time, and y is kept. For a posXY 1 move, the tween
                        // is replaced by a fresh one to Pos_Save with a time based on the
                        // remaining distance.
                        if (m_MoveInfo.posXY == 3)
                        {
                            float xpos = m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1) : (m_MoveSpeed * m_Buff.GetSpdValue());
                            m_MoveInfo.Speed = new Vector2(xpos / m_MoveInfo.time, m_MoveInfo.Speed.y);
                        }
                        else if (m_MoveInfo.posXY == 1)
                        {
                            m_MoveInfo.end = true;
                            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                            time /= m_MoveSpeed * m_Buff.GetSpdValue();
                            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels the current movement and walks the unit back to its home point. A unit marching
    /// under Order is left alone.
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
    IEnumerator<float> BackMoveSetC()
    {
        // Compares x exactly. A unit already at its home x skips the walk and goes straight to
        // idle.
        if (Pos_Save.x != m_Tf.position.x)
        {
            if (m_Wall != null)
            {
                // While its wall is under repair, the unit moves to the nearest wall only if that
                // wall is on the same side. A positive product of the two x values means the same
                // side, and a wall at x = 0 never qualifies.
                if (m_Wall.m_Repair)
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
                else
                {
                    // Otherwise the home point is re-rolled around the same wall, so the jitter
                    // changes on each return.
                    Pos_Save = MakePosSave();
                }
            }
            m_SpineAni.skeleton.flipX = (m_Tf.position.x - Pos_Save.x) > 0 ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= m_MoveSpeed * m_Buff.GetSpdValue();
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            // Waits the computed travel time rather than polling the tween, then settles into
            // battle idle.
            yield return Timing.WaitForSeconds(time);
            m_FreeCheck = false;
            IdleSet(0);
        }
        else
        {
            m_FreeCheck = false;
            IdleSet(0);
        }
    }
    
     /// <summary>
     /// Stops all movement, clears the march buffs and faces outward by the sign of the current x.
     /// The time argument is not read here.
     /// </summary>
     public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ?  false : true;
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? Defines.idle : defcon_idle, true);
        }
    }
    /// <summary>
    /// Begins one attack swing. While under Order, the unit attacks only an enemy that lies ahead
    /// in its facing direction, and m_Enemy must be non-null in that case.
    /// </summary>
    public override void AttackSet() 
    {
        bool _attackCheck = false;
        if (m_State == UnitState.Order)
        {
            if (m_SpineAni.skeleton.flipX == false)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    _attackCheck = true;
            }
            if (m_SpineAni.skeleton.flipX == true)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    _attackCheck = true;
            }
        }
        // Outside Order the swing always starts. The non-looping attack1 animation fires Start,
        // which schedules the hit, and then Complete, which re-checks targets and so repeats the
        // attack.
        if (_attackCheck || m_State != UnitState.Order)
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Attack;
            m_SpineAni.AnimationState.SetAnimation(0, "attack1", false);
        }
    }

    /// <summary>
    /// Keeps the current target if there is one. The newly reported unit becomes the target only
    /// when none is set.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_Enemy == null)
                m_Enemy = _unit;
            AttackSet();
        }
    }

    
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        // Returns the object to the ShieldM pool after the base handling.
        GameMgr.Instance._PoolMgr.Pool_ShieldM.AddObj(gameObject);
    }

    /// <summary>
    /// Applies damage (negative value) or healing (positive value). It does nothing once the unit
    /// is dead or at 0 HP, and moves to death when HP reaches 0.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {

                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.HeavyArmor))
                {
                    // HeavyArmor scales the damage down and the int cast truncates toward zero.
                    // For example, −15 with 0.3 gives −10.5, which becomes −10.
                    value = (int)(value * (1 - GameMgr.Instance._AdvisorUI.GetPerValueB(Advisor.HeavyArmor)));
                }
                m_UnitDmg.ActiveDmg(value * (-1));
                if (m_HP > 0)
                {
                    HitBlink(ColorType.Red, 1);
                }
            }
            else
            {
                // The HealDbuff buff cancels healing entirely by zeroing value before it is added.
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }
            m_HP += value;
            // Healing is clamped at m_MaxHP. Damage is not clamped here; an overshoot below 0 is
            // reset to 0 in the death branch.
            if (m_MaxHP < m_HP)
                m_HP = m_MaxHP;
            m_UnitHP.UpdateHp(m_HP / (float)m_MaxHP);

            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();

                m_HP = 0;
                m_State = UnitState.Death;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                // The unit is removed from the friendly list at once, so counts such as the one
                // FreeMoveC checks stop including it before the death animation ends.
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Plays the death sequence, then returns the object to the pool and refunds the card's
    /// population cost. m_KilledUnit must be set.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }
        m_Buff.AllBuffOff();
        
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(223, 226));

        m_SpineAni.AnimationState.ClearTracks();
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);

        m_Box2d.enabled = false;
        m_SpineAni.timeScale = 0;
        m_AttackRange.m_BoxCollider.enabled = false;
        // A unit killed by Enemy7 does not play the death effect. Instead its sprite shrinks and
        // flies along a curve to just beside the killer.
        if (m_KilledUnit.m_Index != UnitKind.Enemy7)
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0, ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
            // The curve ends 0.2 units past the killer on the side away from this unit, 0.15 above
            // it. Its two control points lie one and two thirds of the way along, 0.4 above and
            // below that end point.
            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x + (length.x > 0 ? 0.2f : (-0.2f)), m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + (length.x * 0.33f), p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + (length.x * 0.66f), p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            // The sprite's original scale is restored before pooling, so the next spawn is not
            // tiny.
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_ShieldM.AddObj(this.gameObject);

        // The card's PopCost is passed negated to SetPopNum.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Animation-start handler. During an attack it schedules the delayed hit check for the current
    /// target.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
        }
    }
    /// <summary>
    /// Decides what to do after the target may have left range. The attack list is tried first,
    /// then the sight list, and finally the unit falls back home. An idle unit with nothing found
    /// stays idle.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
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
                AttackSet();
            }
        }
        else if (m_State == UnitState.Walk)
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
                // A walking unit that still has a target returns home rather than continuing the
                // chase.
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
    /// After the base hit logic, the hit sound plays only if the target is alive and not stunned.
    /// This relies on UnitState values ordered before Death being the living states.
    /// </summary>
    public override void AttackCheck()
    {
        base.AttackCheck();
        if (!m_State.Equals(UnitState.Death) && m_State == UnitState.Attack && m_Enemy != null)
        {
            if (m_Enemy.m_State < UnitState.Death && m_Enemy.m_State != UnitState.Push)
            {
                GameMgr.Instance._SfxMgr.PlaySfx(262);
            }
        }
    }
    

    /// <summary>
    /// Turns the unit to face the target when the swing starts, then waits m_AtkDelay before
    /// resolving the hit.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// Animation-complete handler. An idle unit on a calm side resumes wandering, and any living
    /// unit then re-checks its targets.
    /// </summary>
    public override void CompleteEvent()
    {
        if(m_State.Equals(UnitState.Idle))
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
            RangeOutAlarm();
    }



    /// <summary>
    /// Returns the first unit whose HP is above zero, so a unit at zero HP does not count; with
    /// Enemy set it also becomes the target.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        // The scan keeps list order, so the earliest living entry wins even if a closer one comes
        // later.
        for (int i = 0; i < _list.Count; ++i)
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
    /// Stops every coroutine handle this unit may own, so none keeps running against the destroyed
    /// object.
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
