/*
 * Runs a crossbow soldier unit from spawn to death. Spine animation Start and Complete callbacks
 * drive its combat loop: AttackSet chooses a melee swing, a ranged shot or a reload from the
 * target's distance and the m_Reload flag. StartEvent then launches AttackCheckC, which fires a
 * bolt or deals melee damage after a delay. CompleteEvent either finishes a reload or re-checks
 * targets through RangeOutAlarm. Movement runs as MEC coroutines held in _corFreeFunc and
 * _corHandle, with tweens held in m_MoveInfo and m_BezInfo; most state changes end the current
 * tween and kill both coroutines before starting new movement. Stuns pause or replace movement,
 * and death through SetHP stops everything and returns the object to its pool.
 */
using System.Collections.Generic;
using MEC;
using Spine.Unity;
using UnityEngine;

public class CrossBowM : GameUnit
{
    /// <summary>
    /// Base movement speed from the inspector; ShowEvent treats 0 as 1.0 when it copies this into
    /// m_MoveSpeed.
    /// </summary>
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;

    /// <summary>
    /// Seconds AttackCheckC waits after the ranged attack animation starts before the bolt is
    /// launched.
    /// </summary>
    [SerializeField]
    private float m_AttackDelay;

    /// <summary>
    /// Seconds AttackCheckC waits after the melee animation starts before damage is applied through
    /// AttackCheck.
    /// </summary>
    [SerializeField]
    private float m_MeleeDelay;

    /// <summary>
    /// True while a bolt is loaded. ThrowSpear clears it, and CompleteEvent sets it again when the
    /// reload animation finishes. While it is false, AttackSet and IdleSet play "reload" instead of
    /// shooting or idling.
    /// </summary>
    private bool m_Reload;

    public override void ShowEvent(float time) // 생성된 직후 초기화 해주는 역할
    {
        base.ShowEvent(time);

        GameMgr.Instance._DeckMgr.m_UseGuardCheck = true;

        m_Enemy = null;

        // Example: MoveSpeed 0 gives 1.0; with the Dancer advisor and a per-value of 0.2, the
        // result is 1.0 × 1.2 = 1.2.
        m_MoveSpeed = MoveSpeed == 0 ? 1.0f : MoveSpeed;

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= 1.0f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        }

        m_Index = UnitKind.CrossBowM;

        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        // The spawn position becomes the home point. FreeMove picks its side from the sign of
        // Pos_Save.x, and BackMoveSetC and MoveReCall walk back to it.
        Pos_Save = m_Tf.position;
        m_Reload = true;
        m_Buff.BuffInit(this);




