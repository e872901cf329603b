/*
 * Runs one of a pair of twin enemies. It walks toward x = 0 and attacks the unit, wall or building
 * in its range, and it keeps a floating HP bar that Update holds above it. ShowEventC respawns it
 * from the pool and registers it with the wave manager as m_DL_TwinB. Spine Start events drive
 * hits through StartEvent, and Complete events pick targets again through RangeOutAlarm. On death,
 * SetHP enrages TwinA if it is still alive and runs UnitDeathC, which returns the object to its
 * pool. While m_Rage is set, animation runs twice as fast, the move argument and the hit delay are
 * halved, and a separate attack animation plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;
using Spine;

public class Enemy_D_LizardTwinB : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay;
    /// <summary>
    /// Base speed, copied into m_MoveSpeed on every spawn before MoveSet uses it.
    /// </summary>
    [SerializeField] private float m_Speed;
    /// <summary>
    /// Created on the first spawn only and reused with Init on later pooled spawns.
    /// </summary>
    EnemyHP m_EnemyHP;
    /// <summary>
    /// Public, so other code can set it; ShowEventC clears it on every spawn.
    /// </summary>
    [HideInInspector] public bool m_Rage;

    /// <summary>
    /// Scratch position for the HP bar, refilled with Set before each use.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3();

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // Kept in _corHandle, the same handle that MoveSet and AttackSet kill before starting new
        // work.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    void Update()
    {
        // ReferenceEquals tests only the C# reference, not Unity's destroyed-object equality; the
        // bar sits 1.8 units above the unit.
        if (!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.8f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }
    IEnumerator<float> ShowEventC(float time)
    {
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.8f, 0);
            // The bar is parented under the UI canvas manager's transform, not under this unit, so
            // Update has to move it by hand.
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI,
                Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }
        // Hidden for the spawn delay, then shown again once every field has been reset.
        gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(time);
        m_Rage = false;
        m_SpineAni.timeScale = 1;
        m_State = UnitState.Walk;
        BuffInit();
        // The side it starts on (x > 0 or not) picks which ready position the wave manager
        // returns.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, (m_Tf.position.x > 0));
        // Lets the wave manager reach this unit as twin B.
        GameMgr.Instance._WaveMgr.m_DL_TwinB = this;
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        // Restores the normal skin after CompleteEvent swapped in "angry"; SetSlotsToSetupPose and
        // Apply make the new attachments show at once.
        m_SpineAni.skeleton.SetSkin("baisc");
        m_SpineAni.skeleton.SetSlotsToSetupPose();
        m_SpineAni.AnimationState.Apply(m_SpineAni.skeleton);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = m_Speed;
        // The heal effect is mirrored by side, at +0.2 on the right and -0.2 on the left.
        m_HealEffect.transform.localPosition = new Vector3((m_Tf.position.x > 0) ? 0.2f : -0.2f, 0.3f, -1.6f);
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Pooled objects run ShowEventC again on reuse; without this flag each respawn would add
        // another handler and fire StartEvent and CompleteEvent more than once.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (Spine.TrackEntry a) => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += (Spine.TrackEntry a) => { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();
        // Passes the unit kind cast to int, minus one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// Puts the buff icon 0.2 toward the centre: -0.2 for units right of x = 0, +0.2 otherwise.
    /// </summary>
    void BuffSet()
    {
        if(m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Example: x = 3, m_MoveSpeed = 2, GetSpdValue = 1.5 gives velocity (-3, 0). A unit at x = -3
    /// gets (+3, 0). Rage passes 0.5 instead of 1 as the second argument and doubles timeScale.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_SpineAni.timeScale = (!m_Rage) ? 1f : 2f;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            // With IsRight set, the skeleton flips when the unit is right of x = 0; otherwise the
            // reverse. CurRight is then derived from that flip.
            m_SpineAni.skeleton.flipX = (IsRight) ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0f);
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop((new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1f : m_MoveSpeed * m_Buff.GetSpdValue() * 1f, 0f)), 1f * ((!m_Rage) ? 1f : 0.5f), ref obj);
        }
    }
    /// <summary>
    /// Rebuilds only the move coroutine so a new speed value takes effect. It acts only while
    /// walking, and it neither restarts the run animation nor changes state.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State == UnitState.Walk)
        {
            m_SpineAni.timeScale = (!m_Rage) ? 1f : 2f;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = (IsRight) ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0f);
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop((new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f)), 1f * ((!m_Rage) ? 1f : 0.5f), ref obj);
        }
    }

    /// <summary>
    /// Empty on purpose in effect: this unit ignores every stun.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {

    }
    /// <summary>
    /// Refused in Death and in Push, the rage transition. The facing target is chosen in order
    /// enemy, wall, building. flipX is true when the target is at or right of this unit. The
    /// animation does not loop: its Start runs AttackCheckC, and its Complete calls RangeOutAlarm,
    /// which calls AttackSet again.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.timeScale = (!m_Rage) ? 1f : 2f;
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
            if(!m_Rage)
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            else
                m_SpineAni.AnimationState.SetAnimation(0, "angry_attack", false);
        }
    }

    /// <summary>
    /// Push blocks AttackSet. The "angry" animation's Start runs RageAttackCheckC, and its Complete
    /// swaps in the angry skin and sets Attack.
    /// </summary>
    public void RageMode()
    {
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Push;
        m_SpineAni.AnimationState.SetAnimation(0, "angry", false);
    }

    /// <summary>
    /// Keeps the current target if one exists and adds no second one.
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
    /// A negative value is damage and a positive one is a heal. A heal under HealDbuff becomes 0.
    /// Example: HP 50 of 60 with +20 gives 70, clamped to 60. The m_HP &gt; 0 guard ignores calls
    /// made after death.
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
                if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            // The bar never shows below 0, even when the hit overshoots.
            if (m_HP > 0)
                m_EnemyHP.UpdateHP(m_HP);
            else
                m_EnemyHP.UpdateHP(0);
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red);
            }
            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                // If its twin is still alive, the death enrages it through its public m_Rage and
                // RageMode.
                if(GameMgr.Instance._WaveMgr.m_DL_TwinA != null)
                {
                    if(!GameMgr.Instance._WaveMgr.m_DL_TwinA.m_State.Equals(UnitState.Death))
                    {
                        GameMgr.Instance._WaveMgr.m_DL_TwinA.m_Rage = true;
                        GameMgr.Instance._WaveMgr.m_DL_TwinA.RageMode();
                    }
                }
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// timeScale 0 freezes the pose while the 0.5 s fade runs. After 2 s the object returns to its
    /// pool, and only then is the kill counted.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(285);
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_LizardTwinB.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Fires on every animation start, the run loop included, but acts only in Attack or Push. An
    /// attack that starts with no target turns back into walking.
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
        if(m_State.Equals(UnitState.Push))
        {
            _corHandle = Timing.RunCoroutine(RageAttackCheckC());
        }
    }
    /// <summary>
    /// The rage hit lands 1.3 s after the angry animation starts, while the state is still Push, so
    /// AttackCheck still accepts it.
    /// </summary>
    IEnumerator<float> RageAttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(286);
        yield return Timing.WaitForSeconds(1.3f);
        AttackCheck();
    }

    public override void AttackCheck()
    {
        if (m_State.Equals(UnitState.Death))
            return;

        // Refreshes the range lists before the first listed unit is used as a fallback target.
        m_AttackRange.RangeOutCheck();

        if (m_Enemy == null && m_AttackRange.List_AttackUnit.Count != 0)
        {
            m_Enemy = m_AttackRange.List_AttackUnit[0];
        }

        if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Push))
        {
            if (m_Enemy != null)
            {
                // Splash: up to five other units in List_OurUnit within 0.3 on x of the target are
                // hit. A counts each hit. When BeAttacked returns true, b is stepped back so the
                // same index is read again in case the list shifted. Otherwise the unit is stunned
                // for 0.3 s.
                for (int a = 0, b = 0; b < GameMgr.Instance._PoolMgr.List_OurUnit.Count; b++)
                {
                    if (a >= 5 || m_Enemy == null)
                        break;
                    if (m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[b])
                    {
                        if (Func.Instance.DistanceX(m_Enemy.m_Tf.position,
                            GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position) < 0.3f)
                        {
                            ++a;
                            if(GameMgr.Instance._PoolMgr.List_OurUnit[b].BeAttacked(this))
                                --b;
                            else
                                GameMgr.Instance._PoolMgr.List_OurUnit[b].StunSet(0.3f, this);
                        }
                    }
                }
                if (m_Enemy != null)
                {
                    if (!(m_Enemy.BeAttacked(this)))
                        m_Enemy.StunSet(0.3f, this);
                }
                // A main target that is the range's m_RunUnit is dropped, so the next
                // RangeOutAlarm picks another.
                if (m_AttackRange.m_RunUnit != null && m_Enemy != null)
                {
                    if (m_Enemy == m_AttackRange.m_RunUnit)
                    {
                        m_Enemy = null;
                        m_AttackRange.m_RunUnit = null;
                    }
                }
            }
            else if (m_Wall != null)
            {
                m_Wall.BeAttacked(this);
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
        }
    }

    IEnumerator<float> AttackCheckC()
    {
        // The int overload excludes the upper bound, so this plays 283 or 284. Rage halves the
        // delay, for example 0.6 s to 0.3 s.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(283, 285));
        yield return Timing.WaitForSeconds(m_AtkDelay * ((!m_Rage) ? 1f : 0.5f));
        AttackCheck();
    }
    
    /// <summary>
    /// Acts only while attacking. With no enemy and nothing else in range it walks again. Otherwise
    /// it takes the first listed unit, or falls back to the wall or building.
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
                else if(m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Wall != null || m_Building != null)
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
        // End of the angry animation: the rage skin stays on until the next ShowEventC, and
        // RangeOutAlarm below then starts the raged attacks.
        if (m_State.Equals(UnitState.Push))
        {
            m_SpineAni.skeleton.SetSkin("angry");
            m_SpineAni.skeleton.SetSlotsToSetupPose();
            m_SpineAni.AnimationState.Apply(m_SpineAni.skeleton);
            m_State = UnitState.Attack;
        }
        if (!m_State.Equals(UnitState.Death))
            RangeOutAlarm();
    }
    /// <summary>
    /// Stops every stored coroutine handle so none runs against the destroyed object.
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
