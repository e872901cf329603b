/*
 * Drives one pooled lizard enemy from spawn to death. ShowEvent hides it, waits a randomized
 * delay, places it at its ready position, and plays a jump entrance before it starts walking
 * toward the middle. Spine animation events drive the attack cycle: the animation's start launches
 * a timed hit coroutine, and its completion re-checks the range, then either restarts the attack
 * or resumes walking. Every state change first kills _corHandle and _corMove, so only one action
 * or movement coroutine is live at a time. On death it pays out, fades, and after one second
 * returns itself to Pool_LizardMarine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine;
using Spine.Unity;

public class Enemy_LizardMarine : GameUnit{
    #region -------INSPECTOR--------
    [Header("-----------STAT----------")]
    [SerializeField] private float    MoveSpeed;
    [SerializeField] private float    m_AtkDelay;
    #endregion ---INSPECTOR--------
		
    public override void ShowEvent(float time){
        base.ShowEvent(time);

        // The body collider stays off through the hidden wait and the jump; JumpUpC turns it back
        // on only after landing.
        m_Box2d.enabled       = false;

        _corHandle            = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator <float> ShowEventC(float time){
        gameObject.SetActive(false);
        // The random extra delay staggers a wave. With time 2, the unit appears somewhere between
        // 2 and 5 seconds later.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State               = UnitState.Jump;
        BuffInit();

        m_MeshRender.sortingOrder = 11;

        // The x sign of the current position picks the side, so the unit keeps to the side it was
        // spawned on.
        m_Tf.position   = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Outline                 = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled  = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);
        m_AttackRange.m_BoxCollider.enabled   = false;

        m_Wall                    = null;
        m_Enemy                   = null;
        // An unset inspector speed of 0 falls back to 1, so the unit never stands still in Walk.
        m_MoveSpeed               = MoveSpeed == 0 ? 1 : MoveSpeed;
        m_HealEffect.transform.localPosition  = new Vector3(0, 1.24f, -1.6f);
        m_UnitDmg.transform.localPosition   = new Vector3(m_Tf.position.x < 0 ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0f);
       
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.jump, false);
        // The object is reused from a pool and this setup runs on every spawn. The flag stops the
        // Spine handlers being added again, which would make each Start or Complete event fire
        // once per registration.
        if(!m_DelegateCheck){
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start         += (TrackEntry a)=>{
                StartEvent();
                };
            m_SpineAni.AnimationState.Complete      += (TrackEntry a)=>{
                CompleteEvent();
                };
        }
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
        // The entrance runs under _corHandle, so a MoveSet or AttackSet during the jump kills it
        // before landing.
        _corHandle                = Timing.RunCoroutine(JumpUpC());
    }
    IEnumerator<float> JumpUpC(){
        if (m_Tf.position.x > 0){
            GameMgr.Instance._EnvMgr.ActiveWaterStorm(new Vector3(m_Tf.position.x - .6f, -3.5f, -5f));
        }
        else{
            GameMgr.Instance._EnvMgr.ActiveWaterStorm(new Vector3(m_Tf.position.x - .9f, -3.5f, -5f));
        }
        // The facing depends on IsRight. For example, with IsRight true and x = 3, flipX is true
        // and CurRight becomes true.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
        CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.timeScale      = 1.3f;

        GameMgr.Instance._SfxMgr.PlaySfx(259);
        // The rise takes 0.7 s and the wait 0.8 s. Sorting order then drops from 11 to 9, so the
        // fall draws behind what it passed in front of, and after landing it is set to 10.
        _corMove                  = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, 1.5f), 0.7f, 2, ref obj);
        yield return Timing.WaitForSeconds(.8f);
        m_MeshRender.sortingOrder = 9;
        _corMove                  = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, -1.6f), .3f, -1, ref obj);
        yield return Timing.WaitForSeconds(.7f);
        m_SpineAni.timeScale      = 1f;
        m_Box2d.enabled           = true;
        m_AttackRange.m_BoxCollider.enabled   = true;
        m_MeshRender.sortingOrder = 10;
        // MoveSet only runs if the unit was not stunned or killed during the entrance.
        MoveSet();
    }
    void BuffSet(){
        if(m_Tf.position.x > 0){
            m_Buff.Tf.localPosition         = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
        }
        else{
            m_Buff.Tf.localPosition         = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
        }
    }
    public override void MoveSet(){
        if (!m_State.Equals(UnitState.Death) && !StunCheck){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State                   = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // The velocity is signed toward x = 0. For example, with m_MoveSpeed 2 and a speed
            // buff value of 1.5, a unit at x = 3 gets (-3, 0) and one at x = -3 gets (3, 0).
            _corMove                  = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    /// <summary>
    /// This recomputes the direction and buffed speed while already walking, without restarting the
    /// run animation. It does nothing in any other state.
    /// </summary>
    public override void MoveReCall(){
        if(!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove                  = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    public override void StunSet(float time, GameUnit _unit){
        // A stun never stacks, because StunCheck blocks a new one until StunSetC clears it.
        if(!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death){
            Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit){
        UnitState _saveState       = m_State;
        float ypos                = m_Tf.position.y;
        // EnemyStunSet may change the duration through ref, and its return value marks an
        // arrow-type stun, which skips the stun effect and later restores the saved height.
        bool arrow                = EnemyStunSet(ref time);

        if(!arrow){
            m_StunEffect          = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }
      
        yield return Timing.WaitForSeconds(time);

        StunCheck                 = false;
        if(m_State != UnitState.Death){
            m_SpineAni.timeScale  = 1f;
        }
        // A death during the stun wins. Otherwise the state saved before the stun comes back.
        m_State                   = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if(arrow && m_State != UnitState.Death){
            Timing.KillCoroutines(_corMove);
            m_Tf.position         = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        if(m_State == UnitState.Attack){
            Timing.ResumeCoroutines(_corHandle);
        }
        else if(m_State == UnitState.Walk){
            // A unit that was walking but picked up a target during the stun attacks at once
            // instead of walking on.
            if(m_Enemy == null && m_Building == null && m_Wall == null){
                MoveSet();
            }
            else{
                AttackSet();
            }
        }
    }
    public override void AttackSet(){
        if(!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Push)){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State   = UnitState.Attack;
            if(m_Enemy != null){
                // flipX becomes true when the target is at or to the right of this unit. The same
                // rule applies to a wall or a building, and the enemy is checked first.
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if(m_Wall != null){
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if(m_Building != null){
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            CurRight              = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            // Setting the animation fires the Spine Start event, and StartEvent then schedules the
            // hit.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, true);
        }
    }
    public override void RangeAlarm(GameUnit _unit){
        if(m_Enemy == null){
            m_Enemy               = _unit;
        }
        AttackSet();
    }
    public override void SetHP(int value){
        // A unit already dead or at 0 HP ignores every change. A heal under HealDbuff is zeroed
        // instead of applied.
        if(!m_State.Equals(UnitState.Death) && m_HP > 0){
            if(value < 0){ m_UnitDmg.ActiveDmg(value * -1); }
            else if(!m_Buff.BufCheck(BuffIdx.HealDbuff)){ m_UnitHeal.ActiveDmg(value); }
            else{ value = 0; }
            m_HP  += value;

            // For example, with 50 of 100 HP, +70 clamps to 100. A change of -60 leaves -10, which
            // triggers death.
            if(m_MaxHP < m_HP){
                m_HP  = m_MaxHP;
            }
            if(value < 0 && m_HP > 0){
                HitBlink(ColorType.Red, 1);
            }
            if(m_HP <= 0){
                // Removing the unit from List_Enemy first, then setting Death, makes every later
                // state check treat it as gone while the death coroutine runs.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State                    = UnitState.Death;
                
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    IEnumerator<float> UnitDeathC(){
        if(m_StunEffect != null){
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled            = false;
        m_AttackRange.m_BoxCollider.enabled   = false;

        GameMgr.Instance._SfxMgr.PlaySfx(278);
        
        // The animation freezes on its current frame while the skeleton fades over 0.5 s.
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // The one-second wait lets the fade and death effect finish before the object goes back to
        // the pool.
        yield return Timing.WaitForSeconds(1f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_LizardMarine.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    public void StartEvent(){
        if(m_State == UnitState.Attack){
            if(m_Enemy != null || m_Wall != null || m_Building != null){
                // This starts only for the Attack state. A Start event in Attack with no target
                // left sends the unit back to walking.
                _corHandle              = Timing.RunCoroutine(AttackCheckC());
            }
            else{
                MoveSet();
            }
        }
    }
    public override void AttackCheck(){
        base.AttackCheck();
    }
    IEnumerator<float> AttackCheckC(){
        // The attack delay is split in half. For example, with m_AtkDelay 1.2, the sound plays at
        // 0.6 s and the hit lands at 1.2 s.
        yield return Timing.WaitForSeconds(m_AtkDelay * .5f);
        GameMgr.Instance._SfxMgr.PlaySfx(277);
        yield return Timing.WaitForSeconds(m_AtkDelay * .5f);
        AttackCheck();
    }
    public override void RangeOutAlarm(){
        // The range list is refreshed first, so the fallback picks below see current units.
        m_AttackRange.RangeOutCheck();

        // The priority is the current enemy, then the first unit in range, then the wall or
        // building, and only with none of these does the unit walk.
        if(m_State == UnitState.Attack){
            if(m_Enemy == null){
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null){
                    MoveSet();
                }
                else if(m_AttackRange.List_AttackUnit.Count != 0){
                    m_Enemy  = m_AttackRange.List_AttackUnit[0];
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
    /// <summary>
    /// Raised on each animation completion, this is how the attack repeats: RangeOutAlarm calls
    /// AttackSet, which sets the attack animation again and leads through StartEvent to the next
    /// hit.
    /// </summary>
    public override void CompleteEvent(){
        if(!m_State.Equals(UnitState.Death)){
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// MEC coroutines started with Timing.RunCoroutine are not tied to this GameObject, so the
    /// stored handles are killed when it is destroyed.
    /// </summary>
    private void OnDestroy() {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
