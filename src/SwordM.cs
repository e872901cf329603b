/*
 * A pooled player-side sword unit that moves, fights, takes hits and dies through a state machine
 * in m_State, driven by MEC coroutines and Spine animation events. ShowEvent resets it on each
 * spawn and hooks the Spine Start and Complete events once. Starting the attack animation runs
 * AttackCheckC, and each finished animation calls CompleteEvent, which picks the next action
 * through RangeOutAlarm. Movement runs on the shared handles _corHandle and _corFreeFunc and on
 * the m_MoveInfo tween, so nearly every state change ends the tween and kills both handles before
 * starting anything new. StunSetC pauses or kills that work and later restores or reissues it;
 * SetHP blocks some hits with a shield and runs the death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Wanders near its home position, marches to walls on order, chases and attacks enemies in range,
/// and goes back to the pool on death or when turned into a card.
/// </summary>
public class SwordM : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float MoveSpeed;
    /// <summary>
    /// Seconds AttackCheckC waits between the start of the attack animation and the damage check.
    /// </summary>
    [SerializeField] private float m_AtkDelay;

    /// <summary>
    /// Shown by ShieldEffectC when a hit is blocked; ShowEvent places it on the side the unit
    /// faces.
    /// </summary>
    [SerializeField] private SkeletonAnimation Spine_Shield;
    /// <summary>
    /// Damaging hits taken since the last block; reset to 0 on spawn and each time the shield
    /// fires.
    /// </summary>
    private int m_ShieldCheck;

    private MEC.CoroutineHandle _corShield;

    /// <summary>
    /// The object is reused from Pool_SwordMouse, so every field a previous life could have changed
    /// is reset here.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // Clears a target left over from a previous life so RangeAlarm and AttackSet start fresh.
        m_Enemy = null;

        // Example: MoveSpeed 0 becomes 1; with the Dancer advisor and a per-value of 0.2 this
        // gives 1 * 1.2 = 1.2.
        m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= 1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);

        m_Index = UnitKind.Sword;

        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // Pos_Save is the home position: FreeMove picks its side from it, and BackMoveSetC walks
        // back to it.
        Pos_Save = m_Tf.position;

        m_Buff.BuffInit(this);

        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("basic");

        // Alpha starts at 0 so the fade-in that follows begins from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        // Unity's integer Random.Range excludes its maximum, so one of 89, 90 or 91 is played.
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(89, 92));

        // 모델 생성 
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        // FreeMove only acts in the Idle state, so it must be set before the call at the end.
        m_State = UnitState.Idle;
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // Pooled objects run ShowEvent again on each spawn; without this flag the handlers would
        // pile up and StartEvent and CompleteEvent would run several times per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (TrackEntry a)
            {
                StartEvent();
            };
            // Spine raises Complete at the end of every loop of a looping animation too, so idle
            // and run keep calling CompleteEvent and the unit keeps checking for targets.
            m_SpineAni.AnimationState.Complete += delegate (TrackEntry a)
            {
                CompleteEvent();
            };
        }

        // m_Attack2 is the block threshold in SetHP: with 3, hits one to three land and the fourth
        // is blocked; with the Guard advisor the threshold is 2, so every third hit is blocked.
        m_ShieldCheck = 0;
        m_Attack2 = 3;
        Spine_Shield.gameObject.SetActive(false);
        // Set only here: flipX true puts the shield at x -0.3, otherwise at +0.3.
        Spine_Shield.transform.localPosition = new Vector3(m_SpineAni.skeleton.flipX ? -0.3f : 0.3f, 0.2f, -1);

        FreeMove();
    }

    /// <summary>
    /// A stun has no effect while one is running or after death; the handle is kept so death and
    /// OnDestroy can kill it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = MEC.Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state before the stun is kept so it can be restored when the stun ends.
        UnitState _saveState = m_State;
        StunCheck = true;

        // The y is saved because knockback arcs move the unit vertically; some attacker kinds snap
        // it back after the stun.
        float ypos = m_Tf.position.y;

        // Attack, walk and order coroutines are paused so they can be resumed. The wander loop is
        // killed instead, and the unit later returns to Idle so CompleteEvent can start wandering
        // again.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            MEC.Timing.PauseCoroutines(_corHandle);
            MEC.Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.FreeMove)
        {
            MEC.Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }

        // Ends any running tweens so the unit does not keep sliding while stunned.
        if (m_MoveInfo != null)
            m_MoveInfo.end = true;
        if (m_BezInfo != null)
            m_BezInfo.end = true;

        // Enemy9 and a null source both show the stun effect. The null test must come before the
        // Enemy8 branch, because every later branch reads _unit.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), 0.15f * Vector2.one, time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), 0.15f * Vector2.one, time, this);
        }
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            // An Enemy8 hit shows no stun effect; it blinks green and applies Poison instead, but
            // the freeze below still applies.
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral || _unit.m_Index == UnitKind.D_Spider)
        {
            // Knockback size is 0.5±0.1 for BigRat and 1±0.1 for the others. The arc peaks xx up
            // and xx across, then lands 2*xx away, on the side away from the attacker. Example:
            // BigRat with xx 0.55 on the right gives a control point at (x-0.55, y+0.55) and a
            // landing at x-1.1.
            float xx = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                           new Vector3(m_Tf.position.x - xx, m_Tf.position.y + xx, m_Tf.position.z),
                                           new Vector3(m_Tf.position.x - xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                        new Vector3(m_Tf.position.x + xx, m_Tf.position.y + xx, m_Tf.position.z),
                                        new Vector3(m_Tf.position.x + xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);


            // Knockback breaks contact, so the current target leaves the attack list and is
            // cleared.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);

            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing throws 1.5±0.2 across with a fixed 0.8 rise and lands about 3
            // away. An attacking one throws like BigRat. In any other state there is no arc, but
            // the target is still cleared.
            if (_unit.m_State == UnitState.Rush)
            {
                float xx = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                               new Vector3(m_Tf.position.x - xx, m_Tf.position.y + 0.8f, m_Tf.position.z),
                                               new Vector3(m_Tf.position.x - xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                            new Vector3(m_Tf.position.x + xx, m_Tf.position.y + 0.8f, m_Tf.position.z),
                                            new Vector3(m_Tf.position.x + xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                float xx = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                               new Vector3(m_Tf.position.x - xx, m_Tf.position.y + xx, m_Tf.position.z),
                                               new Vector3(m_Tf.position.x - xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
                                            new Vector3(m_Tf.position.x + xx, m_Tf.position.y + xx, m_Tf.position.z),
                                            new Vector3(m_Tf.position.x + xx * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);

            m_Enemy = null;
        }

        // Push plus timeScale 0 freezes the animation; Push also stops FreeMove from acting and
        // stops FightMove from starting its move coroutine.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return MEC.Timing.WaitForSeconds(time);

        // Recovery is skipped if the unit died or was deactivated during the wait.
        if (m_State != UnitState.Death && this.gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;

            // For these attackers the unit was thrown, so the paused coroutines are killed rather
            // than resumed and y returns to its value before the stun.
            if (_unit != null ? _unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral : false)
            {
                MEC.Timing.KillCoroutines(_corFreeFunc);
                MEC.Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null)
                    m_BezInfo.end = true;

                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);

                // An Order or Setback buff still on means a march order is pending, so FightMove
                // is reissued toward the same wall with the same setback flag. Otherwise
                // CompleteEvent chooses the next action.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                else
                    CompleteEvent();
            }
            else
            {
                // An interrupted attack resumes its paused AttackCheckC, so the rest of its delay
                // still runs. Other states restart movement through FightMove or CompleteEvent
                // instead.
                if (m_State == UnitState.Attack)
                {
                    MEC.Timing.ResumeCoroutines(_corFreeFunc);
                    MEC.Timing.ResumeCoroutines(_corHandle);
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
    }

    /// <summary>
    /// Sends the unit to stand beside _wall. The Order buff, holding the signed x distance, or the
    /// Setback buff marks the pending move so StunSetC can reissue it.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack buff is granted only when the wall changes, so a repeated
            // order to the same wall does not grant it again.
            if (m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader),
                                              GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                m_HealEffect.PowerEffectActive();
            }

            m_Wall = _wall;

            // MakePosSave reads m_Wall, so the assignment above must come first.
            Pos_Save = MakePosSave();

            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // Both flags are cleared before Order is set, so Order is the only one of the two
                // on after this branch.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0f, 99);
            }

            // While stunned, only the wall, destination and buffs change; StunSetC starts the
            // march later because the buff is set.
            if (!m_State.Equals(UnitState.Push))
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;

                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FightMoveC());
            }
        } 
    }
    /// <summary>
    /// Example: a wall at x 5 gives 6.4±0.2 and a wall at x -5 gives -6.4±0.2, so the spot is on
    /// the wall's outer side. A wall at exactly 0 goes to the negative side. The y and z of the old
    /// Pos_Save are kept.
    /// </summary>
    Vector3 MakePosSave()
    {
        float xx = Random.Range(-0.2f, 0.2f);

        return new Vector3(m_Wall.m_Tf.position.x + xx + (m_Wall.m_Tf.position.x > 0 ? 1.4f : -1.4f),
                                Pos_Save.y, Pos_Save.z);
    }

    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;

        // Duration is distance over speed. Example: 3 units at m_MoveSpeed 1.5 with a speed value
        // of 1 takes 2 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // Waits for the tween to end rather than a timer, so a tween ended elsewhere also ends
        // this wait.
        while (m_MoveInfo != null && !m_MoveInfo.end)
            yield return 0f;

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // On arrival the unit faces outward: right on the positive side, left on the negative
        // side.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Only an Idle unit starts to wander, and only if no alarm is raised on the side of its home
    /// x. A home x of exactly 0 matches neither branch.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;

                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;

                MEC.Timing.KillCoroutines(_corHandle);
                MEC.Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
            }
        }
    }

    /// <summary>
    /// Loops by starting itself again on _corFreeFunc at the end, so killing that handle is what
    /// stops wandering.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // With 50 or more player units the pauses are longer: 2 to 4.5 seconds instead of 0.5 to
        // 2.5.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return MEC.Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
        else
            yield return MEC.Timing.WaitForSeconds(UnityEngine.Random.Range(2f, 4.5f));

        float xpos = GetRandMovePos();

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;

        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);

        // Waits the computed travel time rather than watching m_MoveInfo, then starts the next
        // pause.
        yield return MEC.Timing.WaitForSeconds(time);

        _corFreeFunc = MEC.Timing.RunCoroutine(FreeMoveC());
    }

    /// <summary>
    /// Rebuilds a running move tween from the current m_MoveSpeed and buff speed. It does nothing
    /// while stunned, dead, idle, attacking or with no tween.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    // For this tween kind only the x speed is recomputed, signed by facing, and
                    // the y speed is kept; for kind 1 the tween is restarted toward Pos_Save with
                    // a new duration.
                    if (m_MoveInfo.posXY == 3)
                    {
                        float speed = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                                                                  m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2(speed / m_MoveInfo.time, m_MoveInfo.Speed.y);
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

    /// <summary>
    /// Walks on in the facing direction with a looping x tween until another action ends it;
    /// ignored during an Order march.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;

            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

            float xx = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue();
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(xx, 0), 1, ref obj);
        }
    }

    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_Wall != null)
            {
                // Past Defines.TeamRange from its wall the unit gives up the chase and returns
                // home instead.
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

            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;

            // Faces the target, so the signed loop speed below moves toward it.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

            float xx = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue();
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(xx, 0), 1, ref obj);

            // Tells the wall this unit is engaging _unit, which closes that enemy's alarm.
            if (m_Wall != null)
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }
    }

    /// <summary>
    /// Runs the return trip on _corHandle, so StunSetC pauses it like an attack.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);

            _corHandle = MEC.Timing.RunCoroutine(BackMoveSetC());
        }
    }

    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            if (m_Wall != null)
            {
                if (m_Wall.m_Repair)
                {
                    // While the unit's wall is under repair, it moves to the nearest wall only if
                    // that wall is on the same side. The product of the two x values is positive
                    // only when their signs match: 4 and 2 give 8, so it switches; 4 and -3 give
                    // -12, so it does not.
                    Wall _wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                    if (_wall != null)
                        if (_wall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                        {
                            m_Wall = _wall;
                            Pos_Save = MakePosSave();
                        }
                }
            }

            m_SpineAni.timeScale = 1;
            // Faces home before walking there.
            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

            time /= m_MoveSpeed * m_Buff.GetSpdValue();
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            yield return MEC.Timing.WaitForSeconds(time);

            // After the travel time the unit goes Idle, and the next idle loop completion calls
            // CompleteEvent.
            IdleSet(0f);
        }
        else
            IdleSet(0f);
    }

    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            m_SpineAni.timeScale = 1;
            // Faces outward by current side, the same rule FightMoveC uses on arrival.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;

            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }

    /// <summary>
    /// During an Order march the unit attacks only an enemy ahead in its facing direction;
    /// otherwise it keeps marching. In Order state m_Enemy must be non-null here.
    /// </summary>
    public override void AttackSet()
    {
        bool attackReady = false;
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    attackReady = true;
            }

            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    attackReady = true;
            }
        }

        if (attackReady || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;

            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Attack;
            // The non-looping attack animation drives the cycle: its Start event runs StartEvent
            // and its Complete event runs CompleteEvent, which calls AttackSet again while a
            // target remains.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack2, false);

            #region 벽 알림 
            // The flag flips on each attack, so the wall alarm is closed on every second attack.
            m_Alarm = !m_Alarm;

            if (!m_Alarm && m_Wall != null && m_Enemy != null)
                m_Wall.m_WallUI.CloseEnemyAlarm(m_Enemy, this);
            #endregion
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // An existing target is kept; a new unit in range only becomes the target when there
            // is none.
            if (m_Enemy == null)
                m_Enemy = _unit;

            AttackSet();
        }
    }

    public override void GetUnitCard()
    {
        base.GetUnitCard();
        MEC.Timing.KillCoroutines(_corShield);
        GameMgr.Instance._PoolMgr.Pool_SwordMouse.AddObj(gameObject);
    }

    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            // A blocked hit changes nothing else: no HP loss, no damage number and no blink; the
            // counter is only reset in ShieldEffectC.
            if (m_ShieldCheck == m_Attack2 - (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Guard) ? 1 : 0) && value < 0)
            {
                MEC.Timing.RunCoroutine(ShieldEffectC());
            }
            else
            {
                if (value < 0)
                {
                    m_ShieldCheck += 1;
                    m_UnitDmg.ActiveDmg(value * -1);
                    if (m_HP > 0)
                        HitBlink(ColorType.Red, 1);
                }
                else
                {
                    // Under HealDbuff the heal becomes 0, but the HP bar is still refreshed.
                    if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                        m_UnitHeal.ActiveDmg(value);
                    else
                        value = 0;
                }

                m_HP += value;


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

                    // Leaving List_OurUnit also lowers the count FreeMoveC uses to pace other
                    // units' wandering.
                    GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);

                    MEC.Timing.KillCoroutines(_corShield);
                    MEC.Timing.KillCoroutines(_corFreeFunc);
                    MEC.Timing.KillCoroutines(_corHandle);
                    MEC.Timing.KillCoroutines(_corStun);
                    MEC.Timing.KillCoroutines(_corBlink);

                    // The handle is kept so OnDestroy can stop the sequence.
                    _corDeath = MEC.Timing.RunCoroutine(UnitDeathC());
                }
            }
        }
    }

    IEnumerator<float> ShieldEffectC()
    {
        m_ShieldCheck = 0;
        Spine_Shield.gameObject.SetActive(true);
        Spine_Shield.AnimationState.SetAnimation(0, "shield_effect", false);

        yield return MEC.Timing.WaitForSeconds(0.26f);

        Spine_Shield.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the death visuals, then returns the object to the pool and refunds the population cost
    /// of its card. m_KilledUnit must be set before this runs.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper),
                                                  GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);

        m_Buff.AllBuffOff();

        m_SpineAni.timeScale = 0;
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(92, 95));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        // Against Enemy7 the body shrinks and arcs into the killer instead of fading in place.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.T_FadeOut(0.5f, 0, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return MEC.Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // z sits just behind the killer for the draw order during the pull.
            m_Tf.position = new Vector3(m_Tf.position.x,
                                        m_Tf.position.y,
                                        m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0, ref m_SpineAni);

            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x,
                          m_KilledUnit.m_Tf.position.y + 0.15f,
                          m_KilledUnit.m_Tf.position.z + 0.001f);

            // Control points lie at one third and two thirds of the x gap, 0.4 above and below the
            // end point. Example: unit at (0,0) and killer at (3,0) give p1 (1,0.55), p2 (2,-0.25)
            // and p3 (3,0.15).
            Vector3 p1 = new Vector3(m_Tf.position.x + (length.x * 0.33f),
                         p3.y + 0.4f,
                         p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + (length.x * 0.66f),
                              p3.y - 0.4f,
                              p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position,
                                                p1, p2, p3, 0,
                                                ref obj);

            yield return MEC.Timing.WaitForSeconds(0.6f);

            // The scale is restored because the pooled object is reused at normal size.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_SwordMouse.AddObj(this.gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Runs at the start of every animation, but only an attack with a live target starts the
    /// damage timer.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack) && m_Enemy != null)
            _corHandle = MEC.Timing.RunCoroutine(AttackCheckC());
    }

   

    /// <summary>
    /// Picks the next action after an animation ends or a unit leaves range. An attacker keeps its
    /// target or takes a new one, a walker with a target goes home, and an idle unit with nothing
    /// in range does nothing. States such as FreeMove and Order fall through.
    /// </summary>
    public override void RangeOutAlarm()
    {
        // Range lists are updated before they are searched.
        m_AttackRange.RangeOutCheck();

        if (m_State.Equals(UnitState.Attack))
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
        else if (m_State.Equals(UnitState.Walk))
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

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// Runs on _corHandle, so a stun pauses this wait and the rest of the delay resumes afterward.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;

        GameMgr.Instance._SfxMgr.PlaySfx(261);
        yield return MEC.Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// FreeMove switches an Idle unit to FreeMove, after which RangeOutAlarm has no branch for that
    /// state, so a wandering unit does not scan for targets here.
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
    /// Sets m_Enemy to the first valid entry as a side effect. With Enemy false it always returns
    /// false and leaves m_Enemy unchanged.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // Only HP above 0 counts as a valid target. The first match wins.
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stops every stored coroutine so none keeps running against a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        MEC.Timing.KillCoroutines(_corBlink);
        MEC.Timing.KillCoroutines(_corDeath);

        MEC.Timing.KillCoroutines(_corFade);
        MEC.Timing.KillCoroutines(_corFreeFunc);

        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        MEC.Timing.KillCoroutines(_corShield);

        MEC.Timing.KillCoroutines(_corStun);
    }
}
