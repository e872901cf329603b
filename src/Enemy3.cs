/*
 * Runs a pooled fast enemy that walks toward x = 0, attacks units and buildings, and leaps over
 * walls instead of attacking them. ShowEventC resets it and subscribes once to the Spine Start and
 * Complete events, which then drive the attack loop through StartEvent, AttackCheckC and
 * RangeOutAlarm. WallJump puts the unit in the Jump state, which MoveSet, MoveReCall, AttackSet,
 * StunSet and RangeAlarm all refuse, so the three-stage WallJumpC arc cannot be interrupted. Once
 * WallJumpC lands, it clears m_Wall and resumes walking or attacking. Death and UnitStop also kill
 * the jump handles m_JumpCor and m_RunCor alongside the shared _corHandle and _corMove.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using MEC;
using System.Collections.Generic;

public class Enemy3 : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;
    /// <summary>
    /// Handle of the WallJumpC sequence; killed on death and in UnitStop.
    /// </summary>
    private CoroutineHandle m_JumpCor;
    /// <summary>
    /// Handle of the current jump movement step. WallJumpC reassigns it at each of its three
    /// stages.
    /// </summary>
    private CoroutineHandle m_RunCor;
    #region - Private Methods -
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // Spawns after the given time plus a random 0–3 s.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);        
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0f ? 2.5f : MoveSpeed;
        // Unlike the other enemy, the heal effect sits at a fixed offset regardless of side.
        m_HealEffect.transform.localPosition = new Vector3(0f, 0f, -1.6f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // Pooled reuse reruns this coroutine, and the flag keeps the Spine handlers from being
        // added twice.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (TrackEntry a) { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    void BuffSet()
    {
        // Places the buff display ±0.1 on x, mirrored by spawn side.
        if(m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0f);
        else
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0f);
    }
    public override void MoveSet()
    {
        // Jump blocks walking so the arc finishes undisturbed. The time scale is reset here
        // because WallJump raises it to 1.5.
        if(m_State == UnitState.Death || StunCheck || m_State == UnitState.Jump) return;
        m_SpineAni.timeScale = 1f;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // Velocity is speed times the buff multiplier, negated on the right side so the unit moves
        // toward x = 0.
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
    }
    public override void MoveReCall()
    {
        if(m_State.Equals(UnitState.Death) || StunCheck || m_State != UnitState.Walk || m_State == UnitState.Jump) return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1f, ref obj);
    }
    public override void StunSet(float time, GameUnit _unit)
    {
        // Enemy6, dead, jumping and already stunned units ignore stuns; Push does not block it
        // here.
        if(StunCheck || m_Index == UnitKind.Enemy6 || m_State == UnitState.Death || m_State == UnitState.Jump) return;
        _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        var _saveState = m_State;
        var ypos = m_Tf.position.y;
        // A true result skips the stun icon; after the wait, it also kills movement and restores
        // the saved y.
        bool arrow = EnemyStunSet(ref time);
        if(!arrow)
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        yield return Timing.WaitForSeconds(time);
        StunCheck = false;        
        // A death during the stun wins over the saved state.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if(m_State != UnitState.Death)
            m_SpineAni.timeScale = 1f;
        if(arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        } 
        // A stunned attack resumes its coroutine; a stunned walker re-checks for targets.
        if(m_State == UnitState.Attack)
            Timing.ResumeCoroutines(_corHandle);
        else if(m_State == UnitState.Walk)
        {
            if(m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet(); 
            else AttackSet();
        }
    }
    public override void AttackSet()
    {
        // Dead or jumping units cannot start an attack.
        if(m_State == UnitState.Death || m_State == UnitState.Jump || m_State == UnitState.Jump) return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        m_SpineAni.timeScale = 1f;
        if(m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x? true : false;
        else if(m_Wall != null)
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x? true : false;
        else if(m_Building != null)
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x? true : false;
        
        // CurRight is derived from the facing just chosen by target position.
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
    }
    public override void RangeAlarm(GameUnit _unit)
    {
        // Range alerts during a jump are ignored, so the unit does not switch to attacking
        // mid-air.
        if(m_State == UnitState.Jump) return;
        if(m_Enemy == null)
            m_Enemy = _unit;
        AttackSet();
    }
    public override void SetHP(int value)
    {
        if (m_State == UnitState.Death || m_HP <= 0) return;
        if (value < 0)
            m_UnitDmg.ActiveDmg(value * -1);
        else if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
            m_UnitHeal.ActiveDmg(value);
        else value = 0;
        
        m_HP += value;
        if (m_MaxHP < m_HP) m_HP = m_MaxHP;
        if (value < 0 && m_HP > 0) HitBlink(ColorType.Red);

        if (m_HP <= 0)
        {
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;
            // Restores the time scale before death; UnitDeathC then sets it to 0 to freeze the
            // pose.
            m_SpineAni.timeScale = 1f;
            // Kills the jump coroutines too, so a landing from WallJumpC cannot revive the unit
            // into Walk after death.
            Timing.KillCoroutines(m_RunCor);
            Timing.KillCoroutines(m_JumpCor);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corStun);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    IEnumerator<float> UnitDeathC()
    {
        if(m_StunEffect != null)
            m_StunEffect.StunExit();
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(SfxIdx.EnemyDeath3);
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Enemy3.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Starts the wall leap. A jump already in progress or death blocks it. Killing movement and
    /// attack first keeps them from fighting the arc.
    /// </summary>
    public void WallJump()
    {
        if(m_State == UnitState.Jump || m_State == UnitState.Death) return;
        GameMgr.Instance._SfxMgr.PlaySfx(SfxIdx.EnemyJump);
        m_State = UnitState.Jump;
        // Plays the jump clip at 1.5 speed; MoveSet, AttackSet or the landing reset it to 1.
        m_SpineAni.timeScale = 1.5f;
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corHandle);
        m_SpineAni.AnimationState.SetAnimation(0, "jump", false);
        m_JumpCor = Timing.RunCoroutine(WallJumpC());
    }
    IEnumerator<float> WallJumpC()
    {
        // Ground height that the arc lands on and is snapped back to.
        var ypos = -1.69f;
        // First stage: a 0.2 s MoveBy call given a point 0.1 ahead in the facing direction.
        m_RunCor = Func.Instance.cocos2d.MoveBy(new Vector2(m_SpineAni.skeleton.flipX ? m_Tf.position.x - 0.1f:m_Tf.position.x + 0.1f, m_Tf.position.y), 0.2f, ref obj);
        yield return Timing.WaitForSeconds(0.2f);
        // Rising arc over 0.35 s. With ypos -1.69 the control point is 0.2 ahead at y 0.31, and
        // the end is 0.6 ahead at y 1.81.
        m_RunCor = Func.Instance.cocos2d.BezierMove(0.35f, m_Tf.position, new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - 0.2f : m_Tf.position.x  + 0.2f, ypos + 2f, m_Tf.position.z),
            new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - 0.6f : m_Tf.position.x + 0.6f, ypos + 3.5f, m_Tf.position.z), 2, ref obj);
        yield return Timing.WaitForSeconds(0.35f);
        // Falling arc from the peak: control 0.7 ahead at y -0.19, landing 0.9 ahead at ground
        // level.
        m_RunCor = Func.Instance.cocos2d.BezierMove(0.35f, m_Tf.position, new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - 0.7f : m_Tf.position.x + 0.7f, ypos + 1.5f ,m_Tf.position.z),
            new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - 0.9f : m_Tf.position.x + 0.9f, ypos, m_Tf.position.z), ref obj);
        // Waits 0.45 s for a 0.35 s move, leaving slack before the landing logic.
        yield return Timing.WaitForSeconds(0.45f);

        // Snaps exactly to ground height in case the arc did not end precisely there.
        if(m_Tf.position.y != ypos)
            m_Tf.position = new Vector3(m_Tf.position.x, -1.69f, m_Tf.position.z);
        m_SpineAni.timeScale = 1f;
        // The wall is cleared so the unit does not target it again, then state returns to Walk so
        // MoveSet and AttackSet accept calls.
        m_Wall = null;
        m_State = UnitState.Walk;
        // After landing, a unit with no enemy or building picks the first in-range unit if any,
        // otherwise it walks on.
        if(m_Enemy == null && m_Building == null)
        {
            if(m_AttackRange.List_AttackUnit.Count == 0)
                MoveSet();
            else if(m_AttackRange.List_AttackUnit.Count != 0)
            {
                m_Enemy = m_AttackRange.List_AttackUnit[0];
                AttackSet();
            }
        }
        else
            AttackSet();
    }
    public void StartEvent()
    {
        if(m_State == UnitState.Attack)
        {
            // Walls are not attack targets for this unit, so a stale m_Wall alone sends it back to
            // walking.
            if(m_Enemy != null || m_Building != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            else
                MoveSet();
        }
    }
    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(SfxIdx.EnemyBasicAtk2);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if(m_State == UnitState.Attack)
        {
            if(m_Enemy == null)
            {
                // Only enemies and buildings keep an attack going; a remaining wall is ignored
                // here.
                if(m_AttackRange.List_AttackUnit.Count == 0 && m_Building == null)
                    MoveSet();
                else if(m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Building != null)
                    AttackSet();
            }
            else
                AttackSet();
        }        
    }
    public override void CompleteEvent()
    {
        // Dead units ignore Complete events.
        if(m_State != UnitState.Death)
            RangeOutAlarm();
    }
    public override void UnitStop()
    {
        // Also stops the jump sequence and its current movement step, which the base stop does not
        // know about.
        base.UnitStop();
        Timing.KillCoroutines(m_JumpCor);
        Timing.KillCoroutines(m_RunCor);
    }
    void OnDestroy()
    {
        // Stops the stored coroutines when the object is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
    #endregion
}
