/*
 * A pooled enemy spawns after a randomized delay, walks horizontally toward x = 0, and attacks
 * whatever target it has: another unit, a wall or a building. Its state lives in m_State, with
 * _corHandle for the spawn or pending-hit coroutine and _corMove for movement. Spine animation
 * events drive the attack loop: each animation start calls StartEvent, which schedules the hit,
 * and each completion calls CompleteEvent, which picks the next swing or a return to walking.
 * Stuns suspend this loop, and SetHP can end it by starting the death sequence, which returns the
 * object to Pool_Enemy4.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using MEC;

public class Enemy4 : GameUnit
{
    #region Definition  
    //-------------------------------------
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay;
    #endregion
    #region StateRegion
    //-----------------------------------------
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The handle is stored so that MoveSet, AttackSet and SetHP can cancel a spawn that has
        // not happened yet.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        // The unit stays hidden during the wait, which adds 0 to 3 random seconds to time: a time
        // of 2 gives an appearance between 2 and 5 s.
        gameObject.SetActive(false);
        // 웨이브에 하나씩 생성
        yield return Timing.WaitForSeconds(time + Random.Range(0.0f, 3.0f));

        m_State = UnitState.Walk;
        BuffInit();
        // The sign of the current x is passed so the unit keeps its side of the field when it is
        // placed at its ready position.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0.0f);

        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));

        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;

        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0.0f, 1.2f, -1.6f);
        m_SpineAni.timeScale = 1.0f;

        m_SpineAni.AnimationState.SetAnimation(0, "run", true);

        // The object is pooled and reused, so the Spine handlers are attached only once; without
        // this flag, each spawn would add another pair and StartEvent would run several times per
        // animation.
        if (m_DelegateCheck == false)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (TrackEntry a) =>
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += (TrackEntry a) =>
            {
                CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(((int)m_Index) - 1);
    }
    /// <summary>
    /// Shifts the buff display 0.2 toward the centre: a unit at positive x gets -0.2, and any other
    /// gets +0.2. The y value is kept.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0.0f);
        else
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0.0f);
    }
    // 이동 진입
    public override void MoveSet()
    {
        // Dead or stunned units ignore the request. Killing _corHandle cancels a pending hit. The
        // velocity points toward x = 0 and is scaled by the buff speed multiplier: with
        // m_MoveSpeed 2, GetSpdValue 0.5 and x = 5, it gives (-1, 0).
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Walk;
        // When IsRight is set, the skeleton flips on the right side; otherwise it flips on the
        // left side, with x exactly 0 counting as the left.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1.0f : m_MoveSpeed * m_Buff.GetSpdValue(), 0.0f), 1.0f, ref obj);
    }
    //Move 재진입
    public override void MoveReCall()
    {
        // Acts only while walking. It restarts movement so the velocity picks up the current
        // GetSpdValue, but it leaves the running animation untouched.
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        if (m_State != UnitState.Walk)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1.0f : m_MoveSpeed * m_Buff.GetSpdValue(), 0.0f), 1.0f, ref obj);
    }
    //-----------------------------------------
    public override void StunSet(float time, GameUnit _unit)
    {
        // A unit whose m_Index is Enemy6 ignores stuns, and a stun that is already running is not
        // extended by a second one.
        if (StunCheck == false && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state and y position are saved before EnemyStunSet, which can change time through
        // ref and reports whether this is the arrow kind of stun; that kind restores y afterwards.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        bool arrow = EnemyStunSet(ref time);

        if (arrow == false)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1.0f, -2.0f), time);
        }
        yield return Timing.WaitForSeconds(time);

        // StunCheck must be cleared before the MoveSet or AttackSet calls below, because MoveSet
        // returns early while it is still set.
        StunCheck = false;
        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1.0f;

        // A unit that died during the stun stays dead; any other unit returns to the state it had
        // before.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if (arrow == true && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An interrupted attack resumes its pending coroutine. A walking unit re-decides: it moves
        // if it has no enemy, wall or building, and attacks otherwise.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else
                AttackSet();
        }


    }

    //------------------------------------------------------

    // 공격상태 진입
    public override void AttackSet()
    {
        // Target priority is enemy, then wall, then building. flipX becomes true when the target
        // is at or to the right of this unit. Because "attack" does not loop, Complete fires once
        // per swing.
        if (m_State == UnitState.Death || m_State == UnitState.Push)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Attack;
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
        else if (m_Wall != null)
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
        else if (m_Building != null)
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;

        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
    }
    // 공격범위 발동시 진입
    public override void RangeAlarm(GameUnit _unit)
    {
        // An existing target is kept; the unit that raised the alarm becomes the target only when
        // there is none.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        // A negative value is damage and a positive value is healing; the HealDbuff buff turns
        // healing into 0. HP is clamped to the maximum: HP 10, max 12, heal 5 gives 15, then 12.
        if (m_State == UnitState.Death || m_HP <= 0)
            return;

        if (value < 0)
            m_UnitDmg.ActiveDmg(value * -1);
        else
        {
            if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                m_UnitHeal.ActiveDmg(value);
            else
                value = 0;
        }

        m_HP = m_HP + value;

        if (m_MaxHP < m_HP)  // 최대 체력 넘어선 회복이면
            m_HP = m_MaxHP;

        // The red blink appears only for damage the unit survives.
        if (value < 0)
        {
            if (m_HP > 0)
                HitBlink(ColorType.Red, 1);
        }

        if (m_HP <= 0)
        {
            // The unit leaves List_Enemy and becomes Dead before its coroutines are killed, so no
            // other unit can target it again.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corStun);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    /// <summary>
    /// The death animation freezes and the colliders are disabled so the unit can no longer be hit
    /// or detect targets, and then it fades. After 2 s, the object returns to the pool and the kill
    /// counter rises.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0.0f;
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(142);
        Func.Instance.cocos2d.FadeOut(0.5f, 0.0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2.0f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Enemy4.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    #endregion
    #region SpineFunc
    //-----------------------------------------
    public void StartEvent()
    {
        // Runs on every animation start, including "run", but acts only in Attack. With a target,
        // it schedules the hit; with none, it goes back to walking.
        if (m_State == UnitState.Attack)
        {
            if ((m_Enemy != null || m_Wall != null || m_Building != null))
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            else
                MoveSet();
        }
    }
    // 공격 타격 점
    public override void AttackCheck()
    {
        base.AttackCheck();
    }
    /// <summary>
    /// With m_AtkDelay 1.0, the sound plays at 0.4 s and the hit at 1.0 s. The handle is stored in
    /// _corHandle, so a stun can resume it and MoveSet can cancel it.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(0.4f);
        GameMgr.Instance._SfxMgr.PlaySfx(141);
        yield return Timing.WaitForSeconds(m_AtkDelay - 0.4f);
        AttackCheck();
    }


    // 공격 반경: 범위 나갔는지 확인
    public override void RangeOutAlarm()
    {
        // RangeOutCheck runs first so the choice below uses its result. With no enemy: the unit
        // walks if nothing is left, takes the first unit in range, or attacks a wall or building.
        // With an enemy, it swings again.
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                    MoveSet();
                else if (m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if (m_Wall != null || m_Building != null)
                {
                    AttackSet();
                }
            }
            else
                AttackSet();
        }
    }
    /// <summary>
    /// Spine also fires Complete at the end of each loop of "run", but RangeOutAlarm changes the
    /// state only while attacking.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State == UnitState.Death)
            return;

        RangeOutAlarm();
    }

    public override void UnitStop()
    {
        base.UnitStop();
        // Movement is stopped here as well as whatever the base class halts.
        Timing.KillCoroutines(_corMove);
    }
    void OnDestroy()
    {
        // Kills every stored coroutine handle so none runs on a destroyed object.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
    #endregion
}
