/*
 * Runs one allied melee unit through its life: spawn setup, idle wandering near a saved post,
 * marching to a wall on order, chasing and striking enemies, a rage sequence of a shout followed
 * by a heavy strike, stuns and knockbacks, and death with a return to the pool. Shared state is
 * m_State plus the coroutine handles _corHandle and _corFreeFunc. Before starting new work, most
 * transitions end the running tween through m_MoveInfo.end and kill both handles, so one movement
 * routine runs at a time. Spine animation Start and Complete events call StartEvent and
 * CompleteEvent, which launch hit-timing coroutines and re-run target choice through
 * RangeOutAlarm. Order and Setback buffs mark a pending wall march and are cleared whenever the
 * unit takes another action.
 */
using Spine;
using Spine.Unity;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AxeM : GameUnit
{
    /// <summary>
    /// Base speed set in the Inspector. ShowEvent turns a zero into 1 and copies the result into
    /// m_MoveSpeed, which every travel-time calculation divides by.
    /// </summary>
    [SerializeField]
    float MoveSpeed;

    /// <summary>
    /// Seconds from the start of a normal attack animation to its first hit check.
    /// </summary>
    [SerializeField]
    float m_AtkDelay1;

    /// <summary>
    /// Further seconds after the first hit check until the second, so a normal attack lands two
    /// hits.
    /// </summary>
    [SerializeField]
    float m_AtkDelay2;

    /// <summary>
    /// Seconds from the start of the strong attack animation to its single hit check.
    /// </summary>
    [SerializeField]
    float m_AtkDelay3;

    /// <summary>
    /// Set from outside this class. While true, the next AttackSet plays a shout instead of a
    /// normal attack, and the call after that plays the strong attack and clears the flag.
    /// </summary>
    [HideInInspector]
    public bool m_RageCheck = false;
    /// <summary>
    /// True from the shout until the strong attack. While it is set, StartEvent starts no hit
    /// coroutine in the Attack state, so the shout deals no damage.
    /// </summary>
    bool m_ShoutingCheck = false;

    /// <summary>
    /// Resets the unit each time it is shown, including reuse of a pooled object. Every per-life
    /// flag, skin, colour, speed and state is set here before wandering starts.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        m_Enemy = null;

        // A zero speed would divide every travel time by zero, so it falls back to 1. For example,
        // MoveSpeed 0 gives 1, and a Dancer value of 0.2 raises it to 1.2.
        m_MoveSpeed = (MoveSpeed == 0 ? 1 : MoveSpeed);

#region Advisor
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= 1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
#endregion

        m_Index = UnitKind.Axe;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // Pos_Save starts at the spawn point. FreeMove uses its sign to choose which side's alarm
        // to check, and BackMoveSetC walks back to it.
        Pos_Save = m_Tf.position;
        m_RageCheck = false;
        m_ShoutingCheck = false;
        m_Buff.BuffInit(this);

        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("basic");

        // Alpha starts at 0 so that the FadeIn call below brings the unit up to full visibility.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(116, 119));
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        m_UnitHeal.m_Time = 1;
        m_SpineAni.timeScale = 1;
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // The Spine handlers are attached once per object. Without this flag, each reuse from the
        // pool would add another pair, and StartEvent and CompleteEvent would fire several times
        // per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }

        // FreeMove acts only from Idle, which was set just above, so wandering begins unless the
        // alarm on the unit's side is raised.
        FreeMove();
    }

    /// <summary>
    /// A new stun is ignored while one is running or after death. The handle is kept in _corStun so
    /// that death and OnDestroy can cancel it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && !m_State.Equals(UnitState.Death))
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }

    /// <summary>
    /// Freezes the unit for the given number of seconds, applies a reaction that depends on the
    /// source, then restores the earlier state. Attack, walk and order routines are paused so they
    /// can resume. Wandering is killed and Idle is saved in its place, because Idle re-enters
    /// wandering through CompleteEvent.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        var _saveState = m_State;
        StunCheck = true;
        // The height is saved so that knockback arcs, which lift the unit, can be undone by
        // snapping y back once the stun ends.
        float ypos = m_Tf.position.y;

        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Walk) || m_State.Equals(UnitState.Order))
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State.Equals(UnitState.FreeMove))
        {
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }

        // Any tween in flight is ended so that it cannot move the unit against the knockback arc.
        if (m_MoveInfo != null) m_MoveInfo.end = true;
        if (m_BezInfo != null) m_BezInfo.end = true;

        //초거대 피조물에게 넉백당할 때
        if(_unit != null && _unit.m_Index == UnitKind.Enemy9)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(
                new Vector3(0, 0.05f, -2f), 
                new Vector2(0.15f,0.15f), 
                time, 
                this);
        //기름 넉백당할 때
        else if (_unit == null)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(
                new Vector3(0, 0.05f, -2f), 
                new Vector2(0.15f,0.15f), 
                time, 
                this);
        //파랑이에게 스턴 당할 때
        else if(_unit.m_Index == UnitKind.Enemy8)
        {
            // A blue attacker causes no knockback. It gives a green blink and a poison buff set
            // with the values 1 and 1.
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        //닭, 리자드 넉백당할 때
        else if (_unit.m_Index == UnitKind.BigRat ||
            _unit.m_Index == UnitKind.LizardGeneral)
        {
            // Knockback size is about 0.5 from BigRat and 1 from LizardGeneral, each jittered by
            // up to 0.1. The arc peaks at rand and lands 2 × rand away from the attacker. For
            // example, rand 0.55 with the attacker on the right carries the unit 1.1 to the left.
            float rand = (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f) + UnityEngine.Random.Range(-0.1f, 0.1f);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                             m_Tf.position + new Vector3(-rand      , rand,  0),
                                                             m_Tf.position + new Vector3(-rand * 2.0f,    0,  0), ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                              m_Tf.position + new Vector3( rand      , rand,  0),
                                                              m_Tf.position + new Vector3( rand * 2.0f,    0,  0), ref obj);

            // Knockback moves the unit away from its target, so the target is dropped and its
            // attack-list entry removed. After the stun, RangeOutAlarm chooses again from the
            // lists.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);

            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws farther and flatter: rand is 1.5 ± 0.2 with a fixed 0.8
            // peak, so the unit lands about 3 units away. A WeaselKing in any state other than
            // Rush or Attack sets no arc, but the target is still dropped.
            if (_unit.m_State.Equals(UnitState.Rush))
            {
                float rand = 1.5f + UnityEngine.Random.Range(-0.2f, 0.2f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                                 m_Tf.position + new Vector3(-rand, 0.8f,  0),
                                                                 m_Tf.position + new Vector3(-rand * 2.0f,    0,  0), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                                  m_Tf.position + new Vector3( rand, 0.8f,  0),
                                                                  m_Tf.position + new Vector3( rand * 2.0f,    0,  0), ref obj);
            }
            else if (_unit.m_State.Equals(UnitState.Attack))
            {
                float rand = 0.5f + UnityEngine.Random.Range(-0.1f, 0.1f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                                 m_Tf.position + new Vector3(-rand      , rand,  0),
                                                                 m_Tf.position + new Vector3(-rand * 2.0f,    0,  0), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                                                  m_Tf.position + new Vector3( rand      , rand,  0),
                                                                  m_Tf.position + new Vector3( rand * 2.0f,    0,  0), ref obj);
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);

            m_Enemy = null;
        }

        // Push marks the stun, and FightMove does not start a march while it is set. A timeScale
        // of 0 freezes the Spine animation in place.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);
        // If the unit died or was deactivated during the wait, nothing is restored.
        if(!m_State.Equals(UnitState.Death) && gameObject.activeSelf)
        {   
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;

            // After a knockback the paused routines no longer match the unit's position, so they
            // are killed, the arc is ended and y is restored. A pending wall order then restarts
            // through FightMove; otherwise CompleteEvent picks the next action.
            if (_unit != null && 
                (_unit.m_Index == UnitKind.BigRat ||
                 _unit.m_Index == UnitKind.WeaselKing ||
                 _unit.m_Index == UnitKind.LizardGeneral)) 
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null) m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                // The second argument passes on whether the pending order was a Setback rather
                // than a plain Order.
                if(m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
            else if (m_State.Equals(UnitState.Attack) && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else
            {
                if(m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
        }
    }

    /// <summary>
    /// Sends the unit to a post beside _wall. With setback false, an Order buff is set carrying the
    /// signed distance to the post; with setback true, a Setback buff is set with 0. During Push
    /// only the buffs and post are updated, and StunSetC sees the buff and calls this again when
    /// the stun ends.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if(!m_State.Equals(UnitState.Death))
            {
            // The RushLeader attack buff is applied only when the wall assignment changes, so
            // reissuing the same wall does not reapply it.
            if(m_Wall != _wall)
            {
#region Advisor
                if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
                {
                    m_Buff.BuffSet(BuffIdx.AtkUp,  GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                    m_HealEffect.PowerEffectActive();
                }
#endregion
            }
            m_Wall = _wall;
            // MakePosSave reads m_Wall, so it must run after the assignment above.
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

            if(!m_State.Equals(UnitState.Push))
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }
    }

    /// <summary>
    /// Places the post 1.4 units on the side of the wall away from x = 0, with ±0.1 jitter, and
    /// keeps y and z from the old post. A wall at −5 gives about −6.4; a wall at 3 gives about 4.4;
    /// a wall at exactly 0 uses the negative side.
    /// </summary>
    Vector3 MakePosSave()
    {
        float rand = UnityEngine.Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + rand + (m_Wall.m_Tf.position.x > 0 ? 1.4f : -1.4f), Pos_Save.y, Pos_Save.z);
    }
    
    /// <summary>
    /// Marches to Pos_Save and then idles. The loop reads m_MoveInfo every frame, so if MoveReCall
    /// replaces the tween, the march waits on the new one.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = (Pos_Save.x - m_Tf.position.x > 0) ? false : true;

        // Travel time is distance divided by the effective speed. For example, 4 units at speed 2
        // with a speed value of 1 takes 2 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        while(m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0;
        }

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // On arrival the unit faces away from the centre: right for a post with positive x, left
        // otherwise.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Starts wandering only from Idle, and only when the alarm for Pos_Save's side is not raised.
    /// A Pos_Save.x of exactly 0 matches neither branch, so nothing starts.
    /// </summary>
    public override void FreeMove()
    {
        if(m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if(Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if(Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }
    
    /// <summary>
    /// One wander step: a random pause, then a walk to GetRandMovePos. The coroutine then restarts
    /// itself and stores the new handle in _corFreeFunc, so later kills still reach the current
    /// loop.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // With 50 or more allied units in the list, the pause range moves from 0.5–2.5 to 2–4.5
        // seconds.
        if(GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(UnityEngine.Random.Range(2f, 4.5f));

        float posx = GetRandMovePos();

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = (posx > m_Tf.position.x) ? false : true;

        float time = Func.Instance.Abs(posx - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(posx, m_Tf.position.y), time, ref obj);
        // Waits the computed travel time rather than polling the tween, then loops.
        yield return Timing.WaitForSeconds(time);

        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }

    /// <summary>
    /// Brings an unfinished tween in line with the current speed value. Stunned, dead or
    /// otherwise-state units are left alone.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State.Equals(UnitState.FreeMove) || m_State.Equals(UnitState.Walk) || m_State.Equals(UnitState.Order))
                if (!m_MoveInfo.end)
                {
                    if (m_MoveInfo.posXY == 3)
                    {
                        // A looping tween (posXY 3) gets a new velocity with its sign from flipX.
                        // For example, speed 2 × speed value 1.5, facing left, with time 1 gives
                        // −3.
                        float posx = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2(posx / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1)
                    {
                        // A target tween (posXY 1) is ended and restarted toward Pos_Save with a
                        // duration at the current speed.
                        m_MoveInfo.end = true;

                        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= (m_MoveSpeed * m_Buff.GetSpdValue());

                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            
        }
    }

    /// <summary>
    /// Walks forward without end in the current facing direction using a looping tween. During an
    /// Order march it does nothing, so the march is not interrupted.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            if (m_MoveInfo != null) m_MoveInfo.end = true;

            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(
                new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }

    /// <summary>
    /// Chases _unit. If the unit is already farther than TeamRange from its wall, it returns to its
    /// post instead. The wall's enemy alarm for _unit is closed once the chase starts.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_Wall != null)
                if (Func.Instance.DistanceX(m_Tf.position.x, m_Wall.m_Tf.position.x) > Defines.TeamRange)
                {
                    BackMoveSet();
                    return;
                }

            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            // Faces the target: flipX is true when the target is to the left.
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > _unit.m_Tf.position.x) ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(
                new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);

            if(m_Wall != null) 
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }
    }
    
    /// <summary>
    /// Returns the unit to its post. The return runs under _corHandle, and an Order march is never
    /// overridden.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            _corHandle = Timing.RunCoroutine(BackMoveSetC());
        }
    }

    /// <summary>
    /// Walks back to Pos_Save and idles on arrival, or idles right away when already there.
    /// </summary>
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            if (m_Wall != null && m_Wall.m_Repair)
            {
                Wall _check = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (_check != null)
                {
                    // While the current wall is under repair, the unit switches to the nearest
                    // wall only if it is on the same side. A product of x values above 0 means the
                    // same sign: walls at −3 and −8 give 24 and switch, while 3 and −8 give −24
                    // and keep the old wall.
                    if (_check.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _check;
                        Pos_Save = MakePosSave();
                    }
                }
            }

            m_SpineAni.skeleton.flipX = (m_Tf.position.x - Pos_Save.x > 0) ? true : false;

            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= (m_MoveSpeed * m_Buff.GetSpdValue());

            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            yield return Timing.WaitForSeconds(time);

            IdleSet(0);
        } 
        else
        {
            IdleSet(0);
        }
    }

    /// <summary>
    /// Stops all movement and pending orders, faces away from the centre, and loops the idle
    /// animation. The time argument is not read here.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0) ? false : true;

            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }

    /// <summary>
    /// Handles three attack steps in turn: a normal attack, a shout when rage is set, then the
    /// strong attack. During an Order march, an attack happens only when the enemy is ahead in the
    /// march direction; enemies behind the unit are ignored.
    /// </summary>
    public override void AttackSet()
    {
        bool change = false;

        if (m_State.Equals(UnitState.Order))
        {
            if(!m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    change = true;

            if (m_SpineAni.skeleton.flipX)
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    change = true;
        }

        if (change || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            if (!m_RageCheck)
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                // Faces away from the centre first; AttackCheckC turns the unit toward the enemy
                // when the animation starts.
                m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0) ? false : true;

                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            else if (m_RageCheck && !m_ShoutingCheck)
            {
                m_ShoutingCheck = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0) ? false : true;

                m_State = UnitState.Attack;

#region Advisor
                // The Gladiator bonus heals by m_MaxHP, which SetHP clamps to full. It heals
                // nothing while HealDbuff is active.
                if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gladiator))
                {
                    m_HealEffect.EffectActive();
                    SetHP(m_MaxHP);
                }
