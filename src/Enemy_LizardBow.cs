/*
 * Runs a ranged enemy from spawn through walking, stun, attack and death, using MEC coroutines and
 * Spine animation callbacks. ShowEventC hides the unit for a random delay, resets it and starts
 * the walk. Spine Start and Complete handlers, added once per instance, call StartEvent and
 * CompleteEvent, which turn each attack animation into a delayed three-arrow volley and then
 * re-check targets. Targets are held in m_Enemy, m_Wall and m_Building. Most state changes kill
 * _corHandle and _corMove before reassigning them, and SetHP starts the death routine that returns
 * the object to its pool.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class Enemy_LizardBow : GameUnit {

    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;

    /// <summary>
    /// 유닛 소환
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The spawn routine is kept in _corHandle, so a MoveSet or AttackSet that runs before it
        // finishes kills it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    private IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        
            // Waits the given time plus a random 0 to 3 seconds; for example, time 2 gives a delay
            // between 2 and 5 seconds, which staggers units spawned with the same time.
            yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));
        

        m_State = UnitState.Walk;

        BuffInit();

        // The spawn slot comes from the wave manager, which is told which side of x = 0 the unit
        // currently stands on.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);

        m_Box2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);

        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));

        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;
        // Only exactly 0 selects the default 1.5; any other inspector value is used as it is.
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;

        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);

        m_SpineAni.timeScale = 1f;

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // The flag stays on the instance, so the handlers are added only on the first spawn.
        // Adding them again on each pooled respawn would run StartEvent and CompleteEvent once per
        // subscription.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate {

                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += delegate {

                CompleteEvent();
            };
        }

        MoveSet();
        BuffSet();

        // The alarm index is the unit kind minus one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    private void BuffSet()
    {
        // The buff icon sits at local x -0.2 for units right of x = 0 and at 0.2 for units on the
        // left.
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
    }

    /// <summary>
    /// 이동 시작
    /// </summary>
    public override void MoveSet()
    {
        // Dead or stunned units ignore the call; StunSetC calls MoveSet again when the stun ends.
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;
        
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;
        m_SpineAni.timeScale = 1f;
        // With IsRight set, flipX is true right of x = 0; otherwise it is inverted. For example,
        // IsRight true at x = 3 gives flipX true and CurRight true.
        m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0 ? true : false) : (m_Tf.position.x > 0 ? false : true);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The velocity points toward x = 0: speed times the buff speed factor, negated right of
        // centre. For example, speed 1.5 with factor 1 at x = 4 gives (-1.5, 0), and the handle
        // goes to _corMove.
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(m_Tf.position.x > 0 ? new Vector2(m_MoveSpeed * m_Buff.GetSpdValue() * -1, 0) : new Vector2(m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
    }
    /// <summary>
    /// Rebuilds the walk velocity from the current buff speed; unlike MoveSet it only acts while
    /// already walking and leaves state and animation alone.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State.Equals(UnitState.Death))
            return;

        if (StunCheck)
            return;

        if (m_State != UnitState.Walk)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0 ? true : false) : (m_Tf.position.x > 0 ? false : true);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(m_Tf.position.x > 0 ? new Vector2(m_MoveSpeed * m_Buff.GetSpdValue() * -1, 0) : new Vector2(m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
    }

    /// <summary>
    /// 유닛 스턴
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (StunCheck)
            return;

        // Units of kind Enemy6 are never stunned through this method.
        if (m_Index == UnitKind.Enemy6)
            return;

        if (m_State == UnitState.Death)
            return;

        // The stun routine has no stored handle, so MoveSet and AttackSet cannot cancel it.
        Timing.RunCoroutine(StunSetC(time, _unit));

    }

    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // Keeps the state from before the stun so it can be restored, unless the unit dies in the
        // meantime.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet may change time through ref. When it returns true, no stun effect is shown
        // here and y is restored after the wait.
        bool arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);
        StunCheck = false;


        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1;
        }
        // Death reached during the stun wins over the saved state.
        m_State = m_State == UnitState.Death ? UnitState.Death : _saveState;

        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // A paused attack routine resumes. A walker with no targets walks again, and otherwise
        // attacks.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if(m_State == UnitState.Walk)
        {
            if(m_Enemy == null && m_Building == null && m_Wall == null)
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
    /// 공격 시작
    /// </summary>
    public override void AttackSet()
    {
        // The Push state blocks attacking just as Death does.
        if (m_State == UnitState.Death || m_State == UnitState.Push)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;

        // Faces the first non-null target in the order enemy, wall, building, with flipX true when
        // that target is to the right; with no target the facing stays unchanged.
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


        // This animation does not loop. Its Start callback schedules the volley through
        // StartEvent, and its Complete callback re-checks range through CompleteEvent, which
        // restarts the cycle.
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
    }

    /// <summary>
    /// 몬스터 인지
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        // An existing target is kept, and the new unit only fills an empty slot; the attack
        // restarts either way.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }
    /// <summary>
    /// HP제어
    /// </summary>
    public override void SetHP(int value)
    {
        // Negative values are damage and positive values are heals. Heals become 0 while HealDbuff
        // is active, and HP is clamped to m_MaxHP, so HP 40 of 50 healed by 20 ends at 50.
        if (m_State == UnitState.Death || m_HP <= 0)
            return;

        if (value < 0)
        {
            // The damage popup shows the positive amount.
            m_UnitDmg.ActiveDmg(value * -1);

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


        m_HP += value;
        if (m_MaxHP < m_HP)
        {
            m_HP = m_MaxHP;
        }
        // Only damage that leaves HP above zero blinks.
        if (value < 0 && m_HP > 0)
        {
            HitBlink(ColorType.Red, 1);
        }

        if (m_HP <= 0)
        {
            // Setting Death here makes most handlers ignore the unit from now on.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corBlink);
            Timing.RunCoroutine(UnitDeathC());
        }
    }

    /// <summary>
    /// Freezes the animation, clears buffs and effects, grants gold and disables both colliders at
    /// once. After 2 seconds it returns the object to the LizardBow pool and updates reward and
    /// kill counters.
    /// </summary>
    private IEnumerator<float> UnitDeathC()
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
        GameMgr.Instance._SfxMgr.PlaySfx(276);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // The 2-second wait is longer than the 0.5-second fade.
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_LizardBow.AddObj(this.gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        // 일단 공격 모션이 시작되면 공격 판정
        if (m_State == UnitState.Attack)
        {
            // Runs on every animation start, including run, but only acts in Attack state; with no
            // targets the unit walks again.
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                // Kept in _corHandle, so AttackSet or MoveSet cancel a pending volley.
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    private IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(m_AtkDelay);

        // Targets are checked again after the delay; if none is left, RangeOutAlarm picks another
        // target or resumes walking.
        if (m_Enemy != null || m_Building != null || m_Wall != null)
        {
            ThrowSpear();
        }
        else
        {
            RangeOutAlarm();
        }
    }

    private void ThrowSpear()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(275);
        // Three pooled arrows start from the same point, each given its index 0 to 2 and the
        // facing (not flipX). They aim at the first target in the order enemy, building, wall.
        for (int i = 0; i<3; i++)
        {
            LizardArrow arrow = GameMgr.Instance._PoolMgr.Pool_LizardArrow.GetNextObj().GetComponent<LizardArrow>();
            arrow.SpearSet(this, m_Index);
            arrow.Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y + 0.1f, -0.1f);
            if (m_Enemy != null)
            {
                arrow.ThrowSpear(!m_SpineAni.skeleton.flipX, i, arrow.Tf.position, m_Enemy.m_Tf.position);
            }
            else if(m_Building != null)
            {
                arrow.ThrowSpear(!m_SpineAni.skeleton.flipX, i, arrow.Tf.position, m_Building.m_Tf.position);
            }
            else if(m_Wall != null)
            {
                arrow.ThrowSpear(!m_SpineAni.skeleton.flipX, i, arrow.Tf.position, m_Wall.m_Tf.position);
            }
        }
    }
    
    /// <summary>
    /// Refreshes the range list, then acts only in Attack state. It keeps a current enemy, adopts
    /// the first unit in range when there is none, attacks a remaining wall or building, and walks
    /// when nothing is left.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if(m_Enemy == null)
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

    public override void CompleteEvent()
    {
        // Every finished animation re-checks targets, which starts the attack animation again and
        // keeps the attack looping while targets remain.
        if(m_State != UnitState.Death)
            RangeOutAlarm();
    }

    public override void UnitStop()
    {
        base.UnitStop();
        // Also stops the walk coroutine, on top of the base stop.
        Timing.KillCoroutines(_corMove);
    }
    private void OnDestroy()
    {
        // Kills each of the six stored coroutine handles so none keeps running against a destroyed
        // object.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
