/*
 * Drives one pooled enemy that walks in, fights at melee range, can leap forward over a wall, and
 * has its own floating HP bar. ShowEventC creates or resets the HP bar, waits a randomized delay,
 * places the unit, and starts it walking at once, with no entrance jump. The Jump state set by
 * WallJump blocks MoveSet, AttackSet and RangeAlarm until WallJumpC lands and picks the next
 * action. Spine Start and Complete events run the attack loop: each attack animation start
 * schedules a hit after m_AtkDelay, and its completion re-checks targets. Each hit also strikes up
 * to five other units standing near the main target. On death the HP bar hides, and after two
 * seconds the object returns to Pool_Noctune.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine;
using Spine.Unity;

public class Enemy_Noctune : GameUnit {
    #region -------INSPECTOR--------
    [Header("-----------STAT----------")]
    [SerializeField] private float    MoveSpeed;
    [SerializeField] private float    m_AtkDelay;
    #endregion ---INSPECTOR--------

    /// <summary>
    /// Reused each frame to place the HP bar without allocating a new vector.
    /// </summary>
    private Vector3   Pos_HPUI = new Vector3();
    private EnemyHP   m_EnemyHP;

    /// <summary>
    /// m_RunCor holds the current leg of the wall jump's movement, and m_JumpCor holds the jump
    /// sequence itself. Both are killed on death and in UnitStop.
    /// </summary>
    CoroutineHandle   m_RunCor;
    CoroutineHandle   m_JumpCor;
    public override void ShowEvent(float time){
        base.ShowEvent(time);

        _corHandle            = Timing.RunCoroutine(ShowEventC(time));
    }
    void Update(){
        // ReferenceEquals checks only that a bar was ever assigned, bypassing Unity's overloaded
        // null comparison. The bar follows 1.5 units above the unit while it is shown.
        if(!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf){
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.5f, 0f);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }
    IEnumerator<float> ShowEventC(float time){
        // The HP bar is instantiated on the first spawn only. Later spawns from the pool reset the
        // same bar to m_MaxHP.
        if(m_EnemyHP == null){
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 2.5f, 0f);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else{
            m_EnemyHP.Init(m_MaxHP);
        }

        gameObject.SetActive(false);
        // With time 2, the unit appears between 2 and 5 seconds later.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State               = UnitState.Walk;
        BuffInit();
        m_Tf.position   = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        // Unlike an entrance jump, the collider is on from the moment the unit appears, since it
        // starts in Walk.
        m_Box2d.enabled       = true;
        m_Outline             = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled  = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);
        m_Wall                = null;
        m_Enemy               = null;

        m_HealEffect.transform.localPosition  = new Vector3(0, 0, -1.6f);

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // Pooled reuse runs this again on each spawn. The flag keeps the Spine handlers from being
        // added twice, which would double each event.
        if(!m_DelegateCheck){
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start         += (TrackEntry a)=>{
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete      += (TrackEntry a)=>{
                CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    void BuffSet(){
        if(m_Tf.position.x > 0){
            m_Buff.Tf.localPosition         = new Vector3(.1f, m_Buff.Tf.localPosition.y, 0);
        }
        else{
            m_Buff.Tf.localPosition         = new Vector3(-.1f, m_Buff.Tf.localPosition.y, 0);
        }
    }
    public override void MoveSet(){
        // MoveSet is refused mid-jump, so a walk request cannot cut WallJumpC short.
        if(!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Jump)){
            m_SpineAni.timeScale  = 1f;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State                   = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // This speed is scaled by the speed buff, as in MoveReCall with
            // m_Buff.GetSpdValue().
            _corMove                  = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    /// <summary>
    /// This re-applies the direction and buffed speed while walking, without restarting the run
    /// animation.
    /// </summary>
    public override void MoveReCall(){
        if(m_State == UnitState.Walk){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove                  = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    public override void StunSet(float time, GameUnit _unit){}
    public override void AttackSet(){
        if(!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Jump) && !m_State.Equals(UnitState.Jump)){
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State   = UnitState.Attack;
            m_SpineAni.timeScale  = 1f;
            if(m_Enemy != null){
                // The flip rule here is the reverse of the lizard enemy's: flipX becomes true when
                // the target is to the left. Only an enemy or a building is faced, and an enemy is
                // checked first.
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            else if(m_Building != null){
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            CurRight                  = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            // The attack animation does not loop. Each completion goes through CompleteEvent and
            // RangeOutAlarm back here, which sets the animation again and starts the next cycle.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }
    public override void RangeAlarm(GameUnit _unit){
        // Targets that come into range mid-jump are ignored. WallJumpC re-reads the range list
        // after landing instead.
        if(m_State != UnitState.Jump){
            if(m_Enemy == null){
                m_Enemy               = _unit;
            }
            AttackSet();
        }
    }
    public override void SetHP(int value){
        if(!m_State.Equals(UnitState.Death) && m_HP > 0){
            if(value < 0){ m_UnitDmg.ActiveDmg(value * -1); }
            else if(!m_Buff.BufCheck(BuffIdx.HealDbuff)){ m_UnitHeal.ActiveDmg(value); }
            else{ value = 0; }
            m_HP  += value;

            if(m_MaxHP < m_HP){
                m_HP  = m_MaxHP;
            }
            // The bar is given 0 instead of a negative value. For example, 30 HP hit for 50 shows
            // 0, not -20.
            if(m_HP > 0){
                m_EnemyHP.UpdateHP(m_HP);
            }
            else{
                m_EnemyHP.UpdateHP(0f);
            }
            if(value < 0 && m_HP > 0){
                HitBlink(ColorType.Red, 1);
            }
            if(m_HP <= 0){
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
                m_State                    = UnitState.Death;
                // The time scale is reset in case a jump left it at 1.5, before UnitDeathC freezes
                // it at 0.
                m_SpineAni.timeScale              = 1f;
                Timing.KillCoroutines(m_RunCor);
                Timing.KillCoroutines(m_JumpCor);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corHandle);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    IEnumerator<float> UnitDeathC(){
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled            = false;
        m_AttackRange.m_BoxCollider.enabled   = false;

        GameMgr.Instance._SfxMgr.PlaySfx(139);
        
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // The two-second wait lets the fade and death effect finish before pooling.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Noctune.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    /// <summary>
    /// The request is ignored while already jumping or dead. The jump state, the faster 1.5 time
    /// scale and the killed movement coroutines together freeze the walk and any pending hit.
    /// </summary>
    public void WallJump(){
        if(m_State != UnitState.Jump && m_State != UnitState.Death){
            GameMgr.Instance._SfxMgr.PlaySfx(140);
            m_State               = UnitState.Jump;
            m_SpineAni.timeScale         = 1.5f;
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corHandle);
            
            m_SpineAni.AnimationState.SetAnimation(0, "jump", false);
            m_JumpCor             = Timing.RunCoroutine(WallJumpC());
        }
    }
    IEnumerator<float> WallJumpC(){
        // The jump always lands on this fixed ground height, whatever the starting y.
        float ypos            = -1.69f;
        // The flipX side sets the direction of travel: true moves toward -x. First comes a 0.1
        // nudge over 0.2 s, then an arc over 0.35 s that ends 0.6 further on at y = 1.81, then a
        // second arc that ends 0.9 further on at y = -1.69.
        m_RunCor              = Func.Instance.cocos2d.MoveBy(new Vector2(m_SpineAni.skeleton.flipX ? m_Tf.position.x - .1f : m_Tf.position.x + .1f, m_Tf.position.y), 0.2f, ref obj);
        yield return Timing.WaitForSeconds(0.2f);
        m_RunCor              = Func.Instance.cocos2d.BezierMove(0.35f, m_Tf.position, new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - .2f : m_Tf.position.x + .2f, ypos + 2f, m_Tf.position.z), 
        new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - .6f : m_Tf.position.x + .6f, ypos + 3.5f, m_Tf.position.z), 2, ref obj);
        yield return Timing.WaitForSeconds(0.35f);
        m_RunCor              = Func.Instance.cocos2d.BezierMove(0.35f, m_Tf.position, new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - .7f : m_Tf.position.x + .7f, ypos + 1.5f, m_Tf.position.z),
        new Vector3(m_SpineAni.skeleton.flipX ? m_Tf.position.x - .9f : m_Tf.position.x + .9f, ypos, m_Tf.position.z), ref obj);
        // The wait is 0.1 s longer than the last arc, then y is snapped to -1.69 in case the
        // movement did not end exactly there.
        yield return Timing.WaitForSeconds(0.45f);
        if(m_Tf.position.y != ypos){
            m_Tf.position         = new Vector3(m_Tf.position.x, -1.69f, m_Tf.position.z);
        }
        m_SpineAni.timeScale         = 1f;
        // The wall is cleared on landing, and the unit returns to Walk so that MoveSet and
        // AttackSet are allowed again.
        m_Wall                = null;
        m_State               = UnitState.Walk;
        m_AttackRange.RangeOutCheck();
        if(m_Enemy == null && m_Building == null){
            if(m_AttackRange.List_AttackUnit.Count == 0){
                MoveSet();
            }
            else if(m_AttackRange.List_AttackUnit.Count != 0){
                m_Enemy               = m_AttackRange.List_AttackUnit[0];
                AttackSet();
            }
        }
        else{
            AttackSet();
        }
    }
    public void StartEvent(){
        if(m_State == UnitState.Attack){
            if(m_Enemy != null || m_Building != null){
                _corHandle              = Timing.RunCoroutine(AttackCheckC());
            }
            else{
                MoveSet();
            }
        }
    }
    public override void AttackCheck(){
        if(m_State == UnitState.Death){
            return;
        }
        m_AttackRange.RangeOutCheck();

        // This re-checks the range first, and a unit that left Attack during the delay does not
        // hit.
        if(m_State == UnitState.Attack && m_State == UnitState.Attack){
            if(m_Enemy != null){
                // The splash pass is bounded two ways: i counts extra targets up to five, and cnt
                // walks the friendly-unit list. A unit counts when it is not the main target and
                // its x distance from the target is below 0.3.
                for (int i = 0, cnt = 0; cnt < GameMgr.Instance._PoolMgr.List_OurUnit.Count && i < 5 && m_Enemy != null; cnt++){
                    if(m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[cnt] && Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[cnt].m_Tf.position) < 0.3f){
                        i++;
                        if(GameMgr.Instance._PoolMgr.List_OurUnit[cnt].BeAttacked(this)){
                            // When BeAttacked returns true, cnt is stepped back so the same list
                            // index is read again on the next pass.
                            cnt--;
                        }
                    }
                }
                if(m_Enemy != null){
                    m_Enemy.BeAttacked(this);
                }
                // The main target is dropped after the hit when it is the range's m_RunUnit. The
                // next cycle then picks a target afresh.
                if(m_AttackRange.m_RunUnit != null && m_Enemy != null && m_Enemy == m_AttackRange.m_RunUnit){
                    m_Enemy                       = null;
                    m_AttackRange.m_RunUnit       = null;
                }
            }
            else if(m_Building != null){
                m_Building.BeAttacked(this);
            }
        }
    }
    IEnumerator<float> AttackCheckC(){
        // The attack sound plays at once, and the hit lands a full m_AtkDelay later.
        GameMgr.Instance._SfxMgr.PlaySfx(138);
        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }
    public override void RangeOutAlarm(){
        m_AttackRange.RangeOutCheck();
        if(m_State == UnitState.Attack){
            // With no building, the first unit in range becomes the target, or the unit walks if
            // the range is empty. With a building, the attack always continues.
            if(m_Building == null){
                if (m_AttackRange.List_AttackUnit.Count == 0){
                    MoveSet();
                }
                else if(m_AttackRange.List_AttackUnit.Count != 0){
                    m_Enemy               = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Building != null){
                    AttackSet();
                }
            }
            else{ 
                AttackSet(); 
            }
        }
    }
    public override void CompleteEvent() {
        if(!m_State.Equals(UnitState.Death)){
            RangeOutAlarm();
        }
    }
    /// <summary>
    /// On top of the base stop, this kills the wall-jump coroutines that the base class does not
    /// hold.
    /// </summary>
    public override void UnitStop(){
        base.UnitStop();
        Timing.KillCoroutines(m_JumpCor);
        Timing.KillCoroutines(m_RunCor);
    }
    /// <summary>
    /// Timing coroutines are not bound to this GameObject, so the stored shared handles are killed
    /// when it is destroyed.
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
