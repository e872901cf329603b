/*
 * Runs a melee enemy that has its own floating HP bar, from spawn through walking, attack and
 * death, using MEC coroutines and Spine animation callbacks. ShowEventC creates the bar once and
 * reinitialises it on reuse, then hides the unit for a random delay and starts walking; Update
 * keeps the bar 2 units above the unit. Each attack animation start schedules AttackCheck after
 * m_AtkDelay. It hits the main target and up to five allied units within 0.3 in x of it, and stuns
 * those for which BeAttacked returns false. Stuns are ignored, and SetHP mirrors HP to the bar and
 * pools the unit one second after death.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class Enemy_LizardGeneral : GameUnit {

    [Header("-----------STAT----------")]
    [SerializeField]
    private float m_AtkDelay;
    [SerializeField]
    private float m_Speed;

    /// <summary>
    /// Floating HP bar created on the first spawn and reused on later ones.
    /// </summary>
    EnemyHP m_EnemyHP;
    /// <summary>
    /// Reused position buffer for the bar, set 2 units above the unit.
    /// </summary>
    Vector3 Pos_HPUI;

    /// <summary>
    /// 유닛 소환
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private void Update()
    {
        // ReferenceEquals skips Unity's overloaded null check, so this only tests whether a bar
        // was ever assigned.
        if(!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 2f, 0f);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        // This comparison uses Unity's null check, so a bar that has been destroyed is created
        // again as well.
        if(m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 2f, 0f);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }
        

        gameObject.SetActive(false);
        
        // Waits the given time plus a random 0 to 3 seconds, so time 1 gives a delay between 1 and
        // 4 seconds.
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));

        m_State = UnitState.Walk;

        BuffInit();

        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);

        m_Box2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);

        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));

        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;
        // Taken directly from m_Speed, with no fallback for 0.
        m_MoveSpeed = m_Speed;

        m_HealEffect.transform.localPosition = new Vector3(0f, 1.24f, -1.6f);
        // The damage popup moves to local x +0.1 when the unit stands left of x = 0 and to -0.1
        // otherwise.
        m_UnitDmg.transform.localPosition = new Vector3(m_Tf.position.x < 0 ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0f);

        m_SpineAni.timeScale = 1f;

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // Handlers are added only on the first spawn; adding them on every pooled respawn would
        // run each callback once per subscription.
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

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// The buff icon sits at local x -0.1 right of x = 0 and at 0.1 on the left.
    /// </summary>
    private void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0f);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0f);
        }
    }

    /// <summary>
    /// 이동 시작
    /// </summary>
    public override void MoveSet()
    {
        // Dead or stunned units ignore the call.
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;

        // With IsRight set, flipX is true right of x = 0; otherwise it is inverted.
        m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0 ? true : false) : (m_Tf.position.x > 0 ? false : true);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The velocity points toward x = 0 and is scaled by the buff speed factor; for example,
        // speed 2 with factor 0.5 at x = 5 gives (-1, 0).
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(m_Tf.position.x > 0 ? new Vector2(m_MoveSpeed * m_Buff.GetSpdValue() * -1, 0) : new Vector2(m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
    }
    /// <summary>
    /// Rebuilds the walk velocity from the current buff speed, and only while walking and not
    /// stunned.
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
        // Stuns are always ignored for this unit.
        return;
    }

    /// <summary>
    /// 공격 시작
    /// </summary>
    public override void AttackSet()
    {
        if (m_State == UnitState.Death || m_State == UnitState.Push)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        // Faces the first non-null target in the order enemy, wall, building; with no target the
        // facing stays unchanged.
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
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);

    }

    /// <summary>
    /// 몬스터 인지
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        // Keeps any existing target and restarts the attack either way.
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
        // Heals become 0 under HealDbuff, and HP is clamped to m_MaxHP.
        if (m_State == UnitState.Death || m_HP <= 0)
            return;

        if (value < 0)
        {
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

        // The bar gets the clamped HP and never a negative value, so HP 10 hit by -25 shows 0.
        if(m_HP > 0)
        {
            m_EnemyHP.UpdateHP(m_HP);
        }
        else
        {
            m_EnemyHP.UpdateHP(0);
        }
        if (value < 0 && m_HP > 0)
        {
            HitBlink(ColorType.Red, 1);
        }

        if (m_HP <= 0)
        {
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            // The bar is hidden as soon as the unit dies.
            m_EnemyHP.gameObject.SetActive(false);
            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corBlink);
            Timing.RunCoroutine(UnitDeathC());
        }
    }

    /// <summary>
    /// Same cleanup as on any death, but the object returns to the LizardGeneral pool after only 1
    /// second.
    /// </summary>
    private IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(282);
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_LizardGeneral.AddObj(this.gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        // 일단 공격 모션이 시작되면 공격 판정
        if (m_State == UnitState.Attack)
        {
            // Only acts in Attack state; with no targets the unit walks again.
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

    /// <summary>
    /// 실제 공격 판정
    /// </summary>
    public override void AttackCheck()
    {
        // Refreshes the range list and adopts the first unit in range when no enemy is set, even
        // if the state is no longer Attack.
        if (m_State == UnitState.Death)
            return;

        m_AttackRange.RangeOutCheck();

        if (m_Enemy == null)
        {
            if (m_AttackRange.List_AttackUnit.Count != 0)
            {
                m_Enemy = m_AttackRange.List_AttackUnit[0];
            }
        }

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null)
			{
                // Num counts splash victims and caps them at five. When BeAttacked returns true, i
                // steps back so the same index is read again, which keeps the scan correct if that
                // call removed the unit from List_OurUnit. When it returns false, the unit is
                // stunned for 0.3 seconds.
                int Num = 0;
                for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
                {
                    if (Num < 5)
                    {
                        if(m_Enemy != null)
                        {
                            if (m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[i])
                            {
                                bool Range = Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 0.3f ? true : false;
                                if (Range)
                                {
                                    Num++;
                                    if (GameMgr.Instance._PoolMgr.List_OurUnit[i].BeAttacked(this))
                                    {
                                        i--;
                                    }
                                    else
                                    {
                                        GameMgr.Instance._PoolMgr.List_OurUnit[i].StunSet(0.3f, this);
                                    }
                                }
                            }
                        }
                    }
                }

                // The main target is hit last and stunned for 0.3 seconds unless BeAttacked
                // returns true.
                if (m_Enemy != null && !m_Enemy.BeAttacked(this))
                {
                    m_Enemy.StunSet(0.3f, this);
                }

                // If the target is the unit the range reports as m_RunUnit, both are cleared, so
                // the next RangeOutAlarm has to pick a new target.
                if (m_AttackRange.m_RunUnit != null)
                {
                    if (m_Enemy != null)
                    {
                        if (m_Enemy == m_AttackRange.m_RunUnit)
                        {
                            m_Enemy = null;
                            m_AttackRange.m_RunUnit = null;
                        }
                    }
                }
            }
            else if (m_Wall != null)
            {
                // A wall or building takes a single hit, with no splash and no stun.
                m_Wall.BeAttacked(this);
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
        }
    }

    /// <summary>
    /// 실제 공격으로 넘어가기전 잠시 딜레이
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
        // The sound plays when the delay starts, before the hit lands.
        GameMgr.Instance._SfxMgr.PlaySfx(281);
        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }
    /// <summary>
    /// Refreshes the range list and acts only in Attack state. It keeps a current enemy, adopts the
    /// first unit in range, attacks a remaining wall or building, or walks when nothing is left.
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

    public override void CompleteEvent()
    {
        // Every finished animation re-checks targets, which loops the attack while any remain.
        if (m_State != UnitState.Death)
            RangeOutAlarm();
    }
    private void OnDestroy()
    {
        // Kills each of the six stored coroutine handles when the object is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
