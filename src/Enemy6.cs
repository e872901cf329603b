/*
 * Drives a pooled enemy that stays hidden through a show delay, the wave's altar time and a random
 * pause, then appears at its ready position, walks toward x = 0 and hits every unit its
 * AttackRange2 reports. ShowEvent starts the entry coroutine, which also starts the walk and a
 * repeating aura that strengthens nearby enemies. Spine Start and Complete events drive combat:
 * StartEvent schedules AttackCheck after m_AtkDelay, and CompleteEvent re-reads the range to
 * attack again or walk. SetHP applies damage and heals, and at zero HP hands off to UnitDeathC,
 * which returns the object to its pool.
 */
using System.Collections.Generic;
using MEC;
using Spine.Unity;
using UnityEngine;
using Spine;

public class Enemy6 : GameUnit
{
    //----------STAT----------//
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;

    /// <summary>
    /// Seconds between the start of the attack animation and the hit resolved by AttackCheck.
    /// </summary>
    [SerializeField]
    float m_AtkDelay;
    /// <summary>
    /// Range trigger whose List_AttackUnit is every unit a swing hits; it is also read to choose
    /// facing and to decide between attacking and walking.
    /// </summary>
    [SerializeField]
    AttackRange2 m_AttackRange2;

    /// <summary>
    /// Hit effect that EffectC shows for 1.1 seconds after each landed swing.
    /// </summary>
    [SerializeField]
    Transform Tf_AtkEffect;

    /// <summary>
    /// Reused to hold the HP bar position before it is passed to PosUpdate.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3();

    /// <summary>
    /// Created on the first show and re-initialised on later shows of the pooled unit.
    /// </summary>
    EnemyHP m_EnemyHP;

