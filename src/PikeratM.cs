/*
 * Runs one pooled allied unit as a state machine over m_State, using Spine animations and MEC
 * coroutines. ShowEvent resets the unit on each spawn and starts idle wandering around its saved
 * post (Pos_Save). From there it can march to a wall on order (FightMove), chase and attack
 * enemies (MoveSet, AttackSet), walk back (BackMoveSet), be stunned or knocked back (StunSet), and
 * die (SetHP). Before each new movement starts, the current tween (m_MoveInfo) is ended and the
 * coroutines in _corFreeFunc and _corHandle are killed. Spine Start and Complete events feed
 * StartEvent, which slows targets in front, and CompleteEvent, which re-decides through
 * RangeOutAlarm.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine;

public class PikeratM : GameUnit
{   [Header("-----------STAT----------")]
    [SerializeField] private float MoveSpeed;
    /// <summary>
    /// Seconds AttackCheckC waits after an attack animation starts before it calls AttackCheck.
    /// </summary>
    [SerializeField] private float m_AtkDelay;

    /// <summary>
    /// Animation names for this spawn, filled by ShowEvent from one of two Defines sets; MoveSet()
    /// with no argument uses Defines.run directly instead.
    /// </summary>
    private string idle;
    private string attack;
    private string defcon;
    private string run;
    private string defcon_run;

    /// <summary>
    /// Static, so one value is shared by every instance; it flips on each spawn, so consecutive
    /// spawns alternate between the two animation sets.
    /// </summary>
    static bool m_TypeCheck = false;
    /// <summary>
    /// Picks the standing animation: true plays idle, false plays defcon.
    /// </summary>
    private bool m_FreeCheck;
    /// <summary>
    /// Picks the moving animation: true plays run, false plays defcon_run.
    /// </summary>
    private bool m_FreeRun;

    /// <summary>
    /// Stays -1 until the first ShowEvent sets it to 0 or 1.
    /// </summary>
    private int m_TypeNum = -1;
    public PikeratM()
    {

    }

    /// <summary>
    /// Rebuilds the unit each time it is shown, including reuse from the pool. The base call comes
    /// first. m_State must be Idle before the final FreeMove, because FreeMove acts only from Idle.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        m_Enemy = null;
        // Example: MoveSpeed 0 gives 1; with the Dancer advisor active and GetPerValueA returning
        // 0.2, the speed becomes 1.2.
        m_MoveSpeed = MoveSpeed == 0 ? 1f : MoveSpeed;

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= 1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        }

        m_Index = UnitKind.Pikerat;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // The spawn position becomes the post the unit wanders around and returns to; the sign of
        // its x later decides which side's wave alarm is checked.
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

        // Alpha starts at zero so the FadeIn call that follows brings the unit into view.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        // The integer overload of Random.Range excludes its maximum, so this picks index 170, 171
        // or 172.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(170, 173));
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        // Trace: while the static flag is false this spawn gets type 1 (the "2" animations) and
        // sets the flag true, so the next spawn gets type 0.
        m_TypeNum = m_TypeCheck ? 0 : 1;
        m_TypeCheck = !m_TypeCheck;

        if(m_TypeNum == 0)
        {
            idle = Defines.idle;
            attack = Defines.attack1;
            defcon = Defines.defcon;
            run = Defines.run;
            defcon_run = Defines.defcon_run;
        }
        else
        {
            idle = Defines.idle2;
            attack = Defines.attack2;
            defcon = Defines.defcon2;
            run = Defines.run2;
            defcon_run = Defines.defcon_run2;
        }

        m_FreeCheck = true;
        m_FreeRun = true;

        m_SpineAni.timeScale = 1f;
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, idle, true);

        // The pooled object keeps the same AnimationState between spawns, so subscribing on every
        // spawn would make StartEvent and CompleteEvent fire several times per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;

            m_SpineAni.AnimationState.Start += delegate (TrackEntry trackEntry)
            {
                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += delegate (TrackEntry trackEntry)
            {
                CompleteEvent();
            };
        }

        m_UnitHeal.m_Time = 1.0f;

        // Runs only because m_State was set to Idle just above.
        FreeMove();
    }
    /// <summary>
    /// Ignored while already stunned or dead. The handle is kept so death in SetHP can kill the
    /// stun coroutine.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck&&m_State!=UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time,_unit));
            
        }
    }

    /// <summary>
    /// Saves the current state, stops current movement, reacts according to the unit that caused
    /// the stun, freezes the animation for the given time, then restores or re-decides. ypos is
    /// kept so the unit can be snapped back to its ground line after a knockback arc.
    /// </summary>
    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        float ypos = m_Tf.position.y;

        // Attack, walk and order coroutines are paused so they can be resumed later. Wandering is
        // killed instead, and the saved state becomes Idle so wandering can restart afterwards.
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

        // Ends running tweens so they do not move the unit during the stun or the knockback arc.
        if (m_MoveInfo != null)
        {
            m_MoveInfo.end = true;
        }

        if (m_BezInfo != null)
        {
            m_BezInfo.end = true;
        }

        // An Enemy9 source or no source only shows the stun effect; an Enemy8 source adds a green
        // blink and a poison buff, with no displacement.
        if (_unit!=null&&_unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(
                new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }

        else if(_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(
                new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }

        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
        }
        else if(_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            
            // _range is 0.5±0.1 for BigRat and 1±0.1 for LizardGeneral. The arc goes away from the
            // attacker: its control point is _range out and up, and it lands 2×_range out.
            // Example: unit at x 0 and BigRat at x 1 with _range 0.5 give control (-0.5, y+0.5)
            // and an end at (-1, y).
            float _range =  Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f);

            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, 
                    new Vector3(m_Tf.position.x - _range, m_Tf.position.y + _range, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);

            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                   new Vector3(m_Tf.position.x + _range, m_Tf.position.y + _range, m_Tf.position.z),
                   new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
            }

            // Drops the current target from the attack list and clears it, so after the push the
            // unit must reacquire a target through RangeOutAlarm.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }

            m_Enemy = null;
          
        }
        else if(_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws the unit 1.5±0.2 out with a fixed 0.8 lift; an attacking
            // one throws it 0.5±0.1 out. In any other state there is no throw, but the target is
            // still cleared.
            if (_unit.m_State == UnitState.Rush)
            {
                float _range = Random.Range(-0.2f, 0.2f) + 1.5f;

                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - _range, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);

                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                       new Vector3(m_Tf.position.x + _range, m_Tf.position.y + 0.8f, m_Tf.position.z),
                       new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            else if(_unit.m_State == UnitState.Attack)
            {
                float _range = Random.Range(-0.1f, 0.1f) + 0.5f;

                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                        new Vector3(m_Tf.position.x - _range, m_Tf.position.y + _range, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);

                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                       new Vector3(m_Tf.position.x + _range, m_Tf.position.y + _range, m_Tf.position.z),
                       new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }

            m_Enemy = null;
        }



        // Push makes FightMove and FreeMove skip starting movement; a timeScale of 0 freezes the
        // current pose for the stun.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;

        yield return Timing.WaitForSeconds(time);

        // If the unit died or was deactivated during the wait, nothing is restored.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1f;
            m_State = _saveState;
            StunCheck = false;

            // After a knockback the paused coroutines refer to the old position, so they are
            // killed, the arc is ended and y is restored. A pending Order or Setback buff sends
            // the unit back to its wall; otherwise CompleteEvent re-decides.
            if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || 
                _unit.m_Index == UnitKind.LizardGeneral))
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
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }

                else
                {
                    CompleteEvent();
                }

            }

            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
            {
                FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
            }

            else
            {
                CompleteEvent();
            }

        }
    }

    /// <summary>
    /// Assigns the unit to a wall, computes a new post next to it and tags the move with an Order
    /// or Setback buff. While the unit is in Push, only the wall, post and buff are recorded;
    /// StunSetC sees the buff after the stun ends and calls FightMove again.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack-up bonus is given only when the unit is moved to a different
            // wall, not when it is re-sent to the same one.
            if (m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader),
                    GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));

                m_HealEffect.PowerEffectActive();
            }


            m_Wall = _wall;
            Pos_Save = MakePosSave();

            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);


                // The Order buff carries the signed distance still to travel. Example: post at x
                // 6.8 and unit at x 2 give 4.8.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99f);
            }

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
    /// Places the post 1.85 outward from the wall, on the side of the wall's x sign, with a ±0.1
    /// jitter; y and z are kept from the previous post. Example: a wall at x 5 gives x in
    /// 6.75–6.95, a wall at -5 gives -6.95 to -6.75, and a wall at exactly 0 counts as the left
    /// side.
    /// </summary>
    private Vector3 MakePosSave()
    {
        float _temp = Random.Range(-0.1f, 0.1f);

        return new Vector3(m_Wall.m_Tf.position.x + _temp + (m_Wall.m_Tf.position.x > 0 ? 1.85f : -1.85f), Pos_Save.y, Pos_Save.z);
    }

    /// <summary>
    /// Runs to the post, polling the tween each frame until it ends. Then it clears the order
    /// buffs, takes the defcon stance facing outward and returns to Idle, so the next CompleteEvent
    /// can re-decide.
    /// </summary>
    private IEnumerator<float> FightMoveC()
    {
        m_FreeRun = true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeRun ? run : defcon_run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;

        // Duration is distance over effective speed. Example: distance 3, m_MoveSpeed 1.5 and
        // speed value 1 give 2 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);

        while (m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0.0f;
        }

        m_FreeCheck = false;
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // Faces outward: a post on the right side faces right (flipX false), a post on the left
        // faces left.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? idle : defcon, true);

        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Acts only from Idle. If the wave alarm on the post's side is off, the unit starts wandering;
    /// otherwise it takes the defcon stance. A post at x exactly 0 matches neither side check and
    /// takes the stance.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State == UnitState.Idle && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                m_FreeCheck = true;

                if(m_MoveInfo != null)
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
                m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? idle : defcon, true);
            }
        }

    }

    /// <summary>
    /// Loops by restarting itself: pause in idle, walk to GetRandMovePos, wait for the walk's
    /// duration, repeat. The loop stops only when _corFreeFunc is killed. With 50 or more allied
    /// units, the pauses are longer (2–4.5 s instead of 0.5–2.5 s).
    /// </summary>
    private IEnumerator<float> FreeMoveC()
    {
        m_FreeCheck = true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? idle : defcon, true);

        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }

        else
        {
            yield return Timing.WaitForSeconds(Random.Range(2f, 4.5f));
        }

        float xpos = GetRandMovePos();

        m_FreeRun = true;
        m_SpineAni.AnimationState.SetAnimation(0, m_FreeRun ? run : defcon_run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;

        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= (m_MoveSpeed * m_Buff.GetSpdValue());

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);

        // Waits the computed duration instead of polling m_MoveInfo, so the next pause starts on
        // schedule even if the tween's speed is changed.
        yield return Timing.WaitForSeconds(time);

        // Stores the new coroutine's handle so later KillCoroutines calls stop the loop that is
        // actually running.
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }

    /// <summary>
    /// Re-applies the current speed to a running tween after the buff speed changes, for example
    /// after StartEvent slows this unit. When posXY is 3, the x speed becomes the signed speed
    /// divided by the tween's time. When posXY is 1, the tween is replaced by a fresh move to
    /// Pos_Save with a recomputed duration.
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
                        float time = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                            (m_MoveSpeed * m_Buff.GetSpdValue());

                        m_MoveInfo.Speed = new Vector2(time / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if(m_MoveInfo.posXY == 1)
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
    /// Starts an endless walk in the facing direction, with the speed sign taken from flipX; orders
    /// in progress are not interrupted.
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
            m_State = UnitState.Walk;

            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(
                m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }

    /// <summary>
    /// Chases the given unit unless that would pull the unit more than Defines.TeamRange from its
    /// wall, in which case it walks back to its post instead. The unit faces the target and uses
    /// the defcon_run animation.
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
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Walk;

            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;

            m_FreeRun = false;

            m_SpineAni.AnimationState.SetAnimation(0, m_FreeRun ? run : defcon_run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(
                m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);

            if (m_Wall != null)
            {
                // Reports to the wall UI that this unit is answering the given enemy.
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
            }
        }
    }

    /// <summary>
    /// Does nothing during an Order, so a march to a wall is not cancelled by losing a target.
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

    private IEnumerator<float> BackMoveSetC()
    {
        //위치가 다르면 실행

        if (Pos_Save.x != m_Tf.position.x)
        {
            // 저장 위치 새로 잡을 곳이 있는지 먼저 체크
            if(m_Wall!=null && m_Wall.m_Repair)
            {
                // Only a wall on the same side is accepted, since the product of the x positions
                // must be positive. Example: 4 × 6 = 24 is accepted; 4 × -6 = -24 is rejected.
                Wall _temp = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);

                if (_temp != null)
                {
                    if (_temp.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _temp;
                        Pos_Save = MakePosSave();
                    }
                }
            }

            // Faces toward the post: flipX is true when the post lies to the left.
            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;

            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= (m_MoveSpeed * m_Buff.GetSpdValue());

            m_State = UnitState.Walk;
            m_FreeRun = false;
            m_SpineAni.AnimationState.SetAnimation(0, m_FreeRun ? run : defcon_run, true);

            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            yield return Timing.WaitForSeconds(time);
            m_FreeCheck = false;
            // m_FreeCheck was just cleared, so IdleSet shows the defcon stance.
            IdleSet(0);
        }
        else
        {
            m_FreeCheck = false;
            IdleSet(0);
        }
    }

    /// <summary>
    /// Stops all movement, clears the order buffs, faces outward based on the current x and enters
    /// Idle. It does not start wandering itself; the next CompleteEvent does that.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);


            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, m_FreeCheck ? idle : defcon, true);
        }
    }

    /// <summary>
    /// During an Order, the unit fights only an enemy in front of it in the facing direction, and
    /// m_Enemy must then be set. Otherwise the unit commits: movement stops and the non-looping
    /// attack animation plays, so its Start and Complete events drive StartEvent and CompleteEvent.
    /// </summary>
    public override void AttackSet()
    {
        bool temp = false;

        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    temp = true;
                }
            }

            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    temp = true;
                }
            }
        }

        if (temp || !m_State.Equals(UnitState.Order))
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
            m_SpineAni.AnimationState.SetAnimation(0, attack, false);

            //알리기 중복 방지 체크
            m_Alarm = !m_Alarm;

            // Because of the toggle, the wall alarm is closed only on every second call, and only
            // when both a wall and a target exist.
            if (!m_Alarm && m_Wall != null && m_Enemy != null)
            {
                m_Wall.m_WallUI.CloseEnemyAlarm(m_Enemy, this);
            }
        }
    }

    /// <summary>
    /// An existing target is kept; the reported unit becomes the target only when there is none.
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
        // Returns the object to the Pikerat pool after the base handling.
        GameMgr.Instance._PoolMgr.Pool_Pikerat.AddObj(gameObject);
    }
    /// <summary>
    /// A negative value is damage; a positive value is healing, which HealDbuff reduces to zero. HP
    /// is clamped to m_MaxHP. Example: HP 10 and value -15 give -5, then 0 and death. Calls on an
    /// already dead unit are ignored.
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

            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                // Setting Death first makes the other state checks in this class reject further
                // actions while the death coroutine runs.
                m_State = UnitState.Death;

                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }

                // Removing the unit from List_OurUnit keeps the count FreeMoveC compares against
                // 50 to living units.
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Pays the Gravekeeper bonus, clears buffs, plays sound 113–115, disables both colliders and
    /// freezes the animation. If the killer is an Enemy7, the sprite shrinks and arcs into it;
    /// otherwise it fades out with a death effect. After 0.6 s the object returns to the pool and
    /// population drops by the card's PopCost. m_KilledUnit must be set before death.
    /// </summary>
    private IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), 
                GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }

        m_Buff.AllBuffOff();

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(113, 116));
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
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);

            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);

            GameObject Obj_sp;
            Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;

            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            // The control points sit at one third and two thirds of the horizontal gap, 0.4 above
            // and 0.4 below the end height. Example: a killer 3 to the right gives control x
            // offsets of about 1 and 2.
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);

            yield return Timing.WaitForSeconds(0.6f);


            // Restores the scale shrunk by ScaleTo, because the pooled object is shown again
            // later.
            Obj_sp.transform.localScale = _scale;

        }

        GameMgr.Instance._PoolMgr.Pool_Pikerat.AddObj(gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Called on every animation start. During an attack it schedules AttackCheckC and slows each
    /// living non-elite unit in the attack list that lies in front: -0.1 for 2 s, or -0.2 with
    /// Lancer. Units that are walking get MoveReCall so their tween picks up the slower speed.
    /// Units behind are untouched.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }

            for (int i = 0; i < m_AttackRange.List_AttackUnit.Count; i++)
            {
                if (m_AttackRange.List_AttackUnit[i].m_State != UnitState.Death && m_AttackRange.List_AttackUnit[i].m_HP > 0 
                    && !m_AttackRange.List_AttackUnit[i].m_Elite)
                {
                    if (!m_SpineAni.skeleton.flipX)
                    {
                        if (m_AttackRange.List_AttackUnit[i].m_Tf.position.x > m_Tf.position.x)
                        {
                            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Lancer))
                            {
                                m_AttackRange.List_AttackUnit[i].m_Buff.BuffSet(BuffIdx.SpdDown, -0.2f, 2f);
                            }
                            else
                            {
                                m_AttackRange.List_AttackUnit[i].m_Buff.BuffSet(BuffIdx.SpdDown, -0.1f, 2f);
                            }

                            m_AttackRange.List_AttackUnit[i].HitBlink(ColorType.Red, 1);

                            if (m_AttackRange.List_AttackUnit[i].m_State == UnitState.Walk)
                            {
                                m_AttackRange.List_AttackUnit[i].MoveReCall();
                            }
                            // Skips the flipped-facing block for a unit already handled.
                            continue;
                        }
                    }

                    if (m_SpineAni.skeleton.flipX)
                    {
                        if (m_AttackRange.List_AttackUnit[i].m_Tf.position.x < m_Tf.position.x)
                        {
                            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Lancer))
                            {
                                m_AttackRange.List_AttackUnit[i].m_Buff.BuffSet(BuffIdx.SpdDown, -0.2f, 2f);
                            }
                            else
                            {
                                m_AttackRange.List_AttackUnit[i].m_Buff.BuffSet(BuffIdx.SpdDown, -0.1f, 2f);
                            }

                            m_AttackRange.List_AttackUnit[i].HitBlink(ColorType.Red, 1);

                            if (m_AttackRange.List_AttackUnit[i].m_State == UnitState.Walk)
                            {
                                m_AttackRange.List_AttackUnit[i].MoveReCall();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-decides after the range changes or an animation ends. Attacking with a target keeps
    /// attacking; walking with a target walks back; Idle with nothing found stays put. SearchList
    /// sets m_Enemy as a side effect, which is why MoveSet then receives m_Enemy.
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

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// Faces the target, plays sound 261, waits m_AtkDelay, then calls AttackCheck; the handle is
    /// _corHandle, so movement changes kill a pending hit.
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
       
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
        }
       

        GameMgr.Instance._SfxMgr.PlaySfx(261);

        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// Runs after every animation completes, including each loop of idle. A quiet side turns Idle
    /// into wandering. In the FreeMove state, RangeOutAlarm matches none of its branches, so a
    /// wandering unit is not re-targeted here.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            // The side is judged by the current x here, while FreeMove judges it by Pos_Save.x.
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
    /// The first unit with HP above zero becomes m_Enemy and true is returned. With Enemy false or
    /// an empty list, nothing matches and false is returned.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            //죽은 유닛이 아니면
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Kills every stored coroutine handle so MEC does not keep running them against this destroyed
    /// object.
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