#endregion

                m_SpineAni.AnimationState.SetAnimation(0, "Shouting", false);
                GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(122, 124));
            }
            else if (m_RageCheck && m_ShoutingCheck)
            {
                // Both flags reset here, so the next rage begins again with a shout.
                m_ShoutingCheck = m_RageCheck = false;

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0) ? false : true;

                m_State = UnitState.Attack2;
                m_SpineAni.AnimationState.SetAnimation(0, "strong_attack", false);
            }
        }
    }

    /// <summary>
    /// An existing target is kept. A strong attack in progress is not restarted, so Attack2 plays
    /// to the end.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_Enemy == null)
                m_Enemy = _unit;

            if(!m_State.Equals(UnitState.Attack2))
                AttackSet();
        }
    }

    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_AxeMouse.AddObj(gameObject);
    }

    /// <summary>
    /// A negative value is damage and shows a damage number; a positive value heals unless
    /// HealDbuff turns it into 0. The result is clamped to m_MaxHP, so HP 10 of 20 healed by 15
    /// ends at 20. The m_HP &gt; 0 guard means a dead unit cannot be healed back.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0) HitBlink(ColorType.Red, 1);
            }
            else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else value = 0;

            m_HP += value;
            if (m_MaxHP < m_HP) m_HP = m_MaxHP;

            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            // Falling to 0 or below starts death. For example, HP 10 hit by −12 reaches −2 and is
            // stored as 0.
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();

                m_HP = 0;
                m_State = UnitState.Death;
                // Removal from List_OurUnit also lowers the count that FreeMoveC uses to pick its
                // pause length.
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);

                // Death runs under _corDeath so that OnDestroy can stop it.
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Disables hitboxes, freezes and fades the skeleton, then returns the object to the pool and
    /// lowers the population by the card's PopCost. Every buff is cleared first.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
