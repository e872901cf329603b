/*
 * Runs a melee enemy. It appears after its spawn delay plus a random 0–3 s, walks toward x = 0,
 * and attacks a unit, wall or building in its range with the shared base AttackCheck. The attack
 * animation's Start event schedules a hit through AttackCheckC, and its Complete event calls
 * RangeOutAlarm, which either walks again or calls AttackSet, restarting the animation and the
 * cycle. StunSetC pauses it and afterward restores its saved state. SetHP ends in UnitDeathC,
 * which returns the object to its pool after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;
using Spine;

public class Enemy_D_LizardWarrior : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay;
    /// <summary>
    /// Copied into m_MoveSpeed on every spawn.
    /// </summary>
    [SerializeField] private float m_Speed;
    private Transform Tf_Spine;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // The random extra 0–3 s staggers spawns of the same wave.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, (m_Tf.position.x > 0));
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = m_Speed;
        m_HealEffect.transform.localPosition = new Vector3(0, 1.24f, -1.6f);
        // The damage popup is mirrored by side: +0.1 left of x = 0, -0.1 right of it.
        m_UnitDmg.transform.localPosition = new Vector3((m_Tf.position.x < 0 ? 0.1f : -0.1f), m_UnitDmg.transform.localPosition.y, 0);
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Stops a pooled object from adding the handlers again on every respawn.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (Spine.TrackEntry a) => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += (Spine.TrackEntry a) => { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// The buff icon sits 0.1 toward the centre.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Blocked while stunned, so a stun is not cut short by a move request. Example: x = -2,
    /// m_MoveSpeed = 1.5, GetSpdValue = 1 gives velocity (+1.5, 0).
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = (IsRight) ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0f);
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop((new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f)), 1f, ref obj);
        }
    }

    /// <summary>
    /// Only refreshes the move coroutine of a walking, unstunned unit. The state and the run
    /// animation stay as they are.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State.Equals(UnitState.Walk))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = (IsRight) ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0f);
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop((new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f)), 1f, ref obj);
        }
    }

    /// <summary>
    /// Refused for Enemy6, for dead units and while a stun is already running.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && !m_Index.Equals(UnitKind.Enemy6) && !m_State.Equals(UnitState.Death))
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    /// <summary>
    /// Saves the state and y before the stun. EnemyStunSet may change time by ref and reports
    /// whether this is the arrow case, which shows no stun effect. Afterward an arrow stun stops
    /// movement and puts y back.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        var arrow = EnemyStunSet(ref time);
        if (!arrow)
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1, -2f), time);
        yield return Timing.WaitForSeconds(time);
        StunCheck = false;
        if (!m_State.Equals(UnitState.Death))
        {
            m_SpineAni.timeScale = 1f;
        }
        // If the unit died during the stun it stays dead; otherwise the saved state comes back.
        m_State = !m_State.Equals(UnitState.Death) ? _saveState : UnitState.Death;
        if (arrow && !m_State.Equals(UnitState.Death))
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        // A paused attack coroutine is resumed. A walking unit either moves or attacks, depending
        // on whether a target is set.
        if (m_State.Equals(UnitState.Attack))
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
            {
                MoveSet();
            }
            else
            {
                AttackSet();
            }
        }
    }

    /// <summary>
    /// Refused in Death and Push. The target is chosen in order enemy, wall, building, and flipX is
    /// true when the target is at or right of this unit. The animation loops, but AttackSet is
    /// called again on each Complete, which restarts it.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Attack;
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x < m_Tf.position.x) ? false : true;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = (m_Wall.m_Tf.position.x < m_Tf.position.x) ? false : true;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = (m_Building.m_Tf.position.x < m_Tf.position.x) ? false : true;
            }
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, true);
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    /// <summary>
    /// Damage is negative and heals are positive, with a HealDbuff heal counted as 0. HP is clamped
    /// to m_MaxHP. No further changes are taken after HP reaches 0.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red);
            }
            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                // Also stops a running stun so StunSetC cannot restore a state after death.
                Timing.KillCoroutines(_corStun);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Removes any stun effect still shown before the fade. After 1 s the object returns to its
    /// pool and the kill is counted.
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
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_LizardWarrior.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Acts only on an animation start in the Attack state. With no target it walks again instead
    /// of scheduling a hit.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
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
        GameMgr.Instance._SfxMgr.PlaySfx(273);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// Acts only while attacking. It walks when nothing is left, takes the first unit in range, or
    /// falls back to the wall or building.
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
    /// Each completed animation loop re-checks targets unless the unit is dead.
    /// </summary>
    public override void CompleteEvent()
    {
        if (!m_State.Equals(UnitState.Death))
            RangeOutAlarm();
    }
    /// <summary>
    /// Stops the stored coroutine handles when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
