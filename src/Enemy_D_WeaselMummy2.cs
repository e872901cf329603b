/*
 * Drives a pooled enemy that plays a summon animation in place, then walks horizontally toward x =
 * 0 and attacks whatever its range reports. ShowEvent resets the unit and starts MoveC, and once
 * the summon ends MoveC subscribes StartEvent and CompleteEvent to the Spine animation's Start and
 * Complete events. From then on, each start of an attack animation schedules a hit through
 * AttackCheckC in _corHandle. Each completion re-evaluates targets through RangeOutAlarm, which
 * calls AttackSet again or MoveSet. Stun, damage and death interrupt this loop by killing or
 * resuming the shared coroutine handles _corHandle, _corMove and _corStun.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Spine.Unity;

public class Enemy_D_WeaselMummy2 : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    float m_AtkDelay;
    [SerializeField]
    float MoveSpeed;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // Walk is set before the summon so that MoveC's later state check lets the unit start
        // moving.
        m_State = UnitState.Walk;

        BuffInit();

        // UnitDeathC disables the hit box and fades the skeleton, so a reused object needs both
        // undone here.
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        // Targets left over from the previous life are cleared so RangeAlarm can take a new one.
        m_Wall = null;
        m_Enemy = null;

        m_HealEffect.transform.localPosition = new Vector3(0, 1.2f, -1.6f);

        // flipX is true when IsRight matches whether x > 0, and in every combination CurRight then
        // equals x > 0; e.g. IsRight false at x = 3 gives flipX false and CurRight = !false =
        // true.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 ? true : false : m_Tf.position.x > 0 ? false : true;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.timeScale = 1;

        // Order 9 is used during the summon; MoveC raises it to 10 and sets z to -0.11 once
        // summon_end plays.
        m_MeshRender.sortingOrder = 9;

        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselMummy2_Summon);
        m_SpineAni.AnimationState.SetAnimation(0, Defines.summon, false);

        m_MoveSpeed = MoveSpeed;

        // No handle to this coroutine is kept, so MoveC checks the state itself after its waits
        // instead of being killed on death.
        Timing.RunCoroutine(MoveC());

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(((int)m_Index - 1));
    }

    IEnumerator<float> MoveC()
    {
        yield return Timing.WaitForSeconds(2);
        // A unit killed during the two-second summon stops here and never subscribes its events or
        // walks.
        if (m_State == UnitState.Death)
        {
            yield break;
        }

        m_SpineAni.AnimationState.SetAnimation(0, Defines.summon_end, false);

        m_Tf.localPosition = new Vector3(m_Tf.localPosition.x, m_Tf.localPosition.y, -0.11f);
        m_MeshRender.sortingOrder = 10;

        // Pooled objects run MoveC again on each reuse; the flag keeps the Start and Complete
        // handlers from being added twice, which would run each handler twice per animation event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate
            {
                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += delegate
            {
                CompleteEvent();
            };
        }

        // The unit starts walking one second after summon_end, if it is still in Walk.
        yield return Timing.WaitForSeconds(1f);

        if (m_State == UnitState.Walk)
        {
            MoveSet();
        }
    }

    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Does nothing while dead or stunned. Otherwise it cancels any pending hit and move, faces x =
    /// 0, and loops a horizontal move at m_MoveSpeed times the speed buff, negated when x &gt; 0;
    /// e.g. m_MoveSpeed 2 with buff 1.5 at x = 4 gives (-3, 0).
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (StunCheck)
            { }
            else
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);

                m_State = UnitState.Walk;

                m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 ? true : false : m_Tf.position.x > 0 ? false : true;

                CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

                m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

                _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
            }
        }
    }

    /// <summary>
    /// Restarts the horizontal move with the current speed buff, like MoveSet, but only while
    /// walking and not stunned, and without changing the state or restarting the run animation.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (StunCheck || m_State != UnitState.Walk)
            { }
            else
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);

                m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 ? true : false : m_Tf.position.x > 0 ? false : true;

                CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

                _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
            }
        }
    }

    /// <summary>
    /// The stun is ignored when the unit is already stunned, dead, or has index Enemy6; the handle
    /// goes into _corStun so that death can cancel it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The state and height at the start of the stun are saved so both can be restored when it
        // ends.
        UnitState _saveState = m_State;

        float ypos = m_Tf.position.y;

        // EnemyStunSet may change time through ref, so the effect and the wait below use the
        // adjusted duration; when it returns true, no stun effect is shown.
        bool arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, (m_Tf.position.y + 1), -2), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;
        m_SpineAni.timeScale = 1;
        // A unit that died during the stun stays in Death instead of taking back the saved state.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        // In the arrow case, movement is stopped and the unit is returned to the height it had
        // when the stun began.
        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An attack in progress resumes its existing hit coroutine. A walking unit attacks if any
        // target was set during the stun and walks otherwise.
        if (m_State == UnitState.Attack)
            Timing.ResumeCoroutines(_corHandle);
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else
                AttackSet();
        }
    }

    /// <summary>
    /// Ignored while dead or pushed. Cancels pending hits and moves, faces the first set target in
    /// the order enemy, wall, building (flipX is true when the target lies to the right), and plays
    /// the non-looping attack animation whose Start and Complete events drive the hit and the next
    /// decision.
    /// </summary>
    public override void AttackSet()
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Push))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Attack;

            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x > m_Tf.position.x ? true : false;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }

    /// <summary>
    /// An existing target is kept, and a new unit only fills a null m_Enemy; the attack is
    /// restarted either way.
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
    /// Negative values are damage and positive ones are healing, and nothing happens once the unit
    /// is dead or at 0 HP or below. Healing under HealDbuff becomes 0, and HP is capped at m_MaxHP:
    /// with HP 10 and max 12, value 5 gives 12, while value -15 gives -5 and starts death.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                // The damage number is shown as a positive amount.
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    value = 0;
                }
                else
                {
                    m_UnitHeal.ActiveDmg(value);
                }
            }

            m_HP += value;

            if (m_MaxHP < m_HP)
                m_HP = m_MaxHP;

            if (value < 0 && m_HP > 0)
            {
                // The red blink is only shown for damage the unit survives.
                HitBlink(ColorType.Red, 1);
            }

            if (m_HP <= 0)
            {
                // The unit is removed from the enemy list at once, so counts over List_Enemy stop
                // including it before the two-second death sequence ends.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

                m_State = UnitState.Death;

                // Every behaviour coroutine is cancelled first, so no pending hit, move or stun
                // end acts on the dead unit.
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corStun);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
            m_StunEffect.StunExit();

        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0;

        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        // Colliders are turned off so the corpse is no longer hit and no longer detects targets
        // while it fades.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselMummy2_Death);

        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // After the fade has had time to run, the object returns to its pool for reuse through
        // ShowEvent, and the kill is counted.
        yield return Timing.WaitForSeconds(2);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_Mummy2.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum += 1;
    }

    /// <summary>
    /// Runs at the start of any animation but acts only in Attack. With a target, it schedules the
    /// hit in _corHandle so AttackSet or MoveSet can cancel it; without one, the unit goes back to
    /// walking.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// The sound plays as the animation starts, and the hit lands m_AtkDelay seconds later unless
    /// _corHandle is killed first.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselMummy2_Attack);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// Refreshes the attack range, then, while attacking, keeps attacking m_Enemy if it is still
    /// set. Otherwise it takes the first unit in List_AttackUnit, or attacks a wall or building,
    /// and walks only when none of these remain.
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
                AttackSet();
        }
    }

    /// <summary>
    /// Called when any animation completes; because the attack animation does not loop, its end is
    /// what starts the next attack or the return to walking.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops the looping move started by MoveSet in addition to the base stop.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Cancels coroutines by handle so none keeps running against the destroyed object.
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
