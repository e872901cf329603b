/*
 * Runs a pooled ground enemy through its life. It spawns after a delay, walks toward x = 0,
 * attacks whatever target it is handed, can be stunned, and on death fades and returns to its
 * pool. ShowEventC resets the unit and hooks the Spine Start and Complete events once. From then
 * on those events drive a loop: an attack animation's Start runs AttackCheckC, and its Complete
 * calls RangeOutAlarm, which either replays the attack or hands back to MoveSet. The MEC handles
 * _corHandle and _corMove are shared by every state change, so each transition kills them before
 * starting new work.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using MEC;
using System.Collections.Generic;

public class Enemy2 : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;

    #region - Private Methods -
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The handle is kept so a later MoveSet or AttackSet can kill the spawn coroutine if it is
        // still pending.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // Adds a random 0–3 s to stagger spawns; a time of 2 gives a spawn between 2 and 5
        // seconds.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        BuffInit();
        // The spawn side is picked from the sign of the pooled object's current x.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;
        // The heal effect is offset by ±0.2 on x, mirrored by the spawn side.
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0 ? 0.2f : -0.2f, 0.3f, -1.6f);
        m_UnitHeal.Init(m_SpineAni.skeleton.flipX ? -0.1f : 0.1f);
        m_UnitDmg.Init(m_SpineAni.skeleton.flipX ? -0.1f : 0.1f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // Pooled objects rerun ShowEventC on every reuse, so without this flag each spawn would
        // add another pair of handlers and StartEvent would fire several times per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (TrackEntry a) { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        MoveSet();
        BuffSet();
        // The alarm index is the UnitKind value minus one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    void BuffSet()
    {
        // The buff display is placed on the opposite side to the spawn position.
        if(m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        else
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0f);
    }
    public override void MoveSet()
    {
        if(m_State.Equals(UnitState.Death) || StunCheck) return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;
        // Because CurRight is derived back from flipX, it always ends equal to x > 0 whatever
        // IsRight is. For example, IsRight false and x = 3 give flipX false and CurRight true.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        // Speed is m_MoveSpeed times the buff multiplier, negated when x > 0, so the unit heads
        // toward the centre. For example, 1.5 × 1.2 on the right side gives -1.8.
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()) * 1, 0), 1f, ref obj);
    }
    public override void MoveReCall()
    {
        // Only re-issues movement while already walking, which refreshes speed and facing without
        // restarting the run animation.
        if(m_State.Equals(UnitState.Death) || StunCheck || m_State != UnitState.Walk) return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()) * 1, 0), 1f, ref obj);
    }
    public override void StunSet(float time, GameUnit _unit)
    {
        // Enemy6 units, dead units and units in Push state ignore stuns. So does a unit that is
        // already stunned, which keeps a second stun from stacking.
        if(StunCheck || m_Index == UnitKind.Enemy6 || m_State == UnitState.Death || m_State == UnitState.Push) return;
        _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }
    IEnumerator<float> StunSetC(float time, GameUnit _uni)
    {
        // The pre-stun state and height are saved so they can be restored once the wait ends.
        var _saveState = m_State;
        var ypos = m_Tf.position.y;
        // When EnemyStunSet returns true, no stun icon is spawned. After the wait, movement is
        // then killed and y restored to its saved value. EnemyStunSet may also change time through
        // ref.
        bool arrow = EnemyStunSet(ref time);
        if(!arrow)
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1.3f, -2f), time);
        yield return Timing.WaitForSeconds(time);
        StunCheck = false;        
        // A death during the stun wins over the saved state.
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if(m_State != UnitState.Death)
            m_SpineAni.timeScale = 1f;
        if(arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        // An interrupted attack resumes its existing _corHandle rather than starting over. A
        // walking unit re-checks whether it has gained a target meanwhile.
        if(m_State == UnitState.Attack)
            Timing.ResumeCoroutines(_corHandle);
        else if(m_State == UnitState.Walk)
        {
            if(m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet(); 
            else AttackSet();
        }
    }
    public override void AttackSet()
    {
        if(m_State == UnitState.Death || m_State == UnitState.Push) return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        // Faces the first target found in this order: enemy, then wall, then building. flipX is
        // true when the target lies to the left.
        if(m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x? true : false;
        else if(m_Wall != null)
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x? true : false;
        else if(m_Building != null)
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x? true : false;
        
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        // The attack clip does not loop. Its Complete event leads through RangeOutAlarm back to
        // AttackSet, so the unit attacks once per animation cycle.
        m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
    }
    public override void RangeAlarm(GameUnit _unit)
    {
        // An existing target is kept; a new arrival only fills an empty slot.
        if(m_Enemy == null)
            m_Enemy = _unit;
        AttackSet();
    }
    public override void SetHP(int value)
    {
        if (m_State == UnitState.Death || m_HP <= 0) return;
        // Negative values are damage. Positive values are heals, shown only when no HealDbuff is
        // active; otherwise they are zeroed.
        if (value < 0)
            m_UnitDmg.ActiveDmg(value * -1);
        else if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
            m_UnitHeal.ActiveDmg(value);
        else value = 0;
        
        m_HP += value;
        // Clamps healing to the maximum; 90 HP with a max of 100 and a +25 heal ends at 100.
        if (m_MaxHP < m_HP) m_HP = m_MaxHP;
        if (value < 0 && m_HP > 0) HitBlink(ColorType.Red);
        if (m_HP <= 0)
        {
            // Leaves the wave's enemy list at once, while the object stays visible during the
            // two-second death coroutine.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corStun);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    IEnumerator<float> UnitDeathC()
    {
        if(m_StunEffect != null)
            m_StunEffect.StunExit();
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(SfxIdx.EnemyDeath2);
        // Freezes the pose before the 0.5 s fade.
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        // The object is pooled and the kill counted only after this delay.
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Enemy2.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    public void StartEvent()
    {
        // Start also fires for the run animation, but only the attack state acts on it. With no
        // target left, the unit walks again.
        if(m_State == UnitState.Attack)
        {
            if(m_Enemy != null || m_Wall != null || m_Building != null)
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            else
                MoveSet();
        }
    }
    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    IEnumerator<float> AttackCheckC()
    {
        // The sound plays at once; the hit lands after m_AtkDelay.
        GameMgr.Instance._SfxMgr.PlaySfx(SfxIdx.EnemyBasicAtk);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }
    public override void RangeOutAlarm()
    {
        // Refreshes List_AttackUnit before it is read below.
        m_AttackRange.RangeOutCheck();
        if(m_State == UnitState.Attack)
        {
            if(m_Enemy == null)
            {
                // With no enemy, the next in-range unit becomes the target. If there is none, a
                // wall or building keeps the attack going; with nothing at all, the unit walks on.
                if(m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                    MoveSet();
                else if(m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Wall != null || m_Building != null)
                    AttackSet();
            }
            else
                AttackSet();
        }        
    }
    public override void CompleteEvent()
    {
        // Dead units do not respond to Complete events.
        if(m_State != UnitState.Death)
            RangeOutAlarm();
    }
    void OnDestroy()
    {
        // Stops every stored coroutine so none touches this object after it is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
    #endregion
}