    /// <summary>
    /// Aura coroutine handle, kept so OnDestroy can stop it.
    /// </summary>
    CoroutineHandle _corBuff;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        Timing.RunCoroutine(ShowEventC(time));
    }

    /// <summary>
    /// Keeps the visible HP bar at a fixed height of 0.8, shifted 0.3 units to the left when flipX
    /// is set and to the right otherwise.
    /// </summary>
    void Update()
    {
        if (m_EnemyHP != null && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? -0.3f : 0.3f), 0.8f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    IEnumerator<float> ShowEventC(float time)
    {
        Tf_AtkEffect.gameObject.SetActive(false);

        // The bar is instantiated only once; later shows just call Init again with m_MaxHP.
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? 0.2f : -0.2f), 1, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        // The coroutine runs under Timing rather than on this object, so it keeps going while the
        // unit is hidden.
        gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(time);

        // Counts the wave's altar time frame by frame with deltaTime; an altar time of 2 adds
        // about 2 seconds after the show delay.
        float var_time = 0;
        while (var_time < GameMgr.Instance._WaveMgr.m_AltarTime)
        {
            var_time += Time.deltaTime;

            yield return 0;
        }

        // Random pause of 0 to 1 second before appearing.
        yield return Timing.WaitForSeconds(Random.Range(0f, 1f));

        m_State = UnitState.Walk;

        BuffInit();

        // The ready position depends on the index and on which side of x = 0 the unit was on.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1f));
        m_AttackRange2.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;
        // An unset MoveSpeed of 0 falls back to 1.5.
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;
        // Heal effect sits 0.6 units left for a unit right of x = 0, and 0.6 units right
        // otherwise.
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0 ? -0.6f : 0.6f, 3.1f, -1.6f);

        m_UnitDmg.Init(m_SpineAni.skeleton.flipX ? 0.8f : -0.8f);
        m_UnitHeal.Init(m_SpineAni.skeleton.flipX ? 0.8f : -0.8f);

        m_SpineAni.AnimationState.SetAnimation(0, "run2", true);

        // Subscribes only once, because the pooled unit is shown many times and each extra
        // subscription would run StartEvent and CompleteEvent again per event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (a) => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += (a) => { CompleteEvent(); };
        }

        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(5);

        yield return Timing.WaitForSeconds(3f);
    }

    /// <summary>
    /// Puts the buff icon 0.64 units left for a unit right of x = 0, right otherwise, and starts
    /// the aura loop.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.64f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.64f, m_Buff.Tf.localPosition.y, 0);
        }

        _corBuff = Timing.RunCoroutine(BuffSetC());
    }

    /// <summary>
    /// First pulse 5 seconds after appearing, then one every 8 seconds until death. Each pulse
    /// checks every enemy in the wave list with a horizontal distance under 3.5 and a buff
    /// component, applies AtkUp with 5 and 5 and SpdUp with 0.1 and 5, and shows its power effect.
    /// </summary>
    IEnumerator<float> BuffSetC()
    {
        yield return Timing.WaitForSeconds(5f);

        while (m_State != UnitState.Death)
        {
            for (int var_i = 0; var_i < GameMgr.Instance._WaveMgr.List_Enemy.Count; var_i++)
            {
                if (Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._WaveMgr.List_Enemy[var_i].m_Tf.position) < 3.5f && GameMgr.Instance._WaveMgr.List_Enemy[var_i].m_Buff != null)
                {
                    GameMgr.Instance._WaveMgr.List_Enemy[var_i].m_Buff.BuffSet(BuffIdx.AtkUp, 5f, 5f);
                    GameMgr.Instance._WaveMgr.List_Enemy[var_i].m_Buff.BuffSet(BuffIdx.SpdUp, 0.1f, 5f);
                    GameMgr.Instance._WaveMgr.List_Enemy[var_i].m_HealEffect.PowerEffectActive();
                }
            }

            yield return Timing.WaitForSeconds(8f);
        }
    }

    /// <summary>
    /// Does nothing while dead or stunned. Velocity is m_MoveSpeed times the buff speed factor,
    /// negative right of x = 0. For example, speed 1.5 and factor 1.1 at x = 4 give (-1.65, 0).
    /// flipX is set for units on the right.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            // Stops a pending attack check and the old move loop so that loop and the new one do
            // not run together.
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? true : false;

            m_SpineAni.AnimationState.SetAnimation(0, "run2", true);

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    /// <summary>
    /// Rebuilds the move loop with the current speed factor, but only while walking. Unlike
    /// MoveSet, it leaves the animation and the state unchanged.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? true : false;

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    /// <summary>
    /// Empty override, so a stun request leaves this unit's state and movement unchanged.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {

    }

    /// <summary>
    /// Faces the first target found, checking the first unit in range, then the wall, then the
    /// building. With none of these, facing stays as it was. Starting the attack animation fires
    /// its Start event, which leads to StartEvent.
    /// </summary>
    public override void AttackSet()
    {
        if(m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Attack;

            if (m_AttackRange2.List_AttackUnit.Count != 0)
            {
                m_SpineAni.skeleton.flipX = m_AttackRange2.List_AttackUnit[0].m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
            }

            m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
        }
    }

    /// <summary>
    /// Any unit entering range triggers an attack, and the unit passed in is not used.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        AttackSet();
    }

    /// <summary>
    /// Positive values heal and negative values damage. The m_HP &gt; 0 guard makes a killing blow
    /// run the death branch only once.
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
                // HealDbuff cancels the whole heal, and no heal number is shown.
                if (m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    value = 0;
                }
                else
                {
                    m_UnitHeal.ActiveDmg(value);
                }
            }

            // HP is capped at the maximum but can go below zero. For example, 10 HP taking -15
            // becomes -5, the bar shows 0 and the unit dies.
            m_HP += value;

            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            if (m_HP > 0)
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

            // The unit leaves List_Enemy at once, so the aura loop and other list readers skip it.
            // The object only returns to the pool after UnitDeathC's wait.
            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;

                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Clears buffs and effects, pays gold, disables both colliders and fades over 0.5 seconds.
    /// After 2 seconds it returns the object to Pool_Enemy6, runs the reward check and counts the
    /// kill.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        m_Box2d.enabled = false;
        m_AttackRange2.m_BoxCollider.enabled = false;

        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);

        GameMgr.Instance._WaveMgr.Pool_Enemy6.AddObj(gameObject);

        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Runs on every animation start but acts only in attack state. With a unit, wall or building
    /// still present it schedules AttackCheck after m_AtkDelay, otherwise it goes back to walking.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (m_AttackRange2.List_AttackUnit.Count != 0 || m_Wall != null || m_Building != null)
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
    /// Plays the swing sound, refreshes the range list, then hits every unit in range, or else the
    /// wall, or else the building, and shows the effect when something was hit.
    /// </summary>
    public override void AttackCheck()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(148);

        if (m_State == UnitState.Death)
        {
            return;
        }

        m_AttackRange2.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_AttackRange2.List_AttackUnit.Count != 0)
            {
                int num = m_AttackRange2.List_AttackUnit.Count;
                int var_count = 0;
                // Runs as many times as the list held at the start. The index advances only when
                // BeAttacked returns false, so after a true result the next pass calls the same
                // index again.
                for (int var_i = 0; var_i < num; var_i++)
                {
                    if (var_count < m_AttackRange2.List_AttackUnit.Count)
                    {
                        if (!m_AttackRange2.List_AttackUnit[var_count].BeAttacked(this))
                        {
                            var_count++;
                        }
                    }
                    else
                    {
                        Log_Controller.Log("Error : 족킹 공격 체크 바람...");
                    }
                }
                Timing.RunCoroutine(EffectC());
            }
            else if (m_Wall != null)
            {
                m_Wall.BeAttacked(this);
                Timing.RunCoroutine(EffectC());
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
                Timing.RunCoroutine(EffectC());
            }
        }
    }

    /// <summary>
    /// Places the effect 1.7 units to the left when flipX is set, to the right otherwise, and shows
    /// it for 1.1 seconds.
    /// </summary>
    IEnumerator<float> EffectC()
    {
        Tf_AtkEffect.position = new Vector3(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? -1.7f : 1.7f), Tf_AtkEffect.position.y, Tf_AtkEffect.position.z);
        Tf_AtkEffect.gameObject.SetActive(true);

        yield return Timing.WaitForSeconds(1.1f);

        Tf_AtkEffect.gameObject.SetActive(false);
    }

    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }

    /// <summary>
    /// Acts only while attacking. With no wall or building it walks when the range list is empty
    /// and attacks again otherwise. With a wall or building it always attacks again.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange2.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Wall == null && m_Building == null)
            {
                if (m_AttackRange2.List_AttackUnit.Count == 0)
                {
                    MoveSet();
                }
                else if (m_AttackRange2.List_AttackUnit.Count != 0)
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
    /// Spine raises Complete at the end of each loop of a looping animation, so this runs during
    /// run2 as well. RangeOutAlarm ignores it unless the unit is attacking.
    /// </summary>
    public override void CompleteEvent()
    {
        RangeOutAlarm();
    }

    /// <summary>
    /// Also stops the move loop that MoveSet starts.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Stops each coroutine handle this unit may hold, including the aura, so none keeps running
    /// after the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corBuff);
    }
}
