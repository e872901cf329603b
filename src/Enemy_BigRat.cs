/*
 * Runs a large rat enemy that appears after a random delay, walks horizontally toward x = 0 and
 * melee-attacks a unit, wall or building, with splash damage on nearby units. ShowEvent starts
 * ShowEventC, which sets up a floating HP bar, places the rat and hooks the Spine animation Start
 * and Complete events. When an attack animation starts, AttackCheckC runs, waits m_AtkDelay and
 * then calls AttackCheck, which deals the damage. When the animation completes, RangeOutAlarm
 * either replays the attack or sends the rat walking again. Walking and attacking share _corHandle
 * and _corMove, so each state change kills both before it starts new work.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_BigRat : GameUnit
{
    #region[스탯]

    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;
    /// <summary>
    /// Seconds between the start of the attack animation and the hit that AttackCheck applies.
    /// </summary>
    [SerializeField] float m_AtkDelay;
    #endregion
    public Enemy_BigRat()
    {
    }

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = MEC.Timing.RunCoroutine(ShowEventC(time));
    }

    /// <summary>
    /// Created on the first spawn and reused on later spawns; Update keeps it 2.5 units above the
    /// rat while the bar is active.
    /// </summary>
    private EnemyHP m_EnemyHP;
    /// <summary>
    /// Reused through Set each frame rather than allocated again.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3();
    void Update()
    {
        // ReferenceEquals only checks whether the bar has been assigned, and skips Unity's
        // overloaded null comparison.
        if (!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 2.5f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    IEnumerator<float> ShowEventC(float time)
    {
        // The first spawn instantiates the bar under the UI canvas. A pooled rat that spawns again
        // only resets its bar to m_MaxHP.
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 2.5f, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }
        // The rat stays hidden during the delay. For example, with time = 2 it appears after 2 to
        // 5 seconds, once it has been placed at its ready position.
        gameObject.SetActive(false);
        yield return MEC.Timing.WaitForSeconds(time + Random.Range(0, 3f));
        m_State = UnitState.Walk;
        BuffInit();

        // The side the rat is on picks its ready position: a positive x passes true.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0 ? true : false);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;
        // The heal effect is mirrored by side: +0.2 when x is positive, −0.2 otherwise.
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0 ? 0.2f : -0.2f, 0.3f, -1.6f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The Spine handlers are added only once. Without this guard, a pooled rat that spawns
        // again would run StartEvent and CompleteEvent once for each extra subscription.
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
        // Puts the buff icon 0.2 toward x = 0, so a rat at positive x gets −0.2.
        if (m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        else m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
    }
    public override void MoveSet()
    {
        // A dead rat never resumes walking.
        if (m_State.Equals(UnitState.Death)) return;
        m_SpineAni.timeScale = 1;
        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;
        // With IsRight true, a rat at x = 3 gets flipX true, and a rat at x = −3 gets false.
        // CurRight is then derived from that flip.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Velocity worked example: with m_MoveSpeed 1.5, a speed buff of 1.2 and x = 3, the vector
        // is (−1.8, 0); at x = −3 it is (1.8, 0).
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue() * 1, 0), 1.0f, ref obj);

    }

    public override void MoveReCall()
    {
        // Only a walking rat is re-routed. Unlike MoveSet, this keeps the current animation and
        // only rebuilds the movement loop with the current speed buff.
        if (m_State != UnitState.Walk) return;

        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1.0f, ref obj);

    }

    /// <summary>
    /// Stuns have no effect on this enemy, because the override is empty.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {

    }
    public override void AttackSet()
    {
        // A rat that is dead or being pushed does not start an attack.
        if (m_State.Equals(UnitState.Death) || m_State.Equals(UnitState.Push)) return;
        MEC.Timing.KillCoroutines(_corHandle);
        MEC.Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        // Facing follows the first target found, in the order enemy, wall, building. flipX is true
        // when that target lies to the left. With no target, the facing stays as it was.
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
        }
        else if (m_Wall != null)
        {
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
        }
        else if (m_Building != null)
        {
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
        }
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        // The animation does not loop, so its Complete event reaches CompleteEvent and
        // RangeOutAlarm, which decide what happens next.
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
    }
    public override void RangeAlarm(GameUnit _unit)
    {
        // A target already held is kept; the new unit only fills an empty slot.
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
            // Under HealDbuff, a heal becomes 0, so no heal popup appears and HP does not change.
            if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else value = 0;
        }

        m_HP += value;

        // Heals are capped: with m_MaxHP 100 and m_HP 95, a value of +10 gives 100.
        if (m_MaxHP < m_HP) { m_HP = m_MaxHP; }

        // The bar never goes below 0: a hit of −15 on 10 HP leaves m_HP at −5 and the bar at 0.
        if (m_HP > 0) m_EnemyHP.UpdateHP(m_HP);
        else m_EnemyHP.UpdateHP(0);

        if (value < 0 && m_HP > 0)
        {
            HitBlink(ColorType.Red);
        }
        if (m_HP <= 0)
        {
            // The rat leaves the wave's enemy list at once, while the return to the pool waits in
            // UnitDeathC.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_EnemyHP.gameObject.SetActive(false);
            m_State = UnitState.Death;
            MEC.Timing.KillCoroutines(_corHandle);
            MEC.Timing.KillCoroutines(_corMove);
            MEC.Timing.KillCoroutines(_corBlink);
            MEC.Timing.RunCoroutine(UnitDeathC());
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(137);
        // Freezing the animation holds the current pose while the 0.5 second fade runs.
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        // After 2 seconds the object goes back to Pool_BigRat, rewards are checked and the kill
        // count goes up.
        yield return MEC.Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_BigRat.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            // The hit is scheduled only while some target exists; otherwise the rat walks again.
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

    public override void AttackCheck()
    {
        if (m_State.Equals(UnitState.Death)) return;
        // Refreshes the range list first, then fills an empty target from the first unit in range.
        m_AttackRange.RangeOutCheck();
        if (m_Enemy == null && m_AttackRange.List_AttackUnit.Count != 0)
        {
            m_Enemy = m_AttackRange.List_AttackUnit[0];
        }
        if (m_State == UnitState.Attack) // 공격상태 아니라면 공격판정안함.
            if (m_Enemy != null)
            {
                // Splash: up to five other units within 0.3 on x of the main target are struck.
                // When BeAttacked returns true, i steps back so the same index is checked again.
                // Otherwise that unit is stunned for 0.3 seconds.
                for (int indexCount = 0, i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count && indexCount < 5 && m_Enemy != null; i++)
                {
                    if (m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[i] &&
                    Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 0.3f)
                    {
                        indexCount++;
                        if (GameMgr.Instance._PoolMgr.List_OurUnit[i].BeAttacked(this)) i--;
                        else GameMgr.Instance._PoolMgr.List_OurUnit[i].StunSet(0.3f, this);
                    }
                }
                // The main target is struck last, and it is stunned for 0.3 seconds when
                // BeAttacked returns false.
                if (m_Enemy && !m_Enemy.BeAttacked(this))
                {
                    m_Enemy.StunSet(0.3f, this);
                }

                // If the target is the range's m_RunUnit, both are cleared, so the next
                // RangeOutAlarm picks a new target.
                if (m_AttackRange.m_RunUnit != null && m_Enemy != null && m_Enemy == m_AttackRange.m_RunUnit)
                {
                    m_Enemy = null;
                    m_AttackRange.m_RunUnit = null;
                }

            }
            else if (m_Wall != null)
            {
                // A wall or building is hit only when there is no unit target.
                m_Wall.BeAttacked(this);
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
    }

    IEnumerator<float> AttackCheckC()
    {
        // The sound plays when the swing starts; the damage follows after m_AtkDelay.
        GameMgr.Instance._SfxMgr.PlaySfx(136);
        yield return MEC.Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack)) // 공격범위 내 탐색
        {
            // With no unit target, the order is: nothing at all means walk; a unit in range
            // becomes the target; otherwise attack the wall or building.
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
        // Animation completions after death are ignored, so a fading rat does not re-target.
        if (m_State.Equals(UnitState.Death)) { return; }
        RangeOutAlarm();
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