#region Advisor
        if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
#endregion

        m_Buff.AllBuffOff();

        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(119, 122));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        m_SpineAni.timeScale = 0;

        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        //불화살 이펙트 떄
        else
        {
            // The body is drawn 0.001 beyond the killer's z, shrunk to a tenth, and flown to the
            // killer in half a second. The control points sit at one third and two thirds of the
            // horizontal gap, 0.4 above and 0.4 below the end height, which gives an S-shaped
            // path.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0, ref m_SpineAni);

            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;

            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);

            yield return Timing.WaitForSeconds(0.6f);
            // The scale is restored after the shrink so that the pooled object reappears at normal
            // size.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_AxeMouse.AddObj(this.gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Runs at every animation start. A hit-timing coroutine starts only for Attack outside the
    /// shout, or for Attack2, and only when a target exists.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            if (!m_ShoutingCheck)
            {
                if (m_Enemy != null)
                {
                    _corHandle = Timing.RunCoroutine(AttackCheckC());
                }
            }
        }
        else if (m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheck2C());
            }
        }
    }

    /// <summary>
    /// Refreshes the range lists, then picks the next action from the state. An enemy in attack
    /// range leads to an attack, one in sight range to a chase, and otherwise the unit returns to
    /// its post. A walking unit that still has a target returns. An idle unit with nothing in range
    /// stays idle. Order, FreeMove and Push are not handled.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
                else BackMoveSet();
            }
            else AttackSet();
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
                else BackMoveSet();
            }
            else BackMoveSet();
        }
        else if (m_State.Equals(UnitState.Idle))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet(m_Enemy);
            }
            else AttackSet();
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
        }

        GameMgr.Instance._SfxMgr.PlaySfx(260);
        yield return Timing.WaitForSeconds(m_AtkDelay1);
        AttackCheck();
        yield return Timing.WaitForSeconds(m_AtkDelay2);
        AttackCheck();
    }

    IEnumerator<float> AttackCheck2C()
    {
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
        }

        GameMgr.Instance._SfxMgr.PlaySfx(260);
        yield return Timing.WaitForSeconds(m_AtkDelay3);
        // m_Attack2 is set to three times m_Attack just before the single hit check. For example,
        // m_Attack 12 gives 36.
        m_Attack2 = m_Attack * 3;
        AttackCheck();
    }

    /// <summary>
    /// Runs at every animation end. An idle unit resumes wandering when the alarm on its current x
    /// side is quiet. A unit that has started wandering is then in FreeMove, which RangeOutAlarm
    /// does not handle.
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
            else if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                FreeMove();
            }
        }

        if (!m_State.Equals(UnitState.Death)) RangeOutAlarm();
    }

    /// <summary>
    /// With Enemy false, the method only reports whether a living unit is in the list.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // Any unit with HP above 0 counts as a target. When Enemy is true the first match
            // becomes m_Enemy; an empty list returns false and leaves m_Enemy as it was.
            if (_list[i].m_HP > 0)
            {
                if (Enemy) m_Enemy = _list[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// MEC coroutines are not stopped by Unity when the object is destroyed, so every stored handle
    /// is killed here.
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
    }
}
