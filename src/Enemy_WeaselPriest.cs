/*
 * Runs a pooled enemy that appears after a delay, walks toward x = 0 for 3 s, stops to cast two
 * area buffs on nearby enemies, and only then walks and attacks. ShowEventC resets the reused
 * instance and starts StartActionC. During that buff phase the attack-range collider stays off and
 * m_EndCheck stays false, so the Spine start and complete callbacks do nothing. After that,
 * animation events drive an attack loop: AttackSet plays "attack", its start event runs
 * AttackCheckC, and its complete event calls RangeOutAlarm to pick a target again or walk on.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MEC;
using DG.Tweening;
using Spine.Unity;
using Spine;
using Event = Spine.Event;
using information;
using TMPro;
using MEC;
using BulletProOCT;

public class Enemy_WeaselPriest : GameUnit
{
    [Header("-----------STAT----------")]
        [SerializeField] float MoveSpeed;
        [SerializeField] float m_AtkDelay;
    
    Vector3 Pos_HPUI = new Vector3();
    private CoroutineHandle _corBuff;
    private EnemyHP m_EnemyHP;
    int m_HealCheck;
    /// <summary>
    /// Stays false for the whole buff phase, so StartEvent and CompleteEvent ignore animation
    /// events until StartActionC sets it after the second cast.
    /// </summary>
    bool m_EndCheck;
    /// <summary>
    /// The HP bar is a separate object under the canvas, so it is moved to the unit's x at a fixed
    /// y of 0.35 every frame. This is skipped before the bar exists and once death has hidden it.
    /// </summary>
    void Update()
    {
        if(!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)    
        {
            Pos_HPUI.Set(m_Tf.position.x, 0.35f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // The bar is created once per instance and reused when the pooled unit returns; Init
        // resets it to full either way.
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, 0.35f, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);   
        }else{
            m_EnemyHP.Init(m_MaxHP);
        }
        yield return Timing.WaitForSeconds(time);
        m_State = UnitState.Walk;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index,m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        m_EndCheck = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1,1,1,1));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;
        m_HealEffect.transform.localPosition = new Vector3(0,1.2f,-1.6f);
        m_HealCheck = 0;
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The handlers are added only once, since the AnimationState survives pooling and each
        // reuse would otherwise stack another StartEvent and CompleteEvent call.
        if(!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate{
                CompleteEvent(); 
            };
        }
        m_AttackRange.m_BoxCollider.enabled = false;
        _corBuff = Timing.RunCoroutine(StartActionC());
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    
    void BuffSet()
    {
    }

    /// <summary>
    /// Total timing is 3 s of walking plus two rounds of 3.3 s, so normal behaviour starts about
    /// 9.6 s after appearing. It runs on _corBuff, which MoveSet and AttackSet do not kill.
    /// </summary>
    IEnumerator<float> StartActionC()
    {
        MoveSet();
        yield return Timing.WaitForSeconds(3);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        for (int a = 0; a < 2; a++)
        {
            if(m_State != UnitState.Death && m_State != UnitState.Push)
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                m_State = UnitState.Attack;
                if (m_Enemy != null)
                {
                    m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
                }else if(m_Wall != null)
                {
                    m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
                }else if(m_Building != null)
                {
                    m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
                }
                CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
                m_HealCheck = 0;
                m_SpineAni.AnimationState.SetAnimation(0, "buff", false);
                // The cast's 2 s delay ends inside the 3.3 s round, so the kill of _corHandle at
                // the start of the next round does not cut it short.
                _corHandle = Timing.RunCoroutine(UsingHealC(true));
                if (a == 0)
                {
                    GameMgr.Instance._SfxMgr.PlaySfx(176);
                }else
                {
                    GameMgr.Instance._SfxMgr.PlaySfx(177);
                }
            }
            yield return Timing.WaitForSeconds(3.3f);
        }
        m_EndCheck = true;
        m_AttackRange.m_BoxCollider.enabled = true;
        MoveSet();
        yield break;
    }
    public override void MoveSet()
    {
        if(!m_State.Equals(UnitState.Death))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x > 0 ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Speed is m_MoveSpeed times the speed buff, negated when x > 0 so the unit heads for
            // the centre. For example, 1.5 × 1.1 gives -1.65 at x = 4 and 1.65 at x = -4.
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) *-1 : (m_MoveSpeed * m_Buff.GetSpdValue()),0),1, ref obj);
        }
    }
    public override void MoveReCall()
    {
        if(m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x > 0 ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) *-1 : (m_MoveSpeed * m_Buff.GetSpdValue()),0),1, ref obj);
        }
    }
    /// <summary>
    /// Left empty, so stuns have no effect on this unit.
    /// </summary>
    public override void StunSet(float time,GameUnit _unit)
    {
    }
    public override void AttackSet()
    {
        if(m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);         
            Timing.KillCoroutines(_corMove);   
            m_State = UnitState.Attack;
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            }else if(m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            }else if(m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
        }
    }
    /// <summary>
    /// After 2 s, each listed enemy within 3.5 horizontal units that has a buff component gets
    /// AtkUp and SpdUp, including the priest itself while it is in List_Enemy. With sfx_check false
    /// it plays sound 176 or 177, because the int Random.Range excludes its upper bound.
    /// </summary>
    IEnumerator<float> UsingHealC(bool sfx_check)
    {
        if (!sfx_check)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(176,178));
        }
        yield return Timing.WaitForSeconds(2);
        for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
        {
            if (Func.Instance.DistanceX(m_Tf.position,GameMgr.Instance._WaveMgr.List_Enemy[a].m_Tf.position) < 3.5f && GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff != null)
            {
                GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.AtkUp,5,300);
                GameMgr.Instance._WaveMgr.List_Enemy[a].m_Buff.BuffSet(BuffIdx.SpdUp,0.1f,300);
                GameMgr.Instance._WaveMgr.List_Enemy[a].m_HealEffect.PowerEffectActive();
            }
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
    /// Negative values are damage and positive values are heals, and a heal under HealDbuff becomes
    /// 0. HP is capped at m_MaxHP but not at 0: 10 HP hit by -15 leaves -5, the bar shows 0 and the
    /// death branch runs.
    /// </summary>
    public override void SetHP(int value)
    {
        if(m_State != UnitState.Death && m_HP > 0)
        {
            if(value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }else
            {
                if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    m_UnitHeal.ActiveDmg(value);
                }else
                {
                    value = 0;
                }
            }
            m_HP += value;
            if(m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            if(m_HP > 0)
            {
                m_EnemyHP.UpdateHP(m_HP);
            }else
            {
                m_EnemyHP.UpdateHP(0);
            }
            
            if(value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red,1);
            }
            
            if(m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBuff);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corBlink);
                // The death coroutine keeps no handle, so the kills above and OnDestroy cannot
                // stop it.
                Timing.RunCoroutine(UnitDeathC());
            }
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
        GameMgr.Instance._SfxMgr.PlaySfx(189);
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_WeaselPriest.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    public void StartEvent()
    {
        if(m_EndCheck && m_State == UnitState.Attack)
        {
            if(m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }else{
                MoveSet();
            }
        }
    }
    public override void AttackCheck()
    {
        base.AttackCheck();
    }
    /// <summary>
    /// The swing sound plays 1.4 s in and the hit lands at m_AtkDelay. With m_AtkDelay 2, that is
    /// the sound at 1.4 s and the hit at 2 s.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(1.4f);
        GameMgr.Instance._SfxMgr.PlaySfx(188);
        yield return Timing.WaitForSeconds(m_AtkDelay - 1.4f);
        AttackCheck();
    }
    /// <summary>
    /// With no enemy, the unit walks on if nothing is left, takes the first unit still in range, or
    /// keeps hitting a wall or building. With an enemy, it attacks again, which replays the
    /// animation and keeps the loop going.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if(m_State == UnitState.Attack)
        { 
            if (m_Enemy == null)
            {
                if(m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                {
                    MoveSet();
                }else if(m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }else if (m_Wall != null || m_Building != null)
                {
                    AttackSet();
                }
            }else
            {
                AttackSet();

            }
        } 
    }
    public override void CompleteEvent()
    {
        if(m_EndCheck && m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }
    /// <summary>
    /// _corBuff is killed as well, so a stopped unit does not resume its buff casts.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corBuff);
    }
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
