/*
 * Drives a melee enemy unit that appears after a randomized delay at a wave ready position, walks
 * horizontally toward x = 0, and attacks targets reported by its attack range with a looping swing
 * animation. Each Spine animation start plays the swing sound and, after m_AtkDelay, calls the
 * base AttackCheck. Each completion selects a target again through RangeOutAlarm. Walking runs in
 * _corMove and spawn or attack work in _corHandle, and state changes kill both first. When SetHP
 * takes HP to zero or below, UnitDeathC fades the unit and returns it to the LizardAxe pool after
 * one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class Enemy_LizardAxe : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay = new float();
    /// <summary>
    /// Copied into m_MoveSpeed on spawn with no fallback, so 0 leaves the unit standing still while
    /// in Walk.
    /// </summary>
    [SerializeField] private float m_Speed = new float();

    Transform Tf_Spine;
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // Hidden for time plus a random 0 to 3 seconds, which spreads out units spawned together.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State = UnitState.Walk;
        BuffInit();
        // The side is taken from the position before this assignment.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f);

        m_Box2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        // Cleared for pooled reuse. m_Building keeps its previous value.
        m_Wall = null;
        m_Enemy = null;

        m_MoveSpeed = m_Speed;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.24f, -1.6f);
        // The damage number is nudged 0.1 toward the centre: +0.1 for units left of x = 0, -0.1
        // otherwise.
        m_UnitDmg.transform.localPosition = new Vector3(m_Tf.position.x < 0 ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0f);

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // Callbacks are attached once per object, so reuse from the pool does not stack handlers.
        if (m_DelegateCheck == false)
        {
            m_DelegateCheck = true;

            m_SpineAni.AnimationState.Start += delegate
            { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate
            { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    /// <summary>
    /// Puts the buff display 0.1 toward the direction of travel, to the left for units right of
    /// centre.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0f)
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
        else
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
    }

    /// <summary>
    /// Walks toward x = 0 unless the unit is dead or stunned. The flip logic leaves CurRight equal
    /// to x &gt; 0 for either IsRight value. Velocity is m_MoveSpeed times the buff speed factor;
    /// for example, 2 times 0.5 gives 1 leftward at x = 3.
    /// </summary>
    public override void MoveSet()
    {
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;

            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }

    /// <summary>
    /// Restarts only the move coroutine while walking, keeping the run animation, so speed changes
    /// apply mid-walk.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }
    /// <summary>
    /// Ignored while stunned, while dead, or for Enemy6 kind units.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (StunCheck == false && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet can change time by ref. When it returns false, a stun effect is shown 1
        // unit above the unit for that time.
        bool arrow = EnemyStunSet(ref time);
        if (arrow == false)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }
        yield return Timing.WaitForSeconds(time);
        // Cleared first because MoveSet refuses to run while stunned.
        StunCheck = false;
        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1f;
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if (arrow == true && m_State != UnitState.Death)
        {
            // In the arrow case movement stops and the captured height is restored before
            // behaviour resumes.
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        // Attack resumes the pending _corHandle. Walk attacks a target gained during the stun, or
        // walks again.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else AttackSet();
        }
    }
    /// <summary>
    /// Faces the enemy, else the wall, else the building, with flipX true when the target is at or
    /// right of the unit, and loops the attack animation. Each completed loop calls CompleteEvent,
    /// and RangeOutAlarm then calls AttackSet again. That sets the animation anew and fires
    /// StartEvent for the next swing.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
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
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, true);
        }
    }
    /// <summary>
    /// Keeps an existing enemy target and adopts the new unit only when none is set.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }
    /// <summary>
    /// Damage values are negative and shown as positive numbers. Heals are zeroed under HealDbuff
    /// and clamped to m_MaxHP. For example, HP 3 with value -3 gives 0, which counts as death.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (m_Buff.BufCheck(BuffIdx.HealDbuff) == false)
                    m_UnitHeal.ActiveDmg(value);
                else value = 0;
            }

            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            if (m_HP <= 0)
            {
                // Removed from the enemy list at once, a second before pooling.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Clears stun, buffs and heal effects, awards gold, disables both colliders, and freezes and
    /// fades the skeleton over 0.5 seconds. After 1 second it pools the object and counts the kill.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(274);
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(1f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_LizardAxe.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// In Attack, schedules a swing in _corHandle when any target exists; otherwise it walks.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            else MoveSet();
        }
    }
    public override void AttackCheck()
    {
        base.AttackCheck();
    }
    /// <summary>
    /// The hit is resolved by the base AttackCheck after the delay. Targets are not checked again
    /// here.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(273);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// Runs RangeOutCheck first, then acts only in Attack. If no enemy is set, it picks the first
    /// listed unit, else falls back to a wall or building, else walks when none remain. An existing
    /// enemy just restarts the attack.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                {
                    MoveSet();
                }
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
            {
                AttackSet();
            }
        }
    }
    /// <summary>
    /// Fires at the end of each animation loop, and dead units skip choosing a new target.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops all coroutine handles so none outlive the object.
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
