/*
 * Drives a ranged enemy unit that appears after a randomized delay at a wave ready position, walks
 * horizontally toward x = 0, and throws pooled spears at whatever target its attack range reports.
 * Control runs through Spine animation callbacks. Each attack animation start schedules a delayed
 * throw in _corHandle, and each completion calls RangeOutAlarm, which picks a target again and
 * either restarts the attack or falls back to walking. Walking runs in _corMove, and every state
 * change kills both handles first so only one behaviour is active. When SetHP takes HP to zero or
 * below, UnitDeathC disables colliders, fades the unit and returns the object to the Hunter pool
 * after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;


public class Enemy_Hunter : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float MoveSpeed = new float();
    /// <summary>
    /// Seconds between the start of an attack animation and the spear throw, waited out in
    /// AttackCheckC.
    /// </summary>
    [SerializeField] private float m_AtkDelay = new float();

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // The spawn coroutine is stored in _corHandle, so a MoveSet or AttackSet issued during the
        // wait would kill it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        // The object stays hidden during the delay. With time 2, the unit appears between 2 and 5
        // seconds later.
        gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State = UnitState.Walk;
        BuffInit();
        // The ready position depends on the unit kind and on which side of x = 0 the unit sat
        // before this assignment.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f);

        m_Box2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        // Targets are cleared because the object comes back from the pool. m_Building keeps its
        // previous value.
        m_Wall = null;
        m_Enemy = null;

        m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);

        m_SpineAni.timeScale = 1f;

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // Spine callbacks are attached only once per object. Without the flag, each reuse from the
        // pool would add another pair, and StartEvent and CompleteEvent would fire repeatedly.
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
    /// Offsets the buff display 0.2 toward the direction of travel. Units right of centre move
    /// left, so they get -0.2.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0f)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        else
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
    }
    /// <summary>
    /// Starts walking toward x = 0 unless the unit is dead or stunned. The flip expression always
    /// leaves CurRight equal to x &gt; 0. With IsRight true, flipX becomes x &gt; 0; with it false,
    /// flipX becomes x &lt;= 0 and CurRight is its negation.
    /// </summary>
    public override void MoveSet()
    {
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;

            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Velocity is speed times the buff speed factor, negated for units right of centre.
            // For example, speed 1.5 and factor 1 at x = 4 give (-1.5, 0).
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }

    /// <summary>
    /// Rebuilds only the movement coroutine while walking, without restarting the run animation, so
    /// a new m_MoveSpeed or buff speed factor takes effect mid-walk.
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
    /// Stuns are ignored while already stunned, while dead, and for Enemy6 kind units.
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
        // State and height are captured before EnemyStunSet. That call may change time through ref
        // and returns the arrow flag; when the flag is false, a stun effect is shown 1 unit above
        // the unit for the same time.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        bool arrow = EnemyStunSet(ref time);
        if (arrow == false)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }
        yield return Timing.WaitForSeconds(time);
        // StunCheck is cleared before the branches below because MoveSet does nothing while it is
        // true.
        StunCheck = false;
        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1f;
        // A death during the stun takes priority over the saved state.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if (arrow == true && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            // In the arrow case the walk is stopped and the captured height is restored before
            // behaviour resumes.
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        if (m_State == UnitState.Attack)
        {
            // Resumes the attack coroutine in _corHandle instead of restarting the attack.
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            // A unit that was walking attacks at once if a target was assigned during the stun;
            // otherwise it walks again.
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else AttackSet();
        }
    }
    /// <summary>
    /// Enters Attack, facing the first set target in the order enemy, wall, building, with flipX
    /// true when the target is at or right of the unit. Ignored while dead or in Push. The one-shot
    /// attack animation's Start callback schedules the throw, and its Complete callback loops back
    /// through RangeOutAlarm.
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
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }
    /// <summary>
    /// An existing enemy target is kept, and the new unit is used only when none is set. The attack
    /// is restarted either way.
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
    /// Negative values are damage and positive values are heals. For example, HP 95 of 100 healed
    /// by 10 shows 10 and clamps to 100, while HP 10 hit by -15 shows 15, drops to -5 and starts
    /// death. Under HealDbuff a heal is zeroed and nothing is shown. Calls after death or at HP 0
    /// or below are ignored.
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
                // Removed from the wave's enemy list at once, two seconds before the object goes
                // back to the pool.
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
    /// Freezes the animation, clears stun, buffs and heal effects, awards gold, and disables both
    /// colliders, then fades the skeleton over 0.5 seconds. After 2 seconds it returns the object
    /// to the Hunter pool and counts the kill.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(302);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Hunter.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    /// <summary>
    /// Runs on every Spine animation start. In Attack with a target, it schedules AttackCheckC in
    /// _corHandle, where AttackSet and MoveSet can cancel it. With no target, it walks.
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

    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(m_AtkDelay);
        // Targets are checked again after the delay because they may have been cleared while
        // waiting.
        if (m_Enemy != null || m_Building != null || m_Wall != null)
        {
            ThrowSpear();
        }
        else
            RangeOutAlarm();
    }

    /// <summary>
    /// Takes a spear from the shared WeaselSpear pool and places it 0.1 above the unit. It is
    /// thrown in the facing direction (!flipX) at the enemy, else the building, else the wall.
    /// </summary>
    void ThrowSpear()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(301);

        WeaselSpear _Spear = GameMgr.Instance._PoolMgr.Pool_WeaselSpear.GetNextObj().GetComponent<WeaselSpear>();
        _Spear.SpearSet(this);
        _Spear.Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y + 0.1f, -0.1f);

        if (m_Enemy != null)
            _Spear.ThrowSpear(!m_SpineAni.skeleton.flipX, _Spear.Tf.position, m_Enemy.m_Tf.position);
        else if (m_Building != null)
            _Spear.ThrowSpear(!m_SpineAni.skeleton.flipX, _Spear.Tf.position, m_Building.m_Tf.position);
        else if (m_Wall != null)
            _Spear.ThrowSpear(!m_SpineAni.skeleton.flipX, _Spear.Tf.position, m_Wall.m_Tf.position);
    }
    /// <summary>
    /// Called on each animation completion, and RangeOutCheck runs before List_AttackUnit is read.
    /// Acts only in Attack. With no enemy, it takes the first listed unit, else attacks a wall or
    /// building, else walks; with an enemy set, it just replays the attack.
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
    /// Also fires at the end of each run loop, but RangeOutAlarm ignores any state other than
    /// Attack.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops the walk coroutine in addition to the base stop.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }
    /// <summary>
    /// Kills every coroutine handle so none keep running against the destroyed object.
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
