/*
 * Drives a gun-wielding friendly unit through spawning, idle wandering, ordered moves to a wall,
 * short and long attacks with a reload cycle, stuns and knockback, damage and death. Control runs
 * through m_State. Public overrides called by other game systems set the state, start Spine
 * animations and launch MEC coroutines stored in _corHandle and _corFreeFunc. Spine Start and
 * Complete callbacks feed back through StartEvent and CompleteEvent to choose the next step. The
 * movement starters end m_MoveInfo and kill both handles before starting anything new. m_Reload
 * links long shots to reloads, and Pos_Save holds the home x beside the assigned wall that idle
 * and return moves aim at.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using MEC;
using TMPro;
using Spine;

public class GunM : GameUnit {
    #region 스텟
    /// <summary>
    /// Inspector strength for the short-range attack. ShowEvent copies it to m_Attack2 and uses 3
    /// when it is left at 0.
    /// </summary>
    [SerializeField, Header("-----------STAT----------")] int Attack2;
    /// <summary>
    /// Inspector move speed. A value of 0 falls back to 1 in ShowEvent before the Dancer bonus is
    /// applied.
    /// </summary>
    [SerializeField] float MoveSpeed;

    /// <summary>
    /// Seconds AttackCheckC waits after a long-shot animation starts before the hit lands.
    /// </summary>
    [SerializeField] float m_AtkDelay1;
    /// <summary>
    /// Seconds AttackCheckC waits for the short attack (Attack2) before the hit lands.
    /// </summary>
    [SerializeField] float m_AtkDelay2;
    #endregion

    /// <summary>
    /// True while a long shot is loaded. AttackCheck clears it when a long shot lands, and
    /// CompleteEvent sets it when the reload animation finishes. While it is false, IdleSet plays
    /// the reload instead of idling.
    /// </summary>
    bool m_Reload = false;

    /// <summary>
    /// Prepares the unit each time it is shown, restoring per-life state such as speed, skin,
    /// opacity, state and home position.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        GameMgr.Instance._DeckMgr.m_UseGuardCheck = true;
        m_Enemy = null;

        m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;
        // The Dancer advisor scales speed. With MoveSpeed 1.2 and a per-value of 0.25 the result
        // is 1.2 × 1.25 = 1.5.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
            m_MoveSpeed *= 1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        m_Attack2 = Attack2 == 0 ? 3 : Attack2;
        m_Index = UnitKind.Gun;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);
        Pos_Save = m_Tf.position;
        // The unit starts loaded, so the first ranged target gets a long shot without a reload.
        m_Reload = true;

        m_Buff.BuffInit(this);

        if (m_Upgrade)
            m_SpineAni.skeleton.SetSkin("elite");
        else
            m_SpineAni.skeleton.SetSkin("basic");
        m_MeshRender.enabled = true;
        // Alpha is set to 0 so that FadeIn brings the skeleton back into view.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(107, 110));
        m_UnitHeal.m_Time = 1;

        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // Idle is required by FreeMove at the end, which only starts wandering from Idle.
        m_State = UnitState.Idle;
        // This replaces the animation set two lines above on the same track 0.
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);
        // The Spine handlers are attached once per object. Without the flag, each showing would
        // add another pair, and StartEvent and CompleteEvent would fire several times per
        // animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += a => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += a => { CompleteEvent(); };
        }

        FreeMove();
    }

    #region 기절 & 넉빽
    /// <summary>
    /// Ignored while already stunned or dead. The handle is kept in _corStun so that death can kill
    /// it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state to return to after the stun ends.
        UnitState _saveState = m_State;
        StunCheck = true;
        // Knockback arcs can leave the unit off its ground line; this y is restored afterwards.
        float ypos = m_Tf.position.y;
        bool _reloadCheck = false;

        // Attack, Walk and Order routines are paused so they can resume where they stopped. Reload
        // is only noted. A FreeMove is dropped, and Idle is restored in its place.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.Reload)
            _reloadCheck = true;
        else if (m_State == UnitState.FreeMove)
        {
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }
        // Ending both motion infos stops any move or arc in progress before a new one begins.
        if (m_MoveInfo != null) m_MoveInfo.end = true;
        if (m_BezInfo != null) m_BezInfo.end = true;

        // 강제 넉빽
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit == null)
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // A BigRat gives a range of 0.5 ± 0.1 and a LizardGeneral 1.0 ± 0.1. With the attacker
            // on the right and range 0.5, the unit arcs through x−0.5, y+0.5 and lands at x−1.0,
            // pushed away from the attacker.
            float _range = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1.0f);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                    (time,
                    m_Tf.position,
                    new Vector3(m_Tf.position.x - _range, m_Tf.position.y + _range, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z),
                    ref obj);
            else
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                    (time,
                    m_Tf.position,
                    new Vector3(m_Tf.position.x + _range, m_Tf.position.y + _range, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z),
                    ref obj);
            // The pushed unit drops its current target, so it has to search again after landing.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (_unit.m_State == UnitState.Rush)
            {
                // A rushing WeaselKing throws the unit 1.5 ± 0.2 with a fixed arc height of 0.8,
                // landing about 3 units away. During its attack, the push matches the BigRat case.
                float _range = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                        (time,
                         m_Tf.position,
                         new Vector3(m_Tf.position.x - _range, m_Tf.position.y + 0.8f, m_Tf.position.z),
                         new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z),
                         ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                        (time,
                         m_Tf.position,
                         new Vector3(m_Tf.position.x + _range, m_Tf.position.y + 0.8f, m_Tf.position.z),
                         new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z),
                         ref obj);
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                float _range = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                        (time,
                         m_Tf.position,
                         new Vector3(m_Tf.position.x - _range, m_Tf.position.y + _range, m_Tf.position.z),
                         new Vector3(m_Tf.position.x - (_range * 2), m_Tf.position.y, m_Tf.position.z),
                         ref obj);
                else
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove
                        (time,
                        m_Tf.position,
                        new Vector3(m_Tf.position.x + _range, m_Tf.position.y + _range, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + (_range * 2), m_Tf.position.y, m_Tf.position.z),
                        ref obj);
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            m_Enemy = null;
        }

        // The Push state stops FightMove from starting a move, and timeScale 0 freezes the
        // animation for the stun.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);

        // Skipped if the unit died or was deactivated during the wait, so a dead unit is not
        // brought back.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;
            // After a knockback, the paused routines are discarded because the unit has moved, and
            // y is snapped back to its pre-stun value.
            if (_unit != null ? (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral) : false)
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null) m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                // A pending Order or Setback move is restarted toward the wall. Otherwise
                // CompleteEvent picks the next action.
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
    #endregion
    // ===================== 기본 이동동 =====================
    #region 전투구역 이동
    public override void FightMove(Wall _wall, bool setback)
    {
        // Sends a living unit to a spot beside _wall. setback chooses whether the Order or the
        // Setback buff marks the move, and only the Order form lets AttackSet interrupt it.
        if (!m_State.Equals(UnitState.Death))
        {
            // RushLeader grants the attack buff only when the wall changes, so reissuing the same
            // wall gives nothing.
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
                // The Order buff stores the signed distance to travel with duration 99. For
                // example, Pos_Save.x 5 from x 2 stores 3.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99);
            }
            // While pushed, only the wall and buff are recorded. StunSetC sees the buff when the
            // stun ends and calls FightMove again.
            if (m_State != UnitState.Push)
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
    /// Picks a home x 1 unit beyond the wall on its side of 0, with ±0.1 jitter, and keeps the old
    /// y and z. A wall at x 4 gives 4.9 to 5.1, one at −4 gives −5.1 to −4.9, and a wall at exactly
    /// 0 counts as the left side. m_Wall must be set.
    /// </summary>
    Vector3 MakePosSave()
    {
        float _rand = Random.Range(-0.1f, 0.1f);
        return new Vector3(m_Wall.m_Tf.position.x + _rand + (m_Wall.m_Tf.position.x > 0 ? 1.0f : -1.0f), Pos_Save.y, Pos_Save.z);
    }

    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;
        // Duration is distance over speed. A distance of 3 at speed 1.5 with a buff factor of 1
        // takes 2 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        // Polls every frame until the move info reports that it has ended.
        while (m_MoveInfo != null && !m_MoveInfo.end)
            yield return 0;
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // On arrival, flipX is false on the positive side and true on the negative side, the same
        // outward rule IdleSet uses.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);
        IdleSet(0);
    }
    #endregion

    #region 대기중 이동(FreeMove)
    /// <summary>
    /// Only an Idle unit wanders, and only when the wave manager reports no alarm on the side of
    /// its home x. A home x of exactly 0 matches neither branch.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }

    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitIdle, true);
        // With fewer than 50 friendly units the pause is 0.5–2.5 s. With 50 or more it is 2–4.5 s.
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        else
            yield return Timing.WaitForSeconds(Random.Range(2.0f, 4.5f));
        float xpos = GetRandMovePos();
        m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        // Waits for the move's computed duration instead of polling the move info.
        yield return Timing.WaitForSeconds(time);
        // Loops by starting a fresh copy and storing its handle, so killing _corFreeFunc stops the
        // current wander.
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }
    #endregion

    #region 이동 재시작
    /// <summary>
    /// Applies the current speed × buff factor to an unfinished move, unless the unit is dead or
    /// stunned.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
        {
            if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (!m_MoveInfo.end)
                {
                    // For posXY 3, only the x speed is replaced, signed by facing and divided by
                    // the move's time. For posXY 1, the move is restarted toward Pos_Save with a
                    // duration recomputed from the remaining distance.
                    if (m_MoveInfo.posXY == 3)
                    {
                        float _fvalue = m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue());
                        m_MoveInfo.Speed = new Vector2(_fvalue / m_MoveInfo.time, m_MoveInfo.Speed.y);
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
    #endregion
    // ===================== 특수 이동 =====================
    #region 전진
    public override void MoveSet()
    {
        // Ignored during an Order move. Otherwise the unit walks in its facing direction, with a
        // speed vector signed by flipX.
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null)
                m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1.0f, ref obj);
        }
    }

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
            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            // Faces toward _unit and runs at it; _unit must not be null.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1.0f, ref obj);
        }
    }
    #endregion

    #region 포지션 이동
    public override void BackMoveSet()
    {
        // Sends the unit back to Pos_Save unless an Order move is underway.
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
            // If the assigned wall is being repaired, the unit switches to the nearest wall only
            // when it is on the same side of 0 (a positive product of x positions), then
            // recomputes home.
            if (m_Wall != null && m_Wall.m_Repair)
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
            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= m_MoveSpeed * m_Buff.GetSpdValue();
            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.UnitMove, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);

            // After the timed walk the unit settles through IdleSet, which may start a reload.
            yield return Timing.WaitForSeconds(time);

            IdleSet(0);
        }
        else
            IdleSet(0);
    }
    #endregion

    #region 대기
    /// <summary>
    /// Clears move buffs and ends any move. A loaded unit goes Idle facing outward with its
    /// routines killed. An empty unit plays the non-looping reload, whose completion, through
    /// CompleteEvent, sets m_Reload and calls this again to reach Idle.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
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
                m_State = UnitState.Reload;
                m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.GunReload, false);
            }
        }
    }
    #endregion
    // ===================== 공격 & 사망 =====================
    #region 공격 함수
    public override void AttackSet()
    {
        // During an Order move, only an enemy in front of the facing direction is engaged; one
        // behind leaves the move running.
        bool _attackCheck = false;
        if (m_State.Equals(UnitState.Order))
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                    _attackCheck = true;
            }
            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                    _attackCheck = true;
            }
        }

        if (_attackCheck || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            float _dist = Func.Instance.DistanceX(m_Tf.position, m_Enemy.m_Tf.position);
            if (m_Enemy != null)
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
            else
                m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
            // Under 1.3 on x the melee attack is used whatever the ammo. A distance of 1.0 gives
            // Attack2, and 2.0 gives a long shot if loaded, otherwise a reload.
            if (_dist < 1.3f)
            {
                m_State = UnitState.Attack2;
                m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.GunShortAtk, false);
            }
            else
            {
                if (m_Reload)
                {
                    m_State = UnitState.Attack;
                    m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.GunLongAtk, false);
                }
                else if (!m_Reload && !m_State.Equals(UnitState.Reload))
                {
                    m_State = UnitState.Reload;
                    m_SpineAni.AnimationState.SetAnimation(0, GameMgr.Instance.GunReload, false);
                }
            }
        }
    }

    /// <summary>
    /// A unit entering range becomes the target only if none is held, then AttackSet runs. This is
    /// skipped while dead or during a melee swing.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy == null) m_Enemy = _unit;
            AttackSet();
        }
    }

    /// <summary>
    /// After the base handling, the object goes back to the gun pool.
    /// </summary>
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_GunMouse.AddObj(gameObject);
    }
    #endregion

    #region 피격 및 리젠
    /// <summary>
    /// Negative values are damage and positive values are heals. Damage shows numbers and a red
    /// blink, and heals show numbers unless HealDbuff turns them into 0.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_HP > 0)
            {
                if (value < 0)
                {
                    m_UnitDmg.ActiveDmg(value * -1);
                    if (m_HP > 0)
                        HitBlink(ColorType.Red, 1);
                }
                else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
                    // This runs after every branch, so the change applies to damage and heals
                    // alike.
                    m_HP += value;

                // Clamp, then update the bar. HP 10 of 12 healed by 5 reaches 15, clamps to 12 and
                // fills the bar to 1.0. Damage of 10 from 10 gives 0 and starts death.
                if (m_MaxHP < m_HP)
                    m_HP = m_MaxHP;
                m_UnitHP.UpdateHp(((float)m_HP / (float)m_MaxHP));
                if (m_HP <= 0)
                {
                    GameMgr.Instance._BuildingMgr.GraveyardCheck();
                    m_HP = 0;
                    m_State = UnitState.Death;
                    if (m_MoveInfo != null) m_MoveInfo.end = true;
                    Timing.KillCoroutines(_corHandle);
                    Timing.KillCoroutines(_corFreeFunc);
                    Timing.KillCoroutines(_corStun);
                    Timing.KillCoroutines(_corBlink);
                    // Removed from the living list at once, so the unit count checked in FreeMoveC
                    // no longer includes it.
                    GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                    _corDeath = Timing.RunCoroutine(UnitDeathC());
                }
            }
        }
    }
    #endregion

    #region 사망 코루틴
    IEnumerator<float> UnitDeathC()
    {
        // With Gravekeeper active, each death pays gold at the city hall position.
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0;
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(110, 113));
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        // A kill by Enemy7 gets its own ending. The shrinking sprite arcs into the killer over 0.5
        // s, with control points a third and two thirds of the way, 0.4 above and below. Other
        // kills fade out with a death effect. Both wait 0.6 s.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            GameObject Obj_sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + (length.x * 0.33f), p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + (length.x * 0.66f), p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            // Scale is restored before pooling, so the object comes back at normal size.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_GunMouse.AddObj(gameObject);
        // Gives back this card's population cost.
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }
    #endregion
    // ===================== 이벤트 함수 =====================
    #region 함수
    public void StartEvent()
    {
        // When an attack animation starts with a target held, AttackCheckC times the hit.
        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
        }
    }

    /// <summary>
    /// Chooses the next action after range changes. A living unit in attack range is attacked, one
    /// in sight range is approached, and with none the unit returns home. SearchList also makes the
    /// found unit the target. Other states only refresh the range lists.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true)) AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true)) MoveSet();
                else BackMoveSet();
            }
            else AttackSet();
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true)) AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true)) MoveSet(m_Enemy);
                else BackMoveSet();
            }
            else BackMoveSet();
        }
        else if (m_State.Equals(UnitState.Idle))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true)) AttackSet();
                else if (SearchList(m_AttackRange.List_RangeUnit, true)) MoveSet(m_Enemy);
            }
            else AttackSet();
        }
    }
    #endregion

    #region 피해
    /// <summary>
    /// Lands the hit. A long shot needs a target with HP above 0 and empties the gun, while melee
    /// hits any non-null target. Without a valid target, CompleteEvent picks the next step.
    /// </summary>
    public override void AttackCheck()
    {
        if (m_State.Equals(UnitState.Death)) return;
        m_AttackRange.RangeOutCheck();

        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy != null)
            {
                if (m_Enemy.m_HP > 0)
                {
                    // Cleared before the hit, so even a killing shot needs a reload next.
                    m_Reload = false;
                    m_Enemy.BeAttacked(this);
                }
                else CompleteEvent();
            }
            else if (m_Enemy == null)
                CompleteEvent();
        }
        else if (m_State.Equals(UnitState.Attack2))
        {
            if (m_Enemy != null)
                m_Enemy.BeAttacked(this);
            else if (m_Enemy == null)
                CompleteEvent();
        }
    }

    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
        else
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
        // The state at this point decides the delay and sound. In any other state there is no
        // wait, and AttackCheck only refreshes the range lists.
        if (m_State.Equals(UnitState.Attack))
        {
            yield return Timing.WaitForSeconds(m_AtkDelay1);
            GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(267, 269));
        }
        else if (m_State.Equals(UnitState.Attack2))
        {
            yield return Timing.WaitForSeconds(m_AtkDelay2);
            GameMgr.Instance._SfxMgr.PlaySfx(261);
        }
        AttackCheck();
    }
    #endregion

    #region After-Action 이벤트
    /// <summary>
    /// Runs when a Spine animation completes, and directly after stuns and failed hits. Idle units
    /// may start wandering, a finished reload loads the gun, and other states go through
    /// RangeOutAlarm.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            // Uses the current x, while FreeMove checks Pos_Save.x.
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
            if (m_State.Equals(UnitState.Reload))
            {
                m_Reload = true;
                IdleSet(0);
            }
            else RangeOutAlarm();
        }
    }
    #endregion
    // ===================== 예외 처리 =====================
    #region 리스트 에러 처리
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        // Returns the first listed unit with HP above 0 and, when Enemy is true, takes it as
        // the target.
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].m_HP > 0)
            {
                if (Enemy) m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }
    #endregion
    // ===================== 딜레이 함수 =====================
    #region 오브젝트 파괴 시 코루틴 종료
    private void OnDestroy()
    {
        // Stops every stored coroutine handle when the object is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corStun);
    }
    #endregion
}
