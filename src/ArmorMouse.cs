/*
 * Drives one pooled friendly melee unit through its lifecycle. It spawns with a fade-in, wanders
 * near its post, marches to a wall on order, chases and attacks enemies, gets knocked back or
 * stunned, and dies back into the pool. Each action is one MEC coroutine kept in _corHandle or
 * _corFreeFunc, plus a movement tween in m_MoveInfo. Every state change kills both handles and
 * ends the tween before starting its own, so only one routine moves the unit at a time. The Spine
 * Start and Complete events drive the attack cycle. Start runs the delayed hit, and Complete calls
 * RangeOutAlarm, which picks the next action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using System.Linq;
using MEC;

public class ArmorMouse : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;
    /// <summary>
    /// Seconds waited after an attack animation starts before AttackCheck applies the hit.
    /// </summary>
    [SerializeField] float m_AtkDelay;
    /// <summary>
    /// Hit effect shown by EffectC for 1.1 seconds, 0.9 units in front of the unit, and hidden
    /// again on each spawn.
    /// </summary>
    [SerializeField] Transform Tf_Effect;
    CoroutineHandle _corSkill;

    /// <summary>
    /// Resets every per-life value because the same object is reused from Pool_ArmorMouse after
    /// death or after GetUnitCard.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

		m_SpineAni.transform.localScale = new Vector3(0.3f, 0.3f, 1);
        Tf_Effect.gameObject.SetActive(false);
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0 ? 0.7f : MoveSpeed;

        // With the Dancer advisor, speed scales by 1 plus its per-value; a per-value of 0.2 turns
        // 0.7 into 0.84.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));

        m_Index = UnitKind.Armor;

        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        Pos_Save = m_Tf.position;

        m_Buff.BuffInit(this);

        // m_Upgrade picks between the two skins by the exact names the skeleton data uses.
        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("bacis");

        // Alpha starts at 0 so the one-second FadeIn below can bring the unit in from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));

        m_MeshRender.enabled = true;

        // Integer Random.Range excludes its upper bound, so this picks one of sfx 98, 99 or 100.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(98, 101));

        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        m_HealEffect.transform.localPosition = new Vector3(0, 0.46f, -1.6f);
        m_UnitHeal.m_Time = 1;

        m_SpineAni.timeScale = 1;

        // Idle must be set before FreeMove at the end, because FreeMove does nothing in any other
        // state.
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // The Spine handlers are attached once per object rather than once per spawn. Without this
        // flag, each reuse from the pool would add another pair, and StartEvent and CompleteEvent
        // would fire several times per animation.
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
        FreeMove();
    }

    /// <summary>
    /// Only one stun runs at a time; a stun arriving while one is active, or after death, is
    /// dropped.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state from before the stun is restored when it ends, and ypos restores the height
        // after a knockback arc.
        UnitState _saveState = m_State;
        StunCheck = true;

        float ypos = m_Tf.position.y;
        // Attack, walk and order routines are paused so a plain stun can resume them. A wander
        // loop is killed instead, and the unit comes back as Idle.
        if (m_State == UnitState.Attack ||
            m_State == UnitState.Walk ||
            m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.FreeMove)
        {
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }
        // Any tween in progress stops at once so it can't fight the knockback arc or hold the unit
        // in place.
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        if (m_BezInfo != null)
            m_BezInfo.end = true;

        // A null source or an Enemy9 source shows the stun effect. Enemy8 poisons with a green
        // blink instead. BigRat, LizardGeneral and WeaselKing throw the unit away from themselves
        // and clear its target.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.35f, -2), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit == null)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.35f, -2), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat ||
                 _unit.m_Index == UnitKind.LizardGeneral)
        {
            // BigRat gives power 0.5±0.1 and LizardGeneral 1±0.1. For a unit at x=3 hit from the
            // right with power 0.5, the arc peaks near (2.5, y+0.5) and lands at (2, y).
            float power = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x - power, m_Tf.position.y + power, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - power * 2, m_Tf.position.y, m_Tf.position.z),
                    ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                    new Vector3(m_Tf.position.x + power, m_Tf.position.y + power, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + power * 2, m_Tf.position.y, m_Tf.position.z),
                    ref obj);

            // The current target is dropped from the attack list and cleared, so the unit
            // re-acquires one after landing.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws about 1.5±0.2 far with a fixed 0.8 rise, and an
            // attacking one 0.5±0.1. In any other WeaselKing state there is no arc, but the target
            // is still cleared.
            if (_unit.m_State == UnitState.Rush)
            {
                float power = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - power, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - power * 2, m_Tf.position.y, m_Tf.position.z),
                        ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + power, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + power * 2, m_Tf.position.y, m_Tf.position.z),
                        ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                float power = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - power, m_Tf.position.y + power, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - power * 2, m_Tf.position.y, m_Tf.position.z),
                        ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x + power, m_Tf.position.y + power, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + power * 2, m_Tf.position.y, m_Tf.position.z),
                        ref obj);
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }

        // Push freezes the animation and tells FightMove to record an order without starting to
        // move; the order is carried out when the stun ends.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);

        // If the unit died or was deactivated during the wait, nothing is restored.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;
            if (_unit != null &&
                (_unit.m_Index == UnitKind.BigRat ||
                 _unit.m_Index == UnitKind.WeaselKing ||
                 _unit.m_Index == UnitKind.LizardGeneral))
            {
                // After a knockback the paused routines are killed rather than resumed, since the
                // unit now stands somewhere else. Its y goes back to ypos in case the arc was cut
                // short.
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                    m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                // An order or setback buff set during the stun is carried out now. Passing the
                // current m_Wall means the RushLeader bonus, which FightMove grants only on a wall
                // change, is not given again.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                // Only a non-knockback stun taken while attacking, with no order given during it,
                // resumes the paused attack coroutines.
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else
            {
                // Covers the other restored states, and an attack interrupted by an order. Pending
                // orders run; otherwise CompleteEvent chooses the next action as if an animation
                // had just finished.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
        }
    }

    #region - FightMove -

    /// <summary>
    /// Sends the unit to its post beside _wall. With setback false it is an Order march; with
    /// setback true it is a Setback march.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // Moving to a different wall grants the RushLeader attack buff, using the advisor's A
            // and B values, and shows the power effect.
            if (m_Wall != _wall)
            {
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
                {
                    m_Buff.BuffSet(BuffIdx.AtkUp,
                        GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader),
                        GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                    m_HealEffect.PowerEffectActive();
                }
            }
            m_Wall = _wall;

            // MakePosSave needs m_Wall already set, so this follows the assignment above.
            Pos_Save = MakePosSave();
            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // The Order buff is passed the signed x distance from here to the post.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
            }

            // While stunned (Push), only the buffs and post are recorded; StunSetC starts the
            // march when the stun ends.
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
    }

    /// <summary>
    /// Picks a post 1.45 units outside the wall, away from x=0, with ±0.1 jitter, keeping the old y
    /// and z. A wall at x=4 gives about 5.45, and one at x=-4 about -5.45. A wall at exactly 0
    /// counts as the negative side.
    /// </summary>
    Vector3 MakePosSave()
    {
        float power = Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + power + (m_Wall.m_Tf.position.x > 0 ? 1.45f : -1.45f), Pos_Save.y, Pos_Save.z);
    }

    /// <summary>
    /// Travel time is distance over effective speed: 2.1 units at 0.7 × 1.0 takes 3 seconds. flipX
    /// true faces +x, so the unit faces its post.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? true : false;
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);

        // The loop waits on the tween's end flag, so anything that ends the tween early, such as a
        // stun, also ends the march here.
        while (m_MoveInfo != null && !m_MoveInfo.end)
            yield return 0;

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // On arrival the order buffs are cleared and the unit faces away from x=0, toward its
        // side's outside.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? true : false;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    #endregion

    #region - FreeMove -

    /// <summary>
    /// Wandering starts only from Idle, and only while the wave alarm for the side of Pos_Save is
    /// off; a Pos_Save x of exactly 0 never wanders.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State == UnitState.Idle &&
            !m_State.Equals(UnitState.FreeMove) &&
            !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (Pos_Save.x > 0 &&
                !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 &&
                     !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }

    /// <summary>
    /// Wander loop: idle for a random pause, run to a random x, wait the travel time, then restart
    /// itself into _corFreeFunc. It stops only when a kill on that handle catches it.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // With 50 or more friendly units the pauses grow from 0.5–2.5 s to 2–4.5 s, so crowds
        // wander less often.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(Random.Range(2.0f, 4.5f));

        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? true : false;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    #endregion
    #region - MoveSet -
    /// <summary>
    /// Walks without end in the facing direction. The signed speed is negative (left) when flipX is
    /// false, so a speed of 0.7 becomes -0.7.
    /// </summary>
    public override void MoveSet()
    {
        if (m_State != UnitState.Order)
        {
            m_Buff.BuffOff(BuffIdx.Order);

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(!m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }
    /// <summary>
    /// Chases _unit unless the unit has strayed more than TeamRange in x from its wall, in which
    /// case it returns to its post. Ignored while marching on an order.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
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
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_SpineAni.timeScale = 1;

            m_State = UnitState.Walk;
            // Faces the target, and the signed loop speed below then carries it that way.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? false : true;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(!m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);

            if (m_Wall != null)
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }
    }
    /// <summary>
    /// Rebuilds the current tween with the present speed buff, for instance after a speed change.
    /// This happens only for a moving, unstunned, living unit with an active tween.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) &&
            !StunCheck &&
            m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove ||
                m_State == UnitState.Walk ||
                m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    // For a looping tween (posXY 3) only its speed is rescaled: the signed
                    // distance per cycle is divided by the tween's time.
                    if (m_MoveInfo.posXY == 3)
                    {
                        float dis = (!m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo.Speed = new Vector2(dis / m_MoveInfo.time, m_MoveInfo.Speed.y);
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

    /// <summary>
    /// Returns the unit to its post in _corHandle unless it is marching on an order.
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
        // If the unit already stands on its post's x, it goes straight to Idle.
        if (Pos_Save.x != m_Tf.position.x)
        {
            if (m_Wall != null)
            {
                // While the wall's m_Repair is set, the unit switches to the nearest wall only if
                // that wall is on the same side of x=0; a positive product of the two x values
                // means the same sign. Otherwise it keeps its old post. Without m_Repair, a new
                // jittered post is rolled at the current wall.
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
                    Pos_Save = MakePosSave();
            }

            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x < 0 ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= (m_MoveSpeed * m_Buff.GetSpdValue());
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            // Waits the computed travel time rather than the tween's end flag; IdleSet then also
            // ends this coroutine's own handle.
            yield return Timing.WaitForSeconds(time);
            IdleSet(0);
        }
        else
            IdleSet(0);
    }

    #endregion

    /// <summary>
    /// Stops all movement and faces away from x=0: flipX false faces left for x&lt;0.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (m_State != UnitState.Death)
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = m_Tf.position.x < 0 ? false : true;
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }

    /// <summary>
    /// While marching on an order, the unit breaks off only for an enemy ahead in its facing
    /// direction. With flipX true it attacks only an enemy at greater x. In every other state it
    /// attacks at once.
    /// </summary>
    public override void AttackSet()
    {
        bool val = false;
        if (m_State == UnitState.Order)
        {
            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    val = true;
            }
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    val = true;
            }
        }

        if (val || m_State != UnitState.Order)
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Attack;
            // The attack animation does not loop. Its Start event schedules the hit through
            // StartEvent, and its Complete event leads to RangeOutAlarm, which starts the next
            // swing while a target remains.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }

    /// <summary>
    /// An existing target is kept; _unit becomes the target only when none is set.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (m_State != UnitState.Death)
        {
            if (m_Enemy == null)
                m_Enemy = _unit;

            AttackSet();
        }
    }
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_ArmorMouse.AddObj(gameObject);
    }
    /// <summary>
    /// value below 0 is damage and above 0 is healing. Nothing happens once the unit is dead or at
    /// 0 HP, so death runs at most once.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death &&
            m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0)
                    HitBlink(ColorType.Red, 1);
            }
            else
            {
                // Under HealDbuff a heal becomes 0, so HP stays the same but the bar still
                // refreshes.
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }
            m_HP += value;
            // Healing is capped: 8 HP out of 10 plus 5 ends at 10.
            if (m_MaxHP < m_HP)
                m_HP = m_MaxHP;

            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;

                m_State = UnitState.Death;

                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                // Every routine that could move or change the unit is stopped before the death
                // routine takes over.
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);

                Timing.RunCoroutine(UnitDeathC());
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
            }
        }
    }

	/// <summary>
	/// Plays the death, then returns the object to the pool and frees the population its card cost.
	/// m_KilledUnit is read here, so it must already be set when HP reaches 0.
	/// </summary>
	IEnumerator<float> UnitDeathC()
	{
		// With the Gravekeeper advisor a death pays its A value in gold at the city hall.
		if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
			GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), 
				GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);

		m_Buff.AllBuffOff();
		GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(101, 104));
		Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
		// Colliders are turned off so the dying unit no longer triggers range or hit events.
		m_Box2d.enabled = false;
		m_AttackRange.m_BoxCollider.enabled = false;
		m_SpineAni.timeScale = 0;

		if (m_KilledUnit.m_Index != UnitKind.Enemy7)
		{
			Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
			GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
			yield return Timing.WaitForSeconds(0.6f);
		}
		else
		{
			// A unit killed by Enemy7 shrinks to 0.1 scale and flies along a curve into its
			// killer, drawn just behind it in z. A killer 3 units to the right puts p1 at x+0.99
			// and 0.4 above the end height, p2 at x+1.98 and 0.4 below, and the end at killer
			// x+0.2.
			m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
			Func.Instance.cocos2d.FadeOut(0.4f, 0, ref m_SpineAni);
			GameObject Obj_sp = m_SpineAni.gameObject;
			Vector3 _scale = Obj_sp.transform.localScale;
			Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
			Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
			Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x + (length.x > 0 ? 0.2f : -0.2f), m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
			Vector3 p1 = new Vector3(m_Tf.position.x + (length.x * 0.33f), p3.y + 0.4f, p3.z);
			Vector3 p2 = new Vector3(m_Tf.position.x + (length.x * 0.66f), p3.y - 0.4f, p3.z);
			Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);

			yield return Timing.WaitForSeconds(0.6f);
			// The skeleton's scale is restored so the pooled object spawns at normal size next
			// time.
			Obj_sp.transform.localScale = _scale;

		}

		GameMgr.Instance._PoolMgr.Pool_ArmorMouse.AddObj(gameObject);
		GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
	}

    /// <summary>
    /// Runs on every animation start, but only an attack with a target schedules the hit.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack && m_Enemy != null)
            _corHandle = Timing.RunCoroutine(AttackCheckC());
    }
    /// <summary>
    /// Picks the next action after range contents change or an animation completes. In order, it
    /// tries an enemy in attack range, then one in sight range to chase, then a return to the post.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
                else
                    BackMoveSet();
            }
            else
                AttackSet();
        }
        else if (m_State == UnitState.Walk)
        {
            // A walking unit with a set target returns to its post rather than continuing.
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
                else
                    BackMoveSet();
            }
            else
                BackMoveSet();
        }
        else if (m_State.Equals(UnitState.Idle))
        {
            // An idle unit with nothing in range stays put; it does not fall back to BackMoveSet.
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
            }
            else
                AttackSet();
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();

        // The hit lands only if the target is in a state ordered before Death in the enum and is
        // not already being pushed, which keeps stuns from stacking.
        if (m_State != UnitState.Death &&
            m_Enemy != null &&
            m_Enemy.m_State < UnitState.Death &&
            m_Enemy.m_State != UnitState.Push)
        {
			GameMgr.Instance._SfxMgr.PlaySfx(262);
            Timing.RunCoroutine(EffectC());
            // Stuns the target for 1 second, or 2 with the Shield advisor, and passes this unit as
            // the source.
            m_Enemy.StunSet(1 + (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Shield) ? 1 : 0), this);
        }
    }

    IEnumerator<float> EffectC()
    {
        // Places the effect 0.9 units in front, using the same flipX convention: true means facing
        // +x.
        Tf_Effect.position = new Vector3(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? 0.9f : -0.9f), Tf_Effect.position.y, Tf_Effect.position.z);
        Tf_Effect.gameObject.SetActive(true);
        yield return Timing.WaitForSeconds(1.1f);
        Tf_Effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Faces the target at the start of the swing, then applies the hit after m_AtkDelay seconds.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? true : false;
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }
    /// <summary>
    /// Called on every animation completion. An idle unit resumes wandering when its current side's
    /// alarm is off, and a living unit then re-checks its ranges.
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
        if (m_State != UnitState.Death)
            RangeOutAlarm();
    }

    /// <summary>
    /// Returns true for the first entry with HP above 0. An empty list, or one with only dead
    /// units, returns false. When Enemy is true, that entry also becomes m_Enemy.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // HP of 0 does not match; SetHP sets HP to 0 at death.
            if (_list[i].m_HP > 0)
            {
                if (Enemy)
                    m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Kills every handle so no MEC coroutine keeps running on a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corSkill);
        Timing.KillCoroutines(_corStun);
    }
}
