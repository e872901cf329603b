/*
 * Drives a pooled enemy that walks along x toward 0, attacks whatever its attack range reports,
 * and on every fourth AttackSet call plays a debuff that lowers the attack of our units in front
 * of it. ShowEvent starts ShowEventC, which resets the unit after a randomized spawn delay and
 * hooks Spine's Start and Complete events. From then on the animation events drive a loop:
 * Complete calls RangeOutAlarm, which picks a target and calls AttackSet or MoveSet, and the new
 * animation's Start launches the hit or debuff coroutine. SetHP mirrors health into a floating HP
 * bar, and at zero UnitDeathC fades the unit and returns it to its pool.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Enemy_D_WeaselThief : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float       m_AtkDelay;
    /// <summary>
    /// Debuff effect; its z rotation is set to -90 or 90 to match flipX, and its GameObject is
    /// cached in Obj_Effect.
    /// </summary>
    [SerializeField] private Transform   Tf_Effect;
    
    /// <summary>
    /// Counts AttackSet calls since the last debuff; AttackSet cycles it through 0..3.
    /// </summary>
    private int         m_DebuffCheckNum = 0;
    /// <summary>
    /// Created once in ShowEventC and only reinitialized on later ShowEvent calls.
    /// </summary>
    private EnemyHP     m_EnemyHP        = null;
    private Vector3     Pos_HPUI         = new Vector3();
    private GameObject  Obj_Effect       = null;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private void Update()
    {
        // ReferenceEquals bypasses Unity's overloaded null test, so this only checks that the bar
        // was assigned; it tracks the unit while shown, and SetHP hides it on death.
        if(!object.ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf){
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.9f, 0f);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        if(m_EnemyHP == null){
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.9f, 0f);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else{
            m_EnemyHP.Init(m_MaxHP);
        }

        // Hidden during the spawn wait, which adds up to 3 random seconds so units given the same
        // time stagger.
        gameObject.SetActive(false);

        if(Obj_Effect == null)
            Obj_Effect = Tf_Effect.gameObject;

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

        // Clears leftovers from a previous life; the counter reset makes the first three attacks
        // normal ones.
        Obj_Effect.SetActive(false);

        m_Wall          = null;
        m_Enemy         = null;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);
        m_DebuffCheckNum = 0;

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Pooled units rerun this coroutine, so the flag stops the Start/Complete handlers from
        // being added twice, which would double every hit and retarget.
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
        // Shifts the buff icon 0.2 toward the direction of travel: units on the positive side walk
        // left.
        if(m_Tf.position.x > 0f){
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
        else{
            m_Buff.Tf.localPosition = new Vector3( 0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
    }

    public override void MoveSet()
    {
        // Ignored while dead or stunned. CurRight always ends up as (x > 0): with IsRight, flipX
        // is x > 0; without it, flipX is inverted and CurRight inverts it back. Speed 2 with buff
        // multiplier 0.5 at x = 4 gives velocity (-1, 0).
        if(!m_State.Equals(UnitState.Death) && !StunCheck){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State              = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            Tf_Effect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_SpineAni.skeleton.flipX ? -90 : 90));
            _corMove             = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
        }
    }

    public override void MoveReCall()
    {
        // Only from Walk: restarts the move loop with the current speed multiplier, leaving state
        // and the running animation alone.
        if(!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            Tf_Effect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_SpineAni.skeleton.flipX ? -90 : 90));
            _corMove             = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue()), 0f), 1f, ref obj);
        }
    }

    public override void StunSet(float time, GameUnit _unit)
    {
    }

    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;

        bool arrow = EnemyStunSet(ref time);
        if(!arrow){
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);
        StunCheck           = false;
        m_SpineAni.timeScale       = 1f;
        m_State             = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if(arrow && m_State != UnitState.Death){
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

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
        // Excluding Attack2 keeps RangeAlarm from cutting off a debuff. Facing priority is enemy,
        // wall, building; flipX is true when the target lies to the right.
        if(m_State != UnitState.Death && m_State != UnitState.Push && m_State != UnitState.Attack2)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            if(m_Enemy != null){
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            else if(m_Wall != null){
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x  > m_Tf.position.x ? true : false;
            }
            else if(m_Building != null){
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            CurRight             = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            Tf_Effect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_SpineAni.skeleton.flipX ? -90 : 90));
            // Post-increment: calls seeing 0, 1 and 2 attack, the call seeing 3 plays "debuff" and
            // resets, so three attacks then one debuff. Retargets from RangeAlarm count too.
            if(m_DebuffCheckNum++ < 3){
                m_State              = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            else{
                m_State              = UnitState.Attack2;
                m_DebuffCheckNum     = 0;
                m_SpineAni.AnimationState.SetAnimation(0, "debuff", false);
            }
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // Keeps an existing target but still restarts the attack, advancing the debuff counter.
        if(m_Enemy == null){
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        if(m_State != UnitState.Death && m_HP > 0)
        {
            // Negative is damage; positive heals unless HealDbuff is active, which zeroes value.
            // Zero takes the heal branch.
            if(value < 0){
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else if(!m_Buff.BufCheck(BuffIdx.HealDbuff)){
                m_UnitHeal.ActiveDmg(value);
            }
            else{
                value = 0;
            }

            // m_HP 10 with value -15 gives -5, the bar shows 0 and death runs; the m_HP > 0 guard
            // keeps it from running twice.
            m_HP += value;
            if(m_MaxHP < m_HP){
                m_HP = m_MaxHP;
            }

            if(m_HP > 0){
                m_EnemyHP.UpdateHP(m_HP);
            }
            else{
                m_EnemyHP.UpdateHP(0);
            }

            if(value < 0 && m_HP > 0){
                HitBlink(ColorType.Red, 1);
            }
            if(m_HP <= 0){
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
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
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale       = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        // Colliders are disabled so the fading corpse leaves collision checks.
        m_Box2d.enabled             = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(311);


        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // Pool return and kill count wait until the 0.5 s fade has finished.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_WeaselThief.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        // Fires for every animation started on the state; the run animation starts in Walk and
        // does nothing here.
        if(m_State == UnitState.Attack){
            if(m_Enemy != null || m_Wall != null || m_Building != null){
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else{
                MoveSet();
            }
        }
        else if(m_State == UnitState.Attack2){
            _corHandle = Timing.RunCoroutine(SetDebuffC());
        }
    }

    private IEnumerator<float> SetDebuffC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(312);
        yield return Timing.WaitForSeconds(0.5f);
        Obj_Effect.SetActive(true);
        Tf_Effect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_SpineAni.skeleton.flipX ? -90 : 90));
        yield return Timing.WaitForSeconds(0.2f);
        // Skipped if the state changed during the waits. Only units ahead count: facing right
        // keeps larger x, facing left smaller x, equal x is skipped, and the horizontal distance
        // must be under 3.
        if(m_State == UnitState.Attack2){
            for(int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++){
                if(m_SpineAni.skeleton.flipX && GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x <= m_Tf.position.x){continue;}
                if(!m_SpineAni.skeleton.flipX && GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position.x >= m_Tf.position.x){continue;}
                if(Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 3f && GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Buff != null){
                    GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Buff.BuffSet(BuffIdx.AtkDown, -5f, 5f);
                }
            }
            // Back to Attack so RangeOutAlarm, which acts only in Attack, continues the loop on
            // Complete.
            m_State = UnitState.Attack;
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// If AttackSet or MoveSet kills _corHandle during the delay, the hit is cancelled.
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(310);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    public override void RangeOutAlarm()
    {
        // Refreshes the in-range list first. With no enemy: nothing anywhere means walking,
        // otherwise the first unit in range becomes the target, or a wall or building is attacked.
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
        // Hides the debuff effect when any animation completes.
        if(Obj_Effect.activeSelf){
            Obj_Effect.SetActive(false);
        }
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
        // Kills every stored Timing handle so nothing scheduled runs against a destroyed unit.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
