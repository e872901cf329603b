/*
 * Runs a pooled shield enemy that appears after a random stagger, walks toward x = 0 and attacks
 * whatever enters its range, with its ShieldRange2 turned to match the way it faces. AttackSet
 * plays a one-shot attack, its Spine start event runs AttackCheckC, and its complete event calls
 * RangeOutAlarm to choose a target again or walk on. Stuns pass through StunSetC, which puts back
 * the saved state afterwards, and SetHP handles damage, heals and the return to the pool.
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

public class Enemy_WeaselShield : GameUnit
{
    [Header("-----------STAT----------")]
        [SerializeField] float m_AtkDelay;
        [SerializeField] ShieldRange2 m_Shield;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // A random 0–3 s is added to the delay so units spawned together enter at different times.
        yield return Timing.WaitForSeconds(time + Random.Range(0.0f,3.0f));
        m_State = UnitState.Walk;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index,m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1,1,1,1));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0,1.2f,-1.6f);
        m_Shield.ShieldRangeSet(this);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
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
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    /// <summary>
    /// The buff display is shifted to -0.2 for units right of x = 0 and to +0.2 otherwise, keeping
    /// its current y.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f,m_Buff.Tf.localPosition.y,0);
        }else{
            m_Buff.Tf.localPosition = new Vector3(0.2f,m_Buff.Tf.localPosition.y,0);
        }
    }
    
    public override void MoveSet()
    {
        // Blocked while stunned, so walking cannot override a stun; StunSetC calls it again when
        // the stun ends.
        if(!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.timeScale = 1f;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x > 0 ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
            // The shield is turned to match the walking direction each time movement restarts.
            m_Shield.DirectionSet(!m_SpineAni.skeleton.flipX);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) *-1 : (m_MoveSpeed * m_Buff.GetSpdValue()),0),1, ref obj);
        }
    }
    public override void MoveReCall()
    {
        if(!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x > 0 ? false : true;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) *-1 : (m_MoveSpeed * m_Buff.GetSpdValue()),0),1, ref obj);
        }
    }

    /// <summary>
    /// A new stun is ignored while one is running, for an Enemy6 index, or after death.
    /// </summary>
    public override void StunSet(float time,GameUnit _unit)
    {
        if(!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            Timing.RunCoroutine(StunSetC(time,_unit));
        }
    }
    IEnumerator<float> StunSetC(float time,GameUnit _unit)
    {
        // State and height are saved first so both can be put back when the stun ends.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet can change time through the ref. When it returns false, a stun effect is
        // shown above the unit for that time.
        bool arrow = EnemyStunSet(ref time);
        
        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect
            (new Vector3(m_Tf.position.x,m_Tf.position.y + 1,-2),time);
        }
        yield return Timing.WaitForSeconds(time);
        StunCheck = false;
        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1f;
        }
        // A unit killed during the stun stays dead; otherwise it returns to the state it had when
        // stunned.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        // In the arrow case, movement is stopped and the y saved at the start is restored.
        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x,ypos,m_Tf.position.z);
        }
        // An attack resumes its paused _corHandle. A walker walks again, or attacks a target that
        // arrived during the stun.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
            {
                MoveSet();
            }else{
                AttackSet();
            }
        }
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
            // The shield is turned toward the target as well.
            m_Shield.AttackSet(!m_SpineAni.skeleton.flipX);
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
    /// Negative values are damage and positive values heals, zeroed under HealDbuff. HP is capped
    /// only at m_MaxHP, so any result at or below 0 starts the death branch, and the first check
    /// stops later calls from running it again.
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
            if(value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red,1);
            }
            
            if(m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    /// <summary>
    /// Ends any stun effect and disables the shield collider before fading. After 2 s the object
    /// goes back to the shield pool and the kill is counted.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if(m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_Shield.m_collider.enabled = false;
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(300);
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_WeaselShield.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    
    /// <summary>
    /// With no m_EndCheck gate, every animation start while attacking runs AttackCheckC, or walks
    /// on if the target is gone.
    /// </summary>
    public void StartEvent()
    {
        if(m_State == UnitState.Attack)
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
    /// The swing sound plays at 0.5 s and the hit lands at m_AtkDelay. For m_AtkDelay 1.5, that is
    /// 0.5 s and then 1 s more.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        GameMgr.Instance._SfxMgr.PlaySfx(299);
        yield return Timing.WaitForSeconds(m_AtkDelay - 0.5f);
        AttackCheck();
    }
    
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
    /// <summary>
    /// Each finished animation while alive checks targets again, which replays the attack and keeps
    /// the loop running.
    /// </summary>
    public override void CompleteEvent()
    {
        if(m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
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
