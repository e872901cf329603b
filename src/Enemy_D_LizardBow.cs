/*
 * Runs a ranged lizard enemy that appears after a random delay, walks horizontally toward x = 0
 * and throws pooled LizardArrow projectiles at a unit, building or wall. ShowEventC places the
 * unit and hooks the Spine Start and Complete events. Each attack animation start runs
 * AttackCheckC, which waits m_AtkDelay and either throws or re-evaluates targets. Each completion
 * runs RangeOutAlarm, which repeats the attack or returns the unit to walking. StunSet runs
 * StunSetC, which pauses the unit and then restores its saved state. While StunCheck is set,
 * MoveSet and MoveReCall do nothing. Walking, attacking and stuns share _corHandle and _corMove,
 * and each state change kills both before it starts new work.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_D_LizardBow : GameUnit
{
    #region[스탯]

    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;
    /// <summary>
    /// Seconds from the start of the attack animation until the throw in AttackCheckC.
    /// </summary>
    [SerializeField] float m_AtkDelay;
    #endregion

    public Enemy_D_LizardBow()
    {
    }

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = MEC.Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // For example, with time = 1 the lizard appears after 1 to 4 seconds at the ready position
        // for its side.
        yield return MEC.Timing.WaitForSeconds(time + Random.Range(0, 3f));
        m_State = UnitState.Walk;
        BuffInit();

        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0 ? true : false);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        // An inspector speed of 0 falls back to 1.5.
        m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;
        m_HealEffect.transform.localPosition = new Vector3(0, 1.2f, -1.6f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The handlers are added only once per object, because a pooled lizard runs this coroutine
        // again on every spawn.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    void BuffSet()
    {
        // Puts the buff icon 0.2 toward x = 0: a lizard at positive x gets −0.2.
        if (m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        else m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
    }
    public override void MoveSet()
    {
        // A dead or stunned lizard does not start walking; StunSetC calls this again once the stun
        // ends.
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // With m_MoveSpeed 1.5, a speed buff of 1 and x = 4, the velocity is (−1.5, 0), moving
            // toward x = 0.
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1.0f, ref obj);
        }

    }

    public override void MoveReCall()
    {
        // Only a walking lizard that is not stunned rebuilds its movement loop, and the animation
        // is left untouched.
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1.0f, ref obj);
        }
    }

    public override void StunSet(float time, GameUnit _unit)
    {
        // A second stun while one is active is ignored, and so are stuns on Enemy6 or on a dead
        // unit.
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = MEC.Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state and height are saved so the lizard can return to them after the stun.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet may change time through ref. Its result decides whether a stun effect is
        // shown (false) or the movement is stopped and the height restored later (true).
        var arrow = EnemyStunSet(ref time);
        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(
                                new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return MEC.Timing.WaitForSeconds(time);
        StunCheck = false;

        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1f;
        }
        // A lizard that died during the stun stays dead; otherwise it returns to its saved state.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if (arrow && m_State != UnitState.Death)
        {
            MEC.Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An attacking lizard resumes its paused hit coroutine. A walking lizard that holds a
        // target switches to attacking; otherwise it walks again.
        if (m_State == UnitState.Attack)
        {
            MEC.Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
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
    public override void AttackSet()
    {
        // A lizard that is dead or being pushed does not start an attack.
        if (m_State.Equals(UnitState.Death) || m_State.Equals(UnitState.Push)) return;
        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        // Target order is enemy, wall, building. Here flipX is false when the target lies to the
        // left.
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
        }
        else if (m_Wall != null)
        {
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
        }
        else if (m_Building != null)
        {
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
        }

        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        // The non-looping attack animation fires Start, which schedules the throw, and Complete,
        // which picks the next action.
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // A target already held is kept; a new unit only fills an empty slot.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        if (m_State.Equals(UnitState.Death) || m_HP <= 0) return;

        if (value < 0)
        {
            m_UnitDmg.ActiveDmg(value * -1);
        }
        else
        {
            // Under HealDbuff, a heal becomes 0, so HP stays the same and no popup appears.
            if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else value = 0;
        }

        m_HP += value;
        // Heals are capped: 90 HP plus 20 with m_MaxHP 100 gives 100.
        if (m_MaxHP < m_HP)
        {
            m_HP = m_MaxHP;
        }
        if (value < 0 && m_HP > 0)
        {
            HitBlink(ColorType.Red);
        }

        // At 0 HP or below, the lizard leaves the enemy list and stops moving, stun and blink
        // coroutines before the death sequence starts.
        if (m_HP <= 0)
        {
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corStun);
            MEC.Timing.KillCoroutines(_corMove);
            MEC.Timing.KillCoroutines(_corBlink);
            MEC.Timing.RunCoroutine(UnitDeathC());
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        // A stun effect left from a stun in progress is closed.
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        // The animation is frozen while the 0.5 second fade runs.
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(158);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        // After 2 seconds the object returns to Pool_D_LizardBow, rewards are checked and the kill
        // count goes up.
        yield return MEC.Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_LizardBow.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }


    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            // Without any target, the lizard walks instead of scheduling a throw.
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = MEC.Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    IEnumerator<float> AttackCheckC()
    {
        yield return MEC.Timing.WaitForSeconds(m_AtkDelay);
        // Targets can be lost during the delay, so they are checked again before throwing.
        if (m_Enemy != null || m_Building != null || m_Wall != null)
        {
            ThrowSpear();
        }
        else
        {
            RangeOutAlarm();
        }
    }

    void ThrowSpear()
    {
        // The integer Random.Range excludes its upper bound, so this picks sound 263 or 264.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(263, 265));
        LizardArrow spear = GameMgr.Instance._PoolMgr.Pool_LizardArrow.GetNextObj().GetComponent<LizardArrow>();
        spear.SpearSet(this, m_Index);
        spear.Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y + 0.1f, -0.1f);
        // The aim prefers enemy, then building, then wall. The throw direction is the opposite of
        // flipX.
        if (m_Enemy != null)
        {
            spear.ThrowSpear(!m_SpineAni.skeleton.flipX, 0, spear.Tf.position, m_Enemy.m_Tf.position);
        }
        else if (m_Building != null)
        {
            spear.ThrowSpear(!m_SpineAni.skeleton.flipX, 0, spear.Tf.position, m_Building.m_Tf.position);
        }
        else if (m_Wall != null)
        {
            spear.ThrowSpear(!m_SpineAni.skeleton.flipX, 0, spear.Tf.position, m_Wall.m_Tf.position);
        }
    }

    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack)) // 공격범위 내 탐색
        {
            if (m_Enemy == null)
            {
                // With no unit target, the order is: nothing at all means walk; a unit in range
                // becomes the target; otherwise attack the wall or building.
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

    public override void CompleteEvent()
    {
        // Completions after death are ignored, so a fading lizard does not re-target.
        if (m_State.Equals(UnitState.Death)) { return; }
        RangeOutAlarm();
    }
    public override void UnitStop()
    {
        base.UnitStop();
        // Also stops the movement loop, which the base stop is not shown to handle.
        MEC.Timing.KillCoroutines(_corMove);
    }
    private void OnDestroy()
    {
        // Stops every coroutine handle so none keeps running after the object is destroyed.
        MEC.Timing.KillCoroutines(_corBlink);
        MEC.Timing.KillCoroutines(_corDeath);
        MEC.Timing.KillCoroutines(_corFade);
        MEC.Timing.KillCoroutines(_corFreeFunc);
        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
    }
}
