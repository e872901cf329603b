/*
 * Runs one pooled friendly unit through its life: it spawns with a fade-in, wanders near its saved
 * post, marches to a wall when ordered, walks toward or attacks enemies its attack range reports,
 * reacts to stuns and knockbacks, and dies back into its pool. Movement uses tweens from the
 * shared cocos2d helper. A tween is stopped by ending its returned info object, and the coroutine
 * handles _corHandle and _corFreeFunc are killed, paused or replaced before each new behaviour.
 * Spine animation events drive combat: an attack animation start schedules AttackCheckC, and each
 * animation completion calls CompleteEvent, which re-runs RangeOutAlarm to pick the next action.
 * Pos_Save holds the post the unit returns to, and the Order and Setback buffs mark a march in
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class PugreeM : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;
    /// <summary>
    /// Seconds AttackCheckC waits between the attack animation starting and the hit. It is halved
    /// under the Militia advisor.
    /// </summary>
    [SerializeField] float m_AtkDelay; //공속

    public PugreeM()
    {

    }
    #region "1. 유닛 카드 클릭시 유닛 소환 이벤트"
    /// <summary>
    /// Total penalty from nearby friendly units, rebuilt from zero on each pass of UpdateC.
    /// </summary>
    private int m_DeValue;
    /// <summary>
    /// Handle of UpdateC. SetHP kills it on death so the loop does not outlive the unit.
    /// </summary>
    private CoroutineHandle _corUpdate;

    /// <summary>
    /// Once a second while alive, sets m_Attack to the card 163 base value minus a penalty for
    /// every other unit in the friendly list standing less than 3 away on x. Each neighbour's own
    /// upgrade flag picks which table supplies its D value. Example: A = 10, with one neighbour at
    /// D = 2 and another at D = 1, gives 10 - 3 = 7.
    /// </summary>
    private IEnumerator<float> UpdateC()
    {

        while (!m_State.Equals(UnitState.Death))
        {
            m_DeValue = 0;
            for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
            {
                // Skips itself so the unit never lowers its own attack.
                if (!GameMgr.Instance._PoolMgr.List_OurUnit[i].Equals(this))
                {
                    if (Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x, m_Tf.position.x) < 3f)
                    {
                        m_DeValue += (GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Upgrade) ? GameMgr.Instance._DeckMgr.List_CardUpDB[163].Effect_ValueD :
                        GameMgr.Instance._DeckMgr.List_CardDB[163].Effect_ValueD;
                    }
                }
            }
            m_Attack = (m_Upgrade) ? GameMgr.Instance._DeckMgr.List_CardUpDB[163].Effect_ValueA :
            GameMgr.Instance._DeckMgr.List_CardDB[163].Effect_ValueA;
            m_Attack -= m_DeValue;
            // A result of zero or below is raised to 1, so A = 6 with two
            // neighbours of D = 3 leaves attack at 1.
            if (m_Attack <= 0)
            {
                m_Attack = 1;
            }
            yield return Timing.WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Prepares a unit taken from the pool for the field and sends it wandering. State must become
    /// Idle before FreeMove is called, because FreeMove only starts from Idle.
    /// </summary>
    public override void ShowEvent(float time) // 유닛 카드 클릭시 유닛 소환 이벤트
    {
        base.ShowEvent(time);

        m_Enemy = null;
        // Example: MoveSpeed 2 with a Dancer value of 0.25 gives 2 × 1.25 = 2.5.
        m_MoveSpeed = (this.MoveSpeed == 0) ? 1f : this.MoveSpeed;
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= (1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));
        }
        m_Index = UnitKind.PugreeM;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        Pos_Save = m_Tf.position;
        m_Buff.BuffInit(this);
        // A pooled unit comes back with timeScale 0 after UnitDeathC, so it is reset here.
        m_SpineAni.timeScale = 1f;
        if (m_Upgrade)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("basic");
        }
        // Alpha starts at 0 so the following fade-in brings the skeleton up from invisible.
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 0));
        m_MeshRender.enabled = true;
        // Integer Random.Range excludes its upper bound, so one of three consecutive sound ids
        // plays.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(331, 334));

        //ActionNodeEvent_fadein
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        m_State = UnitState.Idle;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // The flag survives pooling, so the Start and Complete handlers are attached only on the
        // first spawn. Without it, every reuse would add another pair and each event would run its
        // handler several times.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (Spine.TrackEntry trackEntry)
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate (Spine.TrackEntry trackEntry)
            {
                CompleteEvent();
            };
        }
        m_UnitHeal.m_Time = 1f;

        /////기본셋 종료
        FreeMove();
        // Started on every spawn. The matching kill is in SetHP.
        _corUpdate = Timing.RunCoroutine(UpdateC());
    }

    #endregion

    #region "2. 기절시 이벤트"
    /// <summary>
    /// Ignored while already stunned or dead. A second stun during the first is dropped, not
    /// stacked or extended.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && !m_State.Equals(UnitState.Death))
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    /// <summary>
    /// Freezes the unit for time seconds and may shove it along an arc away from the attacker. It
    /// then restores the prior state and picks the next action from the attacker kind and the Order
    /// and Setback buffs.
    /// </summary>
    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        StunCheck = true;
        float ypos = m_Tf.position.y;
        // Active behaviours are paused, not killed, so an interrupted attack can resume once the
        // stun ends.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.FreeMove)
        {
            // Wandering is dropped outright. The saved state becomes Idle so the unit picks a new
            // action afterwards, instead of returning to FreeMove with no coroutine behind it.
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }
        // Ends any running tween so it does not compete with the knockback arc.
        if (!(m_MoveInfo == null))
        {
            m_MoveInfo.end = true;
        }
        if (!(m_BezInfo == null))
        {
            m_BezInfo.end = true;
        }
        // Enemy9 and a null source both show the stun marker above the unit.
        if (!(_unit == null) && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, (GameUnit)this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, (GameUnit)this);
        }
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            // Enemy8 shows no stun marker; it blinks green and applies poison instead.
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral || _unit.m_Index == UnitKind.D_LizardTwinA || _unit.m_Index == UnitKind.D_Spider)
        {
            // Arc height equals the half-width: about 0.5 for BigRat and about 1 for the others,
            // each ±0.1. The unit lands 2×jumppos away from the attacker; e.g. 1.05 peaks 1.05 up
            // and lands 2.1 away.
            var randA = Random.Range(-0.1f, 0.1f);
            var jumppos = randA + ((_unit.m_Index == UnitKind.BigRat) ? 0.5f : 1f);

            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - jumppos, m_Tf.position.y + jumppos, m_Tf.position.z),
                new Vector3(m_Tf.position.x - jumppos * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + jumppos, m_Tf.position.y + jumppos, m_Tf.position.z),
                new Vector3(m_Tf.position.x + jumppos * 2, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            // The current target is removed from the attack list and cleared, since the knockback
            // carries the unit out of reach.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // Only the Rush and Attack states produce an arc. Other WeaselKing states leave
            // randValue at 0 and move nothing, yet the target is still cleared.
            var randValue = 0f;
            if (_unit.m_State == UnitState.Rush)
            {
                // Rush: about 1.5 ±0.2 sideways with a fixed 0.8 peak, landing roughly 3 away.
                randValue = 1.5f + Random.Range(-0.2f, 0.2f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - randValue, m_Tf.position.y + 0.8f, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - randValue * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + randValue, m_Tf.position.y + 0.8f, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + randValue * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                // Attack: about 0.5 ±0.1 sideways with equal height, landing roughly 1 away.
                randValue = 0.5f + Random.Range(-0.1f, 0.1f);
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - randValue, m_Tf.position.y + randValue, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - randValue * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + randValue, m_Tf.position.y + randValue, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + randValue * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }

        // Push is how FightMove recognises a stunned unit and defers its march.
        m_State = UnitState.Push;
        // timeScale 0 freezes the Spine animation for the stun.
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);
        // A unit that died or whose object is inactive by the end of the stun is left untouched.
        if (!m_State.Equals(UnitState.Death) && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1f;
            m_State = _saveState;
            StunCheck = false;
            // Only BigRat, WeaselKing and LizardGeneral count as back jumps. D_LizardTwinA and
            // D_Spider knock the unit back but take the later branches.
            bool backJump = (_unit != null) ? _unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral : false;
            if (backJump)
            {
                // The paused behaviours are discarded, since the unit has moved away from where
                // they were working.
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (!(m_BezInfo == null))
                {
                    m_BezInfo.end = true;
                }
                // Restores the height read before the stun, in case the arc ended mid-air.
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    // A march ordered during the stun only set buffs, because FightMove does not
                    // move a unit in Push. It is replayed here with the stored Setback flag.
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                // Resumes the behaviours paused at the start of the stun.
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
            {
                FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
            }
            else
            {
                // Lets CompleteEvent choose between wandering and a new target search.
                CompleteEvent();
            }
        }
    }
    #endregion

    /// <summary>
    /// Sends the unit to its post beside _wall. The post and buffs are always updated, but no
    /// movement starts while the unit is in Push. StunSetC reads the buffs when the stun ends and
    /// calls this again.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_Wall != _wall)
            {
                // The RushLeader attack buff applies only when the assigned wall changes, so
                // repeated orders to the same wall do not re-apply it.
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
                {
                    m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                    m_HealEffect.PowerEffectActive();
                }
            }
            m_Wall = _wall;
            Pos_Save = MakePosSave();
            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // Order carries the signed x distance still to travel, and Setback carries 0. Both
                // last 99, and FightMoveC clears both on arrival.
                m_Buff.BuffSet(BuffIdx.Order, (Pos_Save.x - m_Tf.position.x), 99f);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0f, 99f);
            }
            if (!m_State.Equals(UnitState.Push))
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corStun);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }

    }

    /// <summary>
    /// Picks a post 1.4 outward from the wall's x, on the side away from x = 0, with ±0.1 jitter so
    /// units do not stack. y and z keep the old post. Example: a wall at x = -5 gives -6.4 ±0.1.
    /// </summary>
    private Vector3 MakePosSave()
    {
        var rand = Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + rand + (m_Wall.m_Tf.position.x > 0 ? 1.4f : -1.4f), Pos_Save.y, Pos_Save.z);
    }

    /// <summary>
    /// Runs to Pos_Save.x. Duration is distance over speed; e.g. 3 units at speed 1.5 with a speed
    /// buff of 1 takes 2 seconds.
    /// </summary>
    private IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = (Pos_Save.x - m_Tf.position.x > 0f) ? false : true;
        var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time = time / (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);

        // Waits on the tween's end flag rather than a timer, so the march also stops early when
        // another method ends the tween.
        while (!(m_MoveInfo == null) && !m_MoveInfo.end)
        {
            yield return 0f;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // Arrival faces outward, toward the side of the field matching the post's sign.
        m_SpineAni.skeleton.flipX = (Pos_Save.x > 0f) ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Starts wandering only from Idle, and only when the side of the field holding the post has no
    /// alarm. A post at exactly x = 0 matches neither side and leaves the unit idle.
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

    /// <summary>
    /// One wandering step: idle for a random pause, run to a random x from GetRandMovePos, then
    /// start a fresh copy of itself. Storing the new handle in _corFreeFunc lets any later kill of
    /// that handle stop the loop.
    /// </summary>
    private IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // With 50 or more friendly units the pause is longer: 2 to 4.5 seconds instead of 0.5 to
        // 2.5.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
        else
        {
            yield return Timing.WaitForSeconds(Random.Range(2f, 4.5f));
        }
        var xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = (xpos > m_Tf.position.x) ? false : true;
        var time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time = time / (m_MoveSpeed * m_Buff.GetSpdValue());
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        // Waits the computed travel time rather than the tween flag, so the next step starts on
        // schedule even if the tween was ended early.
        yield return Timing.WaitForSeconds(time);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }

    #region "AlarmEvent 모음집"
    /// <summary>
    /// Adjusts an unfinished tween for a unit in a stoppable state. For posXY 3, the x speed
    /// becomes the signed unit speed divided by the tween time. For posXY 1, the tween is ended and
    /// replaced by a move back to Pos_Save.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order) //멈출수 있는상태
            {
                if (!m_MoveInfo.end)
                {
                    if (m_MoveInfo.posXY == 3) //좌우
                    {
                        // Sign follows facing: flipX means moving toward negative x.
                        var value = (m_SpineAni.skeleton.flipX) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : (m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo.Speed = new Vector2(value / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if (m_MoveInfo.posXY == 1) //위아래
                    {
                        m_MoveInfo.end = true;
                        var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time = time / (m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }

    }//왼쪽오른쪽 알람이 없어지면 멈출수 있는 상태의 애들이 다시 돌아간다
    /// <summary>
    /// Unless marching, drops the march buffs, stops current motion and walks endlessly in the
    /// facing direction at the current speed.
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
            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // The x speed is negated when flipped; e.g. speed 2 with a 1.5 buff, facing left,
            // gives -3.
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2((m_SpineAni.skeleton.flipX) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1f, ref obj);
        }
    }//알람이 울리면 맨끝자락으로 던짐
    #endregion

    #region "RangeOutCheck, 1. 리턴 제자리 이벤트 , 2. 알람 울렷을때 근처에 가서 멈추기  "
    //공격범위 밖으로 나갔을때 실행되느 SearchList를 이용한 부분들 , 1. 리턴 제자리 이벤트 , 2. 알람 울렷을때 근처에 가서 멈추기
    public override void MoveSet(GameUnit _unit) // Enemy 공격범위 밖으로 나가떨어질때
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (!(m_Wall == null)) //성벽까지 거리 멀면 제자리로 복귀
            {
                // Farther than TeamRange from its wall, the unit returns to its post instead of
                // chasing.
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
            // Flipped when the unit stands right of the target, so the looping move heads toward
            // it.
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > _unit.m_Tf.position.x) ? true : false;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2((m_SpineAni.skeleton.flipX) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1f, ref obj);
            if (!(m_Wall == null))
            {
                // Closes the wall's alarm for this enemy on behalf of this unit.
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
            }
        }
    }

    /// <summary>
    /// Unless marching, stops current motion and walks back to Pos_Save on _corHandle.
    /// </summary>
    public override void BackMoveSet() // Enemy 공격범위 밖으로 나가떨어질때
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
        // Exact float comparison: any difference, however small, triggers a walk.
        if (!Pos_Save.x.Equals(m_Tf.position.x))//현재위치와 시작위치가 다를떄
        {
            // While the assigned wall is under repair, the unit may switch to the wall nearest its
            // current position. It does so only if that wall is on the same side of x = 0, meaning
            // the product of the two x values is positive.
            if (!(m_Wall == null) && m_Wall.m_Repair)
            {
                var _walllist = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (_walllist != null)
                {
                    if (_walllist.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _walllist;
                        Pos_Save = MakePosSave();
                    }
                }
            }
            m_SpineAni.skeleton.flipX = (m_Tf.position.x - Pos_Save.x > 0f) ? true : false;
            var time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time = time / (m_MoveSpeed * m_Buff.GetSpdValue());
            m_State = UnitState.Walk;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            // Idles after the computed travel time, whether or not the tween finished first.
            yield return Timing.WaitForSeconds(time);
            IdleSet(0f);
        }
        else//현재위치와 시작위치가 같을떄
        {
            IdleSet(0f);
        }
    }

    /// <summary>
    /// Stops all movement and coroutines and idles facing outward: right when x is positive, left
    /// otherwise. Does nothing once dead.
    /// </summary>
    public override void IdleSet(float time) // Enemy 공격범위 밖으로 나가떨어질때
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.skeleton.flipX = (m_Tf.position.x > 0f) ? false : true;
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }

    /// <summary>
    /// Starts one attack swing. A marching unit attacks only when facing its target, so enemies
    /// behind it do not stop the march; m_Enemy must be set in that case. The swing's animation
    /// start and completion continue the cycle through StartEvent and CompleteEvent.
    /// </summary>
    public override void AttackSet()
    {
        var guardcheck = false;
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX && m_Enemy.m_Tf.position.x > m_Tf.position.x)
            {
                guardcheck = true;
            }
            if (m_SpineAni.skeleton.flipX && m_Enemy.m_Tf.position.x < m_Tf.position.x)
            {
                guardcheck = true;
            }
        }
        if (guardcheck || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (!(m_MoveInfo == null))
            {
                m_MoveInfo.end = true;
            }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Attack;
            m_SpineAni.timeScale = 1f;
            if (m_Upgrade)
            {
                // Upgraded units use the elite attack animation.
                m_SpineAni.AnimationState.SetAnimation(0, "elite_attack", false);
            }
            else
            {
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            // m_Alarm flips on every swing, so the wall's alarm for the target is closed only on
            // every second swing.
            m_Alarm = !m_Alarm;
            if (!m_Alarm && m_Wall != null && m_Enemy != null)
            {
                m_Wall.m_WallUI.CloseEnemyAlarm(m_Enemy, this);
            }
        }
    }

    /// <summary>
    /// Keeps an existing target. A newly reported unit becomes the target only when none is held.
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

    #endregion

    #region "유닛 카드 회수, 유닛 풀에 되돌리기"
    /// <summary>
    /// Hands the card back through the base class, then returns this object to the PugreeM pool.
    /// </summary>
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_PugreeM.AddObj(gameObject);
    }

    #endregion

    #region "UnitDeath 이벤트 ,1. 체력셋팅, 2. 유닛풀에 되돌리기, 3. 코루틴,애니메이션 셋팅, 4. 팝값 조정" 
    /// <summary>
    /// Applies a signed HP change: negative values are damage, zero or positive are healing. The
    /// outer check blocks any change once HP is 0 or the unit is dead, so death runs once.
    /// </summary>
    public override void SetHP(int value)
    {

        if (!m_State.Equals(UnitState.Death) && m_HP > 0) // 여기까지 들어와버리는경우
        {
            if (value < 0)
            {
                // Damage is shown as a positive number.
                m_UnitDmg.ActiveDmg(value * -1);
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
                    // Healing is cancelled entirely while HealDbuff is active.
                    value = 0;
                }
            }
            // Example: HP 8 of 10 healed by 5 gives 13, clamped to 10.
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            // The ratio uses floats; integer division would show only 0 or 1.
            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                m_State = UnitState.Death;
                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }
                // Leaving the friendly list stops this unit from lowering other units' attack in
                // their UpdateC.
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corUpdate);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }  
    }

    /// <summary>
    /// Pays the Gravekeeper bonus, shuts off buffs, colliders and animation, and plays one of two
    /// death visuals. It then returns the object to the pool and frees its population cost.
    /// m_KilledUnit must be set before this runs.
    /// </summary>
    private IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }
        m_Buff.AllBuffOff();
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(328, 332));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        m_SpineAni.timeScale = 0;
        // Ordinary deaths fade out over 0.5 seconds with a death effect.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // When killed by Enemy7, the body is placed just in front of the killer on z, shrunk
            // to 0.1, faded, and carried along a curve into the killer. The control points sit at
            // one third and two thirds of the x gap, 0.4 above and below the end height, which is
            // 0.15 over the killer.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            var Obj_sp = m_SpineAni.gameObject;
            var _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            var length = m_KilledUnit.m_Tf.position - m_Tf.position;
            var p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            var p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            var p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            // The original scale is restored so the pooled object spawns at normal size.
            Obj_sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_PugreeM.AddObj(gameObject);
        // Population drops by the non-upgraded card's PopCost, regardless of upgrade.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }
    #endregion

    //감지 사정거리내 적 접근 하면 몇초뒤 공격하고 몇초 또뒤에 다시 공격 무한반복
    #region "StartEvent, CompleteEvent"
    public void StartEvent()
    {
        // Runs on every Spine animation start. Only an attack with a target schedules the hit, so
        // idle and run animations pass through.
        if (m_State.Equals(UnitState.Attack) && m_Enemy != null)
        {
            _corHandle = Timing.RunCoroutine(AttackCheckC());
        }
    }
    
    /// <summary>
    /// Refreshes the attack range and picks the next action by state. In Attack or Idle with no
    /// target, a live unit in the attack list leads to an attack, and one in the wider range list
    /// leads to a chase. If nothing is found, Attack walks back while Idle stays put. Walk with a
    /// held target also walks back. FreeMove, Order and Push do nothing here.
    /// </summary>
    public override void RangeOutAlarm() // 기준1. find
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack)) //targetsearch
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
    /// Waits the attack delay after the swing starts, facing the target, then plays the hit sound
    /// and resolves the hit through the base AttackCheck. Militia doubles animation speed and
    /// halves the delay, e.g. 1.2 seconds becomes 0.6.
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Militia))
        {
            m_SpineAni.timeScale = 2f;
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
            }
            yield return Timing.WaitForSeconds(m_AtkDelay * 0.5f);
            GameMgr.Instance._SfxMgr.PlaySfx(151);
            AttackCheck();
        }
        else
        {
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
            }
            yield return Timing.WaitForSeconds(m_AtkDelay);
            GameMgr.Instance._SfxMgr.PlaySfx(151);
            AttackCheck();
        }
    }


    /// <summary>
    /// Runs on every Spine animation completion, including each loop of idle and run. An idle unit
    /// on a side with no alarm starts wandering; here the side comes from current x, while FreeMove
    /// uses Pos_Save. Any living unit then re-runs the target search.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            if (m_Tf.position.x > 0f)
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
    /// m_Enemy changes only on success; it is left as it was when nothing qualifies.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // The first entry with HP above zero is chosen. Enemy must be true for anything
            // to match.
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Stops these coroutines when the object is destroyed so none keep running against it.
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