        if (m_Upgrade)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("basic");
        }

        m_MeshRender.enabled = true;

        // Alpha starts at 0 so the one-second fade-in begins from fully transparent.
        m_SpineAni.skeleton.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        Func.Instance.cocos2d.FadeIn(1.0f, 1.0f, ref m_SpineAni);

        // Integer Random.Range excludes its upper bound, so one of the three clips 321 to 323
        // plays.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(321, 324));
        m_UnitHeal.m_Time = 1.0f;

        m_SpineAni.timeScale = 1.0f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);

        // ShowEvent can run again on the same object, so the Spine handlers are attached only
        // once; subscribing again would call StartEvent and CompleteEvent several times per
        // animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (_) =>
            {
                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += (_) =>
            {
                CompleteEvent();
            };
        }

        // Wandering starts here only because the state was just set to Idle; FreeMove does nothing
        // when Pos_Save.x is exactly 0.
        FreeMove();
    }

    /// <summary>
    /// A second stun while one is running, or a stun on a dead unit, is ignored. The handle is kept
    /// so that death in SetHP can kill the coroutine.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    /// <summary>
    /// Freezes the unit for the given time, may knock it back depending on the attacker, and then
    /// restores the state saved at entry.
    /// </summary>
    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        // The height is saved so the unit can be snapped back to the ground after a knockback arc.
        float ypos = m_Tf.position.y;

        bool _reloadCheck = false;

        // Attack, walk and order coroutines are paused so a plain stun can resume them. Free-move
        // is killed and the state is saved as Idle instead, so that after the stun CompleteEvent
        // can restart wandering from scratch.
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
        else if (m_State == UnitState.Reload)
        {
            _reloadCheck = true;
        }

        // Ending both tweens stops any current slide or arc so the unit holds still during the
        // stun.
        if (m_MoveInfo != null)
        {
            m_MoveInfo.end = true;
        }

        if (m_BezInfo != null)
        {
            m_BezInfo.end = true;
        }

        // Enemy9 and a null source get only the stun effect, drawn at a fixed offset and size over
        // the unit for the stun's duration.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0.0f, 0.05f, -2.0f), new Vector2(0.15f , 0.15f), time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0.0f, 0.05f, -2.0f), new Vector2(0.15f, 0.15f), time, this);
        }
        else
        {
            if (_unit.m_Index == UnitKind.Enemy8)
            {
                // Enemy8 poisons the unit instead of showing the stun effect.
                HitBlink(ColorType.Green, 3);
                m_Buff.BuffSet(BuffIdx.Poison, 1.0f, 1.0f);
            }
            else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
            {
                // Knockback size: BigRat gives 0.4 to 0.6 and LizardGeneral 0.9 to 1.1.
                float rand = 0.0f;

                if (_unit.m_Index == UnitKind.BigRat)
                {
                    rand = Random.Range(-0.1f, 0.1f) + 0.5f;
                }
                else
                {
                    rand = Random.Range(-0.1f, 0.1f) + 1.0f;
                }
          
                // The arc always leads away from the attacker. Example: rand 0.5, unit at x 2 and
                // attacker at x 3; the arc is defined through (1.5, y+0.5) and ends at x 1.0 over
                // the stun time.
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, 
                        m_Tf.position, 
                        new Vector3(m_Tf.position.x - rand, m_Tf.position.y + rand, m_Tf.position.z), 
                        new Vector3(m_Tf.position.x - rand * 2.0f, m_Tf.position.y, m_Tf.position.z), 
                        ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, 
                        m_Tf.position, 
                        new Vector3(m_Tf.position.x + rand, m_Tf.position.y + rand, m_Tf.position.z), 
                        new Vector3(m_Tf.position.x + rand * 2.0f, m_Tf.position.y, m_Tf.position.z), 
                        ref obj);
                }

                // The knockback moves the unit off its target, so the target is removed from the
                // attack list and cleared, and a new one is chosen after the stun.
                if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                {
                    m_AttackRange.List_AttackUnit.Remove(m_Enemy);
                }
                m_Enemy = null;
            }
            else if (_unit.m_Index == UnitKind.WeaselKing)
            {
                // A rushing WeaselKing pushes harder: 1.3 to 1.7 per step with a fixed rise of
                // 0.8. When it is attacking, the push matches BigRat. In any other state there is
                // no knockback, but the target is still dropped.
                if (_unit.m_State == UnitState.Rush)
                {
                    float rand = Random.Range(-0.2f, 0.2f) + 1.5f;

                    if (_unit.m_Tf.position.x > m_Tf.position.x)
                    {
                        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                            m_Tf.position,
                            new Vector3(m_Tf.position.x - rand, m_Tf.position.y + 0.8f, m_Tf.position.z),
                            new Vector3(m_Tf.position.x - rand * 2.0f, m_Tf.position.y, m_Tf.position.z),
                            ref obj);
                    }
                    else
                    {
                        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                            m_Tf.position,
                            new Vector3(m_Tf.position.x + rand, m_Tf.position.y + 0.8f, m_Tf.position.z),
                            new Vector3(m_Tf.position.x + rand * 2.0f, m_Tf.position.y, m_Tf.position.z),
                            ref obj);
                    }
                }
                else if (_unit.m_State == UnitState.Attack)
                {
                    float rand = Random.Range(-0.1f, 0.1f) + 0.5f;

                    if (_unit.m_Tf.position.x > m_Tf.position.x)
                    {
                        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                            m_Tf.position,
                            new Vector3(m_Tf.position.x - rand, m_Tf.position.y + rand, m_Tf.position.z),
                            new Vector3(m_Tf.position.x - rand * 2.0f, m_Tf.position.y, m_Tf.position.z),
                            ref obj);
                    }
                    else
                    {
                        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,
                            m_Tf.position,
                            new Vector3(m_Tf.position.x + rand, m_Tf.position.y + rand, m_Tf.position.z),
                            new Vector3(m_Tf.position.x + rand * 2.0f, m_Tf.position.y, m_Tf.position.z),
                            ref obj);
                    }
                }

                if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                {
                    m_AttackRange.List_AttackUnit.Remove(m_Enemy);
                }
                m_Enemy = null;
            }
        }

        // Push marks the stun; a timeScale of 0 freezes the Spine animation. FightMove checks for
        // Push and does not start moving while it is set.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0.0f;
        yield return Timing.WaitForSeconds(time);

        // Nothing is restored if the unit died or was deactivated during the wait.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1.0f;
            m_State = _saveState;



            StunCheck = false;

            // After a knockback the position has changed, so the paused coroutines are killed
            // rather than resumed, and the height is restored before the next action is chosen.
            if (_unit != null &&
                (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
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
                    // The second argument repeats whether the pending order was a Setback, so the
                    // same kind of wall order is reissued.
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
            else
            {
                // Otherwise a pending wall order is reissued, or CompleteEvent picks the next
                // action from the restored state.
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

    // 벽 뒤로 숨기를 오더

    public override void FightMove(Wall _wall, bool setback) // 전투 상황에서 병사들은 Position 상태(기준) 을 참고하여 Move 상태로 들어가기 위해 필요한 함수
    {

        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack buff is granted only when the unit is sent to a different
            // wall, so repeated orders for the same wall do not reapply it.
            if (m_Wall != _wall)
            {
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
                {
                    m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                    m_HealEffect.PowerEffectActive();
                }
            }
            m_Wall = _wall; //m_Wall이 널인 (벽이 존재하는) 상황에서 호출된 거라면 list_moveUnit에 있는 값을 참고하여 저장한다.

            

            // Needs m_Wall to be set, because MakePosSave reads the wall's position.
            Pos_Save = MakePosSave();


            // An Order buff stores the signed x distance still to travel; a Setback buff stores 0.
            // Both use a duration of 99, and FightMoveC clears them on arrival.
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

            // While the unit is pushed, only the buff and Pos_Save change. StunSetC sees the buff
            // when the stun ends and calls FightMove again to start the walk.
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
    /// Places the home point 1.0 beyond the wall on the side away from x 0, with ±0.2 jitter, and
    /// keeps the old y and z. Example: wall at x 5 with rand 0.1 gives 6.1; a wall at x −5 gives
    /// −6.1 plus rand.
    /// </summary>
    private Vector3 MakePosSave()
    {
        float rand = Random.Range(-0.2f, 0.2f);

        return new Vector3(m_Wall.m_Tf.position.x + rand + ((m_Wall.m_Tf.position.x > 0) ? 1.0f : -1.0f), Pos_Save.y, Pos_Save.z);
    }

    private IEnumerator<float> FightMoveC() // 그냥 직선으로만 이동하는 간단한 형태
    {
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);

        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;

        // Duration is distance divided by effective speed. Example: 3 units at speed 1.5 with a
        // speed factor of 1 takes 2 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

        time /= m_MoveSpeed * m_Buff.GetSpdValue();

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);

        // The loop waits on the tween's end flag rather than a timer, so another method ending the
        // tween early also finishes this walk.
        while (m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0.0f;
        }

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // On arrival the unit faces away from x 0, then IdleSet either idles or starts a reload.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);
        IdleSet(0.0f);
    }

    public override void FreeMove() // 프리무브 요청이 들어왔을때 이동 여부를 결정
    {
        // Wandering starts only from Idle, and only if no wave alarm is active on the side given
        // by the sign of Pos_Save.x.
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (Pos_Save.x > 0)
            {
                if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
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
            else if (Pos_Save.x < 0)
            {
                if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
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
    }

    /// <summary>
    /// Pauses, walks to a random x, then starts a fresh copy of itself. The loop ends only when
    /// another method kills _corFreeFunc.
    /// </summary>
    private IEnumerator<float> FreeMoveC() // 그냥 직선으로만 이동하는 간단한 형태
    {
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);

        // The pause is 0.5 to 2.5 seconds, or 2.0 to 4.5 seconds once the unit list holds 50 or
        // more entries.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
        else
        {
            yield return Timing.WaitForSeconds(Random.Range(2.0f, 4.5f));
        }

        float xpos = GetRandMovePos();

        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);

        // The unit faces right when the target x lies to its right; otherwise it flips left.
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;

        float time = Func.Instance.Abs(xpos - m_Tf.position.x);

        time /= m_MoveSpeed * m_Buff.GetSpdValue();

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);

        // The wait uses the computed duration, not the tween's end flag. The new copy overwrites
        // _corFreeFunc so that a later kill still reaches the running loop.
        yield return Timing.WaitForSeconds(time);

        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }

    public override void MoveReCall() // 이동 상태에서 움직임의 변경 또는 취소 시 사용하는 함수 관리 중요
    {
        // Re-derives an active walk's speed from the current m_MoveSpeed and speed buff; it does
        // nothing while stunned, dead or with no tween.
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    // A looping tween (posXY 3) keeps running but gets a new signed velocity
                    // divided by its time, negative when facing left.
                    if (m_MoveInfo.posXY == 3)
                    {
                        float value = m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1.0f) : m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2(value / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1)
                    {
                        // A fixed-target tween (posXY 1) is ended and replaced by a new one
                        // heading to Pos_Save, with its duration recomputed at the current speed.
                        m_MoveInfo.end = true;
                        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }
    }

    public override void MoveSet() // 오더를 받기전 이미 기지점을 향해 이동중인 상황에서 적 발견 후 공격을 위해 다가가기 위한 함수
    {
        // During a wall order this does nothing, so the march to the wall is not interrupted.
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
            m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
            // The unit walks endlessly in its facing direction at signed speed until something
            // ends the tween. Example: speed 1.2 facing left gives (−1.2, 0).
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1.0f) : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1.0f, ref obj);
        }
    }

    public override void MoveSet(GameUnit _unit) // 오더를 받은 상태에서 Position 상태를 벗어나 이동해주기 위한 함수
    {
        // Unlike the other MoveSet, this faces the given unit, plays the run animation and resets
        // timeScale in case the animation was frozen. RangeOutAlarm passes the m_Enemy that
        // SearchList just set.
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

            m_SpineAni.timeScale = 1.0f;

            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * (-1.0f) : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1.0f, ref obj);
        }
    }

    public override void BackMoveSet() // 뒤로 돌아가기 위해 사용하는 함수
    {
        // During a wall order this does nothing. Otherwise the walk home runs on _corHandle.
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
        if (Pos_Save.x != m_Tf.position.x)
        {
            // If the assigned wall is under repair, the unit switches to the nearest wall only
            // when it lies on the same side of x 0, which is when the product of the two x
            // positions is positive.
            if (m_Wall != null)
            {
                if (m_Wall.m_Repair)
                {
                    Wall _newWall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);

                    if (_newWall != null)
                    {
                        if (_newWall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                        {
                            m_Wall = _newWall;
                            Pos_Save = MakePosSave();
                        }
                    }
                }
            }

            // The unit faces left when home is to its left. The walk ends on a timer, after which
            // IdleSet runs.
            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

            time /= m_MoveSpeed * m_Buff.GetSpdValue();

            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);


            yield return Timing.WaitForSeconds(time);

            IdleSet(0.0f);
        }
        else
        {
            IdleSet(0.0f);
        }
    }

    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            

            // A loaded unit faces away from x 0 and idles. An unloaded one starts reloading, and
            // that animation's CompleteEvent sets m_Reload and calls IdleSet again, which then
            // takes this branch.
            if (m_Reload)
            {
                m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);

                m_State = UnitState.Idle;
                m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);
            }
            else
            {
                // The reload branch does not kill the coroutines or change facing.
                m_State = UnitState.Reload;
                m_SpineAni.AnimationState.SetAnimation(0, "reload", false);
            }
        }
    }

    public override void AttackSet() // 적을 공격하기 위한 모션 및 먈라메타를 변경 함수
    {
        // Callers must set m_Enemy first, because both the order check and the distance below read
        // its position.
        bool orderAttack = false;

        // During a wall order the unit attacks only an enemy in its facing direction, which is
        // ahead on the path to the wall; an enemy behind it is ignored and the march continues.
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    orderAttack = true;
                }
            }

            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    orderAttack = true;
                }
            }
        }

        if (orderAttack || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
            }
            else
            {
                m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            }


            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            float distance = Func.Instance.DistanceX(m_Tf.position, m_Enemy.m_Tf.position);

            // Below 1.3 units in x the unit swings in melee; otherwise it shoots if loaded, or
            // reloads. Example: an enemy 2.0 away with m_Reload false starts "reload", unless a
            // reload is already playing, in which case it is not restarted.
            if (distance < 1.3f)
            {
                m_State = UnitState.Attack2;
                m_SpineAni.AnimationState.SetAnimation(0, "melee_attack", false);
            }
            else if (m_Reload)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "range_attack", false);
            }
            else if (!m_Reload && !m_State.Equals(UnitState.Reload))
            {
                m_State = UnitState.Reload;
                m_SpineAni.AnimationState.SetAnimation(0, "reload", false);
            }
        }
    }

    public override void RangeAlarm(GameUnit _unit) // 공격범위 컴포넌트로부터 Call된 경우
    {
        // 이미 공격 중일 때, 죽었을 때 예외처리

        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Attack2))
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
        // Returns this object to the crossbow pool.
        GameMgr.Instance._PoolMgr.Pool_CrossBowM.AddObj(gameObject);
    }

    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            // A negative value is damage and shows its size as a positive number. A positive value
            // is healing, and it becomes 0 while HealDbuff is active.
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * (-1));

              

                if (m_HP > 0)
                {
                    HitBlink(ColorType.Red, 1);
                }
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    m_UnitHeal.ActiveDmg(value);
                }
                else
                {
                    value = 0;
                }
            }

            // Example: HP 30 of 50 hit by −40 gives −10, so the unit dies and HP is stored as 0.
            // Healing 30 by +30 gives 60, which is clamped to 50.
            m_HP += value;

            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);

            // Death ends the tween, kills every running coroutine and removes the unit from the
            // unit list before the death sequence starts.
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                m_State = UnitState.Death;

                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    private IEnumerator<float> UnitDeathC()
    {
        // With the Gravekeeper advisor, each death pays gold at the city hall position.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0.0f;

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(318, 321));

        // Turning off both colliders stops the corpse from being hit or from detecting targets.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        // A normal death fades out in place with a death effect.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0.0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // A unit killed by Enemy7 is placed just in front of it in depth, shrinks to 0.1 scale
            // over 0.3 seconds and fades while arcing onto it.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);

            Func.Instance.cocos2d.FadeOut(0.4f, 0.0f, ref m_SpineAni);

            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;

            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);

            // The two arc points sit at one third and two thirds of the x distance to the killer,
            // 0.4 above and 0.4 below a target point 0.15 above the killer.
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);

            yield return Timing.WaitForSeconds(0.6f);

            // The Spine object's scale is restored before the object goes back to the pool.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_CrossBowM.AddObj(gameObject);
        // The population count drops by the PopCost of this unit's card.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    /// <summary>
    /// Called by the Spine Start callback. When an attack animation begins with a target, the
    /// damage timing runs on _corHandle so that a later state change can kill it.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
        }
    }

    public override void RangeOutAlarm()
    {
        // The range lists are refreshed first, so the SearchList calls below see current units.
        m_AttackRange.RangeOutCheck();
       
        // While attacking, a lost target is replaced from the attack list, then from the wider
        // range list, which means advancing; with neither, the unit walks home. A kept target
        // means attacking again.
        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Attack2))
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
            // While walking, the unit returns home whenever it still holds a target here rather
            // than attacking it.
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
            // An idle unit with no target in either list stays where it is.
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

    private void ThrowSpear()
    {
        // Clearing the flag makes the next AttackSet choose a reload.
        m_Reload = false;

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(341, 343));
        Balt _spear = GameMgr.Instance._PoolMgr.Pool_Balt.GetNextObj().GetComponent<Balt>();
        _spear.SpearSet(this);
        // The bolt flies in the facing direction toward the target's current position, so m_Enemy
        // must be set.
        _spear.ThrowSpear(!m_SpineAni.skeleton.flipX, m_Tf.position, m_Enemy.m_Tf.position);
    }


    public override void AttackCheck() // 공격 모션의 구체적 별도 체크용(적 정보 체크는 위의 줄로, 이 메소드는 대상의 딜 타이밍 제어에만 사용)
    {
        if (m_State.Equals(UnitState.Death))
        {
            return;
        }

        // The range lists are refreshed before the melee hit; with no target left, CompleteEvent
        // chooses the next action.
        m_AttackRange.RangeOutCheck();


        if (m_Enemy != null)
        {
            m_Enemy.BeAttacked(this);
        }
        else if (m_Enemy == null)
        {
            CompleteEvent();
        }
    }

    private IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
        {
            // With no target, the unit faces away from x 0.
            m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x > m_Tf.position.x) ? false : true;
        }
        else
        {
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
        }

        if (m_State.Equals(UnitState.Attack))
        {
            yield return Timing.WaitForSeconds(m_AttackDelay);

            // If the target was lost during the delay, the first living unit in the attack list
            // becomes the new target. If none is found, the range list is only tested, so MoveSet
            // advances in the current facing.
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
        else if (m_State.Equals(UnitState.Attack2))
        {
            // Sound 261 plays with every melee hit.
            yield return Timing.WaitForSeconds(m_MeleeDelay);
            GameMgr.Instance._SfxMgr.PlaySfx(261);
            AttackCheck();
        }
    }

    public override void CompleteEvent() // 각 스파인의 모션이 종료시에 처리해야 할 구문의 시작
    {

        // An idle unit first tries to start wandering on its current side; the checks below still
        // run afterwards with the possibly updated state.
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
            // A finished reload loads the bolt and goes idle. Any other finished animation
            // re-checks targets through RangeOutAlarm.
            if (m_State.Equals(UnitState.Reload))
            {
                m_Reload = true;
                IdleSet(0.0f);
            }
            else
            {
                RangeOutAlarm();
            }
        }


    }

    /// <summary>
    /// This returns the first unit with HP above 0. When Enemy is true it also becomes the
    /// current target; when false the list is only tested.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        // The list is scanned in order. An empty list, or one with no living unit, returns false
        // and leaves m_Enemy unchanged.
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
    /// Kills every coroutine handle this unit uses, so none keep running on a destroyed object.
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
