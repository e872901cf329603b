/*
 * Drives a ranged enemy that ignores stuns and carries its own floating HP bar, walking toward x =
 * 0 and firing volleys at targets in range. ShowEvent creates or resets the HP bar, hides the unit
 * for a random delay, places it at a wave ready position and starts it walking; Update keeps the
 * bar 1.4 above the unit. An attack cycle comes from AttackSet's one-shot animation: its Start
 * event launches AttackCheckC, which fires four volleys of three balls, and its Complete event
 * calls RangeOutAlarm to attack again or walk. A lethal SetHP hides the bar and runs UnitDeathC,
 * which returns the unit to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy_DeathSpitter : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float m_AtkDelay;
    /// <summary>
    /// Holds the last target position, so balls thrown after the target is gone still have a
    /// destination.
    /// </summary>
    private Vector3 Pos_EnemySave;

    /// <summary>
    /// Floating HP bar, created on the first spawn and kept for later reuses of this pooled object.
    /// </summary>
    private EnemyHP m_EnemyHP;
    /// <summary>
    /// A reused buffer for the bar position, refilled with Set.
    /// </summary>
    private Vector3 Pos_HPUI = new Vector3();

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    /// <summary>
    /// Moves the bar only while it is active; SetHP turns it off on death.
    /// </summary>
    private void Update()
    {
        if (m_EnemyHP != null)
        {
            if (m_EnemyHP.gameObject.activeSelf)
            {
                Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.4f, 0);
                m_EnemyHP.PosUpdate(Pos_HPUI);
            }
        }
    }
    IEnumerator<float> ShowEventC(float time)
    {
        // The bar is created once under the UI canvas, and later spawns only re-initialize it to
        // m_MaxHP.
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.4f, 0);
            var _ui = UnityEngine.Object.Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity,
                GameMgr.Instance._UCanvsMgr.Tf) as EnemyHP;
            m_EnemyHP = _ui;
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        gameObject.SetActive(false);
        // The unit stays hidden for the given time plus a random 0 to 3 s stagger.
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        BuffInit();

        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);

        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Handlers are attached once per instance because the pooled object runs ShowEvent again
        // on each reuse.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (a) =>
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += (a) =>
            {
                CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// No buff icon offset is applied for this unit.
    /// </summary>
    void BuffSet()
    {

    }
    /// <summary>
    /// Unlike MoveSet on stun-capable units, this has no StunCheck guard. CurRight ends up equal to
    /// x &gt; 0 whatever IsRight is. Velocity is speed times the buff multiplier, negative on the
    /// right side so the unit heads toward x = 0.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = (IsRight) ? m_Tf.position.x > 0f : (m_Tf.position.x > 0f) == false;
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 :
                m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }

    /// <summary>
    /// Restarts only the mover while walking, picking up a changed speed multiplier without
    /// touching the run animation.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = (IsRight) ? m_Tf.position.x > 0f : (m_Tf.position.x > 0f) == false;
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 :
                m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
        }
    }

    /// <summary>
    /// Stuns have no effect on this unit.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    { }

    /// <summary>
    /// Here flipX is true when the target is left of the unit. Facing uses the order enemy, wall,
    /// building, while ThrowSpear aims in the order enemy, building, wall.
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
                m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x < m_Tf.position.x) ? true : false;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = (m_Wall.m_Tf.position.x < m_Tf.position.x) ? true : false;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = (m_Building.m_Tf.position.x < m_Tf.position.x) ? true : false;
            }
            CurRight = (IsRight) ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;


            // The Start and Complete events of this one-shot animation drive AttackCheckC and
            // RangeOutAlarm.
            m_SpineAni.AnimationState.SetAnimation(0, "Attack", false);
        }
    }

    /// <summary>
    /// A new unit is taken only when no enemy is held; the attack restarts either way.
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
    /// Applies the same damage, heal and cap rules as other enemies, and also updates the floating
    /// bar: it shows the capped HP, or 0 once HP reaches 0 or below.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death)
        {
            if (m_HP > 0)
            {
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

                if (m_HP > 0)
                {
                    m_EnemyHP.UpdateHP(m_HP);
                }
                else
                {
                    m_EnemyHP.UpdateHP(0f);
                }

                if (value < 0)
                {
                    if (m_HP > 0)
                    {
                        HitBlink(ColorType.Red);
                    }
                }

                if (m_HP <= 0)
                {
                    GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                    // The bar is hidden at once, which also stops Update from moving it.
                    m_EnemyHP.gameObject.SetActive(false);
                    m_State = UnitState.Death;

                    Timing.KillCoroutines(_corHandle);
                    Timing.KillCoroutines(_corMove);
                    Timing.KillCoroutines(_corBlink);

                    Timing.RunCoroutine(UnitDeathC());
                }
            }
        }
    }

    /// <summary>
    /// Clears buffs, effects and collisions, grants gold and plays the Death1 sound, then returns
    /// the object to the DeathSpitter pool after 2 s; there is no stun effect or shield to clear.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxIndex.Enemy_Death1);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_DeathSpitter.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Runs on every animation start but acts only while attacking: it starts the volley timer if a
    /// target remains and walks otherwise.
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

    /// <summary>
    /// After m_AtkDelay it fires four volleys of three balls, 0.4 s apart with no wait after the
    /// last, so the last volley comes at m_AtkDelay + 1.2 s. Only the first volley checks for a
    /// target; with none, it calls RangeOutAlarm and i = 10 ends the loop, after its shot sound has
    /// played. Later volleys fire even without a target, aimed at Pos_EnemySave. AttackSet kills
    /// this handle, so a replayed attack cancels pending volleys.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(m_AtkDelay);
        for (int i = 0; i < 4; i++)
        {
            GameMgr.Instance._SfxMgr.PlaySfx((int)SfxIndex.Enemy_Shot);
            if (i == 0)
            {
                if (m_Enemy != null || m_Building != null || m_Wall != null)
                {
                    for (int a = 0; a < 3; a++)
                    {
                        ThrowSpear();
                    }
                    yield return Timing.WaitForSeconds(0.4f);
                }
                else
                {
                    RangeOutAlarm();
                    i = 10;
                }
            }
            else
            {
                for (int a = 0; a < 3; a++)
                {
                    ThrowSpear();
                }
                if (i != 3)
                {
                    yield return Timing.WaitForSeconds(0.4f);
                }
            }
        }
    }

    void ThrowSpear()
    {
        var _spear = GameMgr.Instance._PoolMgr.Pool_SpitterBall.GetNextObj().GetComponent<SpitterBall>();
        _spear.SpearSet(this);
        // Each ball spawns 0.1 ahead in the facing direction (left when flipX is set) and 0.1
        // above the unit.
        _spear.Tf.position = new Vector3(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? -0.1f : 0.1f), m_Tf.position.y + 0.1f, -0.1f);
        // Each live target's position is saved before the throw, so later throws can reuse it.
        if (m_Enemy != null)
        {
            Pos_EnemySave = m_Enemy.m_Tf.position;
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, m_Tf.position, m_Enemy.m_Tf.position);
        }
        else if(m_Building != null)
        {
            Pos_EnemySave = m_Building.m_Tf.position;
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, m_Tf.position, m_Building.m_Tf.position);
        }
        else if(m_Wall != null)
        {
            Pos_EnemySave = m_Wall.m_Tf.position;
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, m_Tf.position, m_Wall.m_Tf.position);
        }
        else
        {
            // With no target left, the ball flies to the last saved position.
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, m_Tf.position, Pos_EnemySave);
        }
    }

    /// <summary>
    /// Reached when an animation completes. In the attack state it keeps attacking a held enemy,
    /// takes the first unit in range, attacks a wall or building, or walks on when nothing is left.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0)
                {
                    if (m_Wall == null && m_Building == null)
                    {
                        MoveSet();
                    }
                    else
                    {
                        AttackSet();
                    }
                }
                else
                {
                    if (m_AttackRange.List_AttackUnit.Count != 0)
                    {
                        m_Enemy = m_AttackRange.List_AttackUnit[0];
                        AttackSet();
                    }
                    else if (m_Wall != null || m_Building != null)
                    {
                        AttackSet();
                    }
                }
            }
            else
            {
                AttackSet();
            }

        }
    }

    /// <summary>
    /// Spine fires Complete on each loop of the run animation too, so this also runs while walking.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops the unit through the base class and also kills the movement coroutine.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Kills every coroutine handle so none keeps running against a destroyed object.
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
