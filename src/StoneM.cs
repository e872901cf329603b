/*
 * A pooled friendly ranged unit stands at a post near a wall, wanders while its side has no alarm,
 * and throws a pooled Stone3 projectile at the nearest target in its attack range. Control is
 * driven by Spine animation events: ShowEvent hooks the animation Start event to StartEvent, which
 * runs AttackCheckC to wait and then throw, and the Complete event to CompleteEvent, which
 * re-evaluates targets through RangeOutAlarm. Every behaviour shares the two coroutine handles
 * _corHandle and _corFreeFunc and the m_MoveInfo tween, so each entry point ends the tween and
 * kills both handles before it starts its own work. m_State gates which entry points may act, and
 * the Order and Setback buffs mark a commanded walk to a wall.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine.Unity;
using UnityEngine;
using Spine;

public class StoneM : GameUnit
{
    /// <summary>
    /// Seconds AttackCheckC waits between the start of the attack animation and the throw.
    /// </summary>
    [Header("-----------STAT----------")]

    [SerializeField]
    private float m_AttackDelay;

    /// <summary>
    /// Inspector speed; ShowEvent turns a zero value into 1 before copying it into m_MoveSpeed.
    /// </summary>
    [SerializeField]
    private float MoveSpeed;

    /// <summary>
    /// Resets the unit each time it is taken from the pool, so every field a previous life changed
    /// is set again here.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        GameMgr.Instance._DeckMgr.m_UseGuardCheck = true;

        m_Enemy = null;
        // Travel times elsewhere are distance divided by this speed, so zero must not reach them;
        // with the Dancer advisor at a per value of 0.2, a speed of 1 becomes 1.2.
        m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= 1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);

        m_Index = UnitKind.StoneM;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);

        // Pos_Save starts at the spawn point; FreeMove uses the sign of its x to choose which
        // side's alarm to check.
        Pos_Save = m_Tf.position;
        m_Buff.BuffInit(this);

        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("basic");

        // Alpha starts at 0 so the one-second FadeIn brings the unit up from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(338, 341));
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);

        m_UnitHeal.m_Time = 1f;
        m_SpineAni.timeScale = 1;
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // ShowEvent runs on every reuse from the pool, so the flag keeps the Start and Complete
        // handlers from being added twice and firing twice per event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate {
                CompleteEvent();
            };
        }
        // FreeMove acts only in Idle, which was set just above.
        FreeMove();
    }

    /// <summary>
    /// Stuns do not stack and dead units ignore them; the handle is stored so OnDestroy can kill
    /// it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    /// <summary>
    /// The state and ground height are saved first so they can be restored when the stun ends.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        float ypos = m_Tf.position.y;
        // Coroutines are paused rather than killed so a plain stun can resume the same throw or
        // walk afterwards.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }

        // Ending both tweens freezes any walk or earlier knockback in place.
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        if (m_BezInfo != null)
            m_BezInfo.end = true;

        // The source decides the reaction: Enemy9 or no source shows the stun effect, Enemy8
        // poisons with a green blink, and BigRat, LizardGeneral and WeaselKing knock the unit back
        // along a curve.
        if(_unit != null && _unit.m_Index == UnitKind.Enemy9)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit == null)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // BigRat gives 0.4 to 0.6 and LizardGeneral 0.9 to 1.1; with 0.5 from an attacker on
            // the right, the curve peaks at x-0.5, y+0.5 and lands at x-1, away from the attacker.
            float BezX = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                    m_Tf.position,
                    new Vector3(m_Tf.position.x - BezX, m_Tf.position.y + BezX, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                    m_Tf.position,
                    new Vector3(m_Tf.position.x + BezX, m_Tf.position.y + BezX, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }

            // A knocked-back unit drops its target from the attack list and clears it, so a fresh
            // target is chosen after the stun.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (_unit.m_State == UnitState.Rush)
            {
                // A rushing WeaselKing throws farther, 1.3 to 1.7 sideways per step with a fixed
                // 0.8 lift, landing up to 3.4 away.
                float BezX = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                        m_Tf.position,
                        new Vector3(m_Tf.position.x - BezX, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                        m_Tf.position,
                        new Vector3(m_Tf.position.x + BezX, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                // An attacking WeaselKing uses the same 0.4 to 0.6 arc as BigRat; in any other
                // WeaselKing state no arc is made, but the target is still cleared below.
                float BezX = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                        m_Tf.position,
                        new Vector3(m_Tf.position.x - BezX, m_Tf.position.y + BezX, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                        m_Tf.position,
                        new Vector3(m_Tf.position.x + BezX, m_Tf.position.y + BezX, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + BezX * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }

        // Push with timeScale 0 freezes the pose; FightMove checks for Push and only records the
        // order while it is set.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;

        yield return Timing.WaitForSeconds(time);
        // Death or deactivation during the wait ends the coroutine here without restoring the
        // saved state or animation speed.
        if (m_State == UnitState.Death || !gameObject.activeSelf)
            yield break;
        m_SpineAni.timeScale = 1;
        m_State = _saveState;
        StunCheck = false;

        // After a knockback the paused coroutines are killed instead of resumed, because the unit
        // has moved from where they expected it.
        if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
        {
            Timing.KillCoroutines(_corFreeFunc);
            Timing.KillCoroutines(_corHandle);
            if (m_BezInfo != null)
                m_BezInfo.end = true;

            // Snaps back to the pre-stun height so the end of the arc lands on the same ground
            // line.
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
            // An order recorded by FightMove during Push is carried out now; Setback is passed on
            // so the buff kind is kept.
            if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
            else
                CompleteEvent();
        }
        else 
        {
            // Plain stuns only paused coroutines, so an attacking unit with no order given during
            // the stun simply resumes its throw timing.
            if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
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
    /// Sends the unit to a post beside the given wall and records the command as an Order or
    /// Setback buff.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack buff is granted only when the wall changes, so repeated orders
            // to the same wall do not reapply it.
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
                // The Order buff carries the signed x distance left to travel; any earlier Order
                // or Setback is cleared first so only one is active.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0f, 99f);
            }

            // While pushed, only the wall, post and buff are updated; StunSetC sees the buff when
            // the stun ends and calls FightMove again.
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
    /// Picks a post one unit from the wall on the side toward x=0 with up to 0.2 jitter: a wall at
    /// x=3 gives 1.8 to 2.2, one at x=-3 gives -2.2 to -1.8; y and z are kept from the old post.
    /// </summary>
    Vector3 MakePosSave()
    {
        float RandomXPos = Random.Range(-0.2f, 0.2f);
        return new Vector3(m_Wall.m_Tf.position.x + RandomXPos + (m_Wall.m_Tf.position.x > 0 ? -1 : 1), Pos_Save.y, Pos_Save.z);
    }
    /// <summary>
    /// Walks to Pos_Save on _corFreeFunc, then clears the order buffs and settles in Idle.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Faces along the direction of travel, with flipX false when moving toward larger x.
        m_SpineAni.skeleton.flipX = (Pos_Save.x - m_Tf.position.x > 0) ? false : true;

        // Duration is distance over effective speed: 3 units at speed 1.2 with a speed factor of 1
        // takes 2.5 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);

        // Polls each frame instead of waiting a fixed time, so another method ending the tween
        // also ends the walk.
        while(m_MoveInfo != null && !m_MoveInfo.end)
            yield return 0f; 

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // Faces by which side of x=0 the post is on, the same rule IdleSet and AttackSet use.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }
    /// <summary>
    /// Starts the idle wander only from Idle and only when the post's side has no alarm; a post at
    /// x exactly 0 starts nothing.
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
    /// Loops on _corFreeFunc: waits, walks to a random x, waits the travel time, then starts itself
    /// again.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // With 50 or more units in List_OurUnit the pauses are longer, 2 to 4.5 seconds instead of
        // 0.5 to 2.5.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(Random.Range(2, 4.5f));

        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);

        yield return Timing.WaitForSeconds(time);
        // The new handle replaces the old one, so killing _corFreeFunc always stops the latest
        // step of the loop.
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    /// <summary>
    /// Re-times an active tween after the effective speed changes, only while moving and not
    /// stunned.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if ((m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order) && !m_MoveInfo.end)
            {
                // A looping tween (posXY 3) gets its x speed recomputed and signed by facing,
                // divided by the tween's time.
                if (m_MoveInfo.posXY == 3)
                {
                    float _spd = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(); ;
                    m_MoveInfo.Speed = new Vector2(_spd / m_MoveInfo.time, m_MoveInfo.Speed.y);
                }
                else if (m_MoveInfo.posXY == 1)
                {
                    // A fixed-target tween (posXY 1) is ended and restarted toward Pos_Save with a
                    // duration from the new speed.
                    m_MoveInfo.end = true;
                    float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                    time /= m_MoveSpeed * m_Buff.GetSpdValue();
                    m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                }
            }
        }
    }
    /// <summary>
    /// Walks on with no end point in the current facing via a looping velocity tween; refused
    /// during Order so a commanded walk is not interrupted.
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

            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }
    /// <summary>
    /// Same as MoveSet but first turns toward the given unit, which must not be null.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Walk;
            
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > _unit.m_Tf.position.x) ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }
    /// <summary>
    /// Returns to the post on _corHandle unless a commanded walk is under way.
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
            // If the assigned wall is under repair, switches to the nearest wall only when it is
            // on the same side, that is when the product of their x positions is positive.
            if(m_Wall != null && m_Wall.m_Repair)
            {
                Wall _wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if(_wall != null)
                {
                    if(_wall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _wall;
                        Pos_Save = MakePosSave();
                    }
                }
            }

            // With no wall the coroutine ends without moving or changing state.
            if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = (m_Tf.position.x - Pos_Save.x > 0) ? true : false;
                float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                time /= m_MoveSpeed * m_Buff.GetSpdValue();

                m_State = UnitState.Walk;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
                m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);

                // Waits the computed travel time rather than polling the tween, then settles
                // through IdleSet.
                yield return Timing.WaitForSeconds(time);
                IdleSet(0f);
            }
        }
        else
            IdleSet(0f);
    }
    /// <summary>
    /// Stops all motion and orders, faces by side of x=0 and loops idle; the time argument is not
    /// read here.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }
    /// <summary>
    /// During Order the attack starts only if the target lies ahead along the walk (larger x when
    /// flipX is false, smaller when true), and m_Enemy must then be set.
    /// </summary>
    public override void AttackSet()
    {
        bool RotateCheck = false;

        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    RotateCheck = true;
            }
            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    RotateCheck = true;
            }
        }
        if (RotateCheck || !m_State.Equals(UnitState.Order))
        {
            // Sorts the attack list by the unit's x and takes the first entry; an empty list keeps
            // the current target.
            if (m_AttackRange.List_AttackUnit.Count > 0)
            {
                m_AttackRange.ListSort(m_Tf.position.x);
                m_Enemy = m_AttackRange.List_AttackUnit[0];
            }

            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            m_State = UnitState.Attack;
            // A non-looping attack animation drives the attack cycle: its Start event runs
            // StartEvent and its Complete event runs CompleteEvent, which calls AttackSet again
            // while a target remains.
            m_SpineAni.AnimationState.SetAnimation(0, "range_attack_backup", false);
        }
    }
    /// <summary>
    /// Keeps the current target if there is one and only fills an empty slot with the unit that
    /// raised the alarm.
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
        GameMgr.Instance._PoolMgr.Pool_StoneM.AddObj(gameObject);
    }
    /// <summary>
    /// Negative values are damage and positive values are healing; under HealDbuff a heal becomes
    /// 0, so only the bar refresh happens.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0)
                    HitBlink(ColorType.Red, 1);
            }
            else
            {
                if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }

            // HP 10 of 12 healed by 5 becomes 15 and clamps to 12; damage of 12 at HP 10 gives -2,
            // which the death branch sets to 0.
            m_HP += value;
            if (m_MaxHP < m_HP)
                m_HP = m_MaxHP;
            m_UnitHP.UpdateHp((float)m_HP / m_MaxHP);

            // Death removes the unit from List_OurUnit and stops its loops before the death
            // animation coroutine starts.
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                m_State = UnitState.Death;

                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;

                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Plays the death sequence, then returns the object to the pool and gives back its population
    /// cost.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
            GameMgr.Instance._GoldUI.SetGoldValue(
                GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper),
                GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0;
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(335, 339));

        // Turning off both colliders stops further hits and range alarms during the sequence.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        // m_KilledUnit must be set before a lethal SetHP; for Enemy7 the body shrinks and arcs
        // into the killer instead of fading in place.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // z is placed just past the killer's so draw order stays consistent with it for the
            // whole arc.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f,0f,ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            // The control points sit a third and two thirds of the way along x, 0.4 above and
            // below the end height; a gap of 3 puts them about 1 and 2 units along.
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);

            yield return Timing.WaitForSeconds(0.6f);
            // The original scale is restored because the pooled object is shown again later.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_StoneM.AddObj(gameObject);
        // Population falls by the PopCost of this unit's card entry.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }
    /// <summary>
    /// Called at the start of every animation; only the attack animation with a live target starts
    /// the throw timing.
    /// </summary>
    public void StartEvent()
    {
        if(m_State.Equals(UnitState.Attack) && m_Enemy != null)
            _corHandle = Timing.RunCoroutine(AttackCheckC());
    }
    /// <summary>
    /// Refreshes the range lists, then picks the next action from the current state and what is
    /// still in range.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack))
        {
            if(m_Enemy == null)
            {
                // With no target while attacking: something in attack range means attack,
                // something only in sight range means walk on, nothing means return to the post.
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                    AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                    MoveSet();
                else
                    BackMoveSet();
            }
            else
                AttackSet();
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            // A walking unit with no target turns back only once nothing is left in sight range.
            if (m_Enemy == null && !SearchList(m_AttackRange.List_RangeUnit, true))
                BackMoveSet();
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
            else
                AttackSet();
        }
    }
    /// <summary>
    /// Faces the target at once, then checks again after the delay because the target may have died
    /// or left meanwhile.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if(m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
        }
        yield return Timing.WaitForSeconds(m_AttackDelay);

        if (m_Enemy != null)
            ThrowSpear();
        else if (SearchList(m_AttackRange.List_AttackUnit, true))
            ThrowSpear();
        else if (SearchList(m_AttackRange.List_RangeUnit, false))
            MoveSet();
        else
            BackMoveSet();
    }
    /// <summary>
    /// The projectile takes this unit as owner and is thrown in the facing direction from this
    /// unit's position toward the target's.
    /// </summary>
    void ThrowSpear()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(334);
        Stone3 _stone3 = GameMgr.Instance._PoolMgr.Pool_Stone.GetNextObj().GetComponent<Stone3>();
        _stone3.SpearSet(this);
        _stone3.ThrowSpear(!m_SpineAni.skeleton.flipX, m_Tf.position, m_Enemy.m_Tf.position);
    }
    /// <summary>
    /// Runs at the end of every animation cycle, including each loop of idle, so an idle unit keeps
    /// rechecking alarms and targets.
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
            RangeOutAlarm();
    }
    /// <summary>
    /// Returns the first unit with HP above zero and, when Enemy is true, makes it the target.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        // Entries are checked in list order and dead ones skipped; an empty list returns false and
        // leaves the target unchanged.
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
    /// <summary>
    /// Kills every coroutine handle so none keeps running against a destroyed object.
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
