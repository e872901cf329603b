/*
 * Drives a pooled melee enemy with the same spawn, walk and attack loop as the weasel thief but
 * without an HP bar or debuff, and with stuns handled. ShowEventC resets the unit after a
 * randomized delay and hooks Spine's Start and Complete events; Complete feeds RangeOutAlarm,
 * which chooses AttackSet or MoveSet, and each attack animation's Start runs the timed hit.
 * StunSetC pauses the loop and afterwards restores the saved state. SetHP applies damage or
 * healing, and at zero UnitDeathC fades the unit and returns it to Pool_D_WeaselWarrior.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy_D_WeaselWarrior : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float       m_AtkDelay;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        // Hidden during a wait of time plus up to 3 random seconds.
        gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));
        m_State = UnitState.Walk;

        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f);

        m_Box2d.enabled = true;
        m_Outline       = false;
        gameObject.SetActive(true);

        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        m_Wall          = null;
        m_Enemy         = null;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Guards against adding the Spine handlers again when a pooled unit is reused.
        if(!m_DelegateCheck){
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start    += (Spine.AnimationState.TrackEntryDelegate)((a) => { StartEvent();    });
            m_SpineAni.AnimationState.Complete += (Spine.AnimationState.TrackEntryDelegate)((a) => { CompleteEvent(); });
        }

        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    private void BuffSet()
    {
        if(m_Tf.position.x > 0f){
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
        else{
            m_Buff.Tf.localPosition = new Vector3( 0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
    }

    public override void MoveSet()
    {
        if(!m_State.Equals(UnitState.Death) && !StunCheck){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State              = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Velocity is negated on the positive side so the unit heads toward x = 0; speed 3
            // with multiplier 1 at x = -5 gives (3, 0).
            _corMove             = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
        }
    }

    public override void MoveReCall()
    {
        // Only from Walk: reapplies the speed multiplier without changing state or animation.
        if(!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove             = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
        }
    }

    public override void StunSet(float time, GameUnit _unit)
    {
        // Ignored if already stunned, if the unit kind is Enemy6, or if dead.
        if(!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // State and y are saved so they can be restored once the stun ends.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;

        // When EnemyStunSet returns false, a stun effect is shown 1 unit above and kept in
        // m_StunEffect so UnitDeathC can end it early.
        bool arrow = EnemyStunSet(ref time);
        if(!arrow){
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);
        StunCheck           = false;
        // A unit that died while stunned keeps timeScale 0 and the Death state.
        if(m_State != UnitState.Death){
            m_SpineAni.timeScale       = 1f;
        }
        m_State             = m_State != UnitState.Death ? _saveState : UnitState.Death;

        // When EnemyStunSet returned true, movement is stopped and y is reset to its value before
        // the stun.
        if(arrow && m_State != UnitState.Death){
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // Attack resumes the paused hit coroutine; Walk walks when nothing is targeted and attacks
        // otherwise.
        if(m_State == UnitState.Attack){
            Timing.ResumeCoroutines(_corHandle);
        }
        else if(m_State == UnitState.Walk){
            if(m_Enemy == null && m_Building == null && m_Wall == null){
                MoveSet();
            }
            else{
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
            m_State              = UnitState.Attack;
            if(m_Enemy != null){
                // Faces the target, priority enemy, wall, building; a target at exactly the same x
                // counts as to the right.
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if(m_Wall != null){
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if(m_Building != null){
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // Keeps an existing target but still restarts the attack animation.
        if(m_Enemy == null){
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        if(m_State != UnitState.Death && m_HP > 0)
        {
            // Zero takes the heal branch; under HealDbuff a heal becomes 0.
            if(value < 0){
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else if(!m_Buff.BufCheck(BuffIdx.HealDbuff)){
                m_UnitHeal.ActiveDmg(value);
            }
            else{
                value = 0;
            }

            m_HP += value;
            if(m_MaxHP < m_HP){
                m_HP = m_MaxHP;
            }
            // Blinks only on damage that leaves the unit alive; HP 10 with value -10 skips the
            // blink and dies.
            if(value < 0 && m_HP > 0){
                HitBlink(ColorType.Red, 1);
            }
            if(m_HP <= 0){
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State              = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    private IEnumerator<float> UnitDeathC()
    {
        // Ends a running stun effect so it doesn't outlast the dead unit.
        if(m_StunEffect != null){
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale       = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled             = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(142);


        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // Pool return waits until the 0.5 s fade has finished.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_WeaselWarrior.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        if(m_State == UnitState.Attack){
            // An attack starting with no target falls back to walking.
            if(m_Enemy != null || m_Wall != null || m_Building != null){
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else{
                MoveSet();
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    private IEnumerator<float> AttackCheckC()
    {
        // Sound at 0.4 s, hit at m_AtkDelay in total: with 1.0 the waits are 0.4 and 0.6. Killing
        // _corHandle earlier cancels the hit.
        yield return Timing.WaitForSeconds(0.4f);
        GameMgr.Instance._SfxMgr.PlaySfx(141);
        yield return Timing.WaitForSeconds(m_AtkDelay - 0.4f);
        AttackCheck();
    }

    public override void RangeOutAlarm()
    {
        // Only in Attack: with no enemy, nothing in range and no wall or building means walking,
        // otherwise the first unit in range or the wall or building is attacked.
        m_AttackRange.RangeOutCheck();
        if(m_State == UnitState.Attack){
            if(m_Enemy == null){
                if(m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null){
                    MoveSet();
                }
                else if(m_AttackRange.List_AttackUnit.Count != 0){
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Wall != null || m_Building != null){
                    AttackSet();
                }
            }
            else{
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        // The dead unit's final animation triggers nothing.
        if(m_State != UnitState.Death){
            RangeOutAlarm();
        }
    }

    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    private void OnDestroy()
    {
        // Kills all stored Timing handles so none runs against a destroyed unit.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
