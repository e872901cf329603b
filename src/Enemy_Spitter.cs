/*
 * A ranged enemy that appears after a delay, walks horizontally toward x = 0, and spits
 * projectiles at whichever target it holds. ShowEvent hides the object, waits, resets its state
 * and starts the walk. The Spine animation's Start event schedules a delayed shot, and its
 * Complete event rechecks targets through RangeOutAlarm, which either attacks again or goes back
 * to walking. Walking and attacking share _corHandle and _corMove, so each state change kills both
 * before starting new work. At zero HP the unit leaves the enemy list, fades out, and after one
 * second goes back to the spitter pool.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Spitter : GameUnit {

    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;
    public override void ShowEvent(float time) {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time) {
        //꺼준 후
        gameObject.SetActive(false);
        // The spawn delay is time plus a random 0 to 3 seconds, so a time of 2 gives a delay
        // between 2 and 5 seconds.
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));
        m_State = UnitState.Walk;
        //각종 버프들 초기화
        BuffInit();
        // The ready position depends on the unit kind and on which side of x = 0 the unit stood
        // before it was hidden.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;

        //다시 켬
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;

        m_HealEffect.transform.localPosition = new Vector3(0, 1.2f, -1.6f);

        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        // The flag makes the handlers attach only once per instance. This object is pooled and
        // this coroutine runs on every reuse, so without the flag each spawn would add another
        // pair of handlers.
        if (!m_DelegateCheck) {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }

        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }
    void BuffSet() {
    }
    #region Walk
    public override void MoveSet() {
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Walk;
        m_SpineAni.timeScale = 1;
        // Facing depends on the side the unit is on, and IsRight swaps the convention. With
        // IsRight true at x = 3, flipX is true and CurRight is true.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // The horizontal velocity points toward x = 0 and scales with the speed buff. With a speed
        // of 1.5 and a buff value of 1.2 at x = 4, the vector is (-1.8, 0).
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
    }
    public override void MoveReCall() {
        // This only refreshes direction and speed while the unit is already walking. Unlike
        // MoveSet, it leaves the state and the animation as they are.
        if (m_State.Equals(UnitState.Death) || StunCheck || m_State != UnitState.Walk)
            return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
    }

    #endregion
    #region Stun관련
    public override void StunSet(float time, GameUnit _unit) {
        // Stuns are ignored for the Enemy6 kind, while a stun is already running, and after death.
        if (StunCheck || m_Index == UnitKind.Enemy6 || m_State == UnitState.Death)
            return;
        Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit) {
        // The state and height are saved first so the unit can resume after the stun, unless it
        // died in the meantime.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet may change the duration through ref. When it returns false, a stun effect
        // is shown one unit above the unit. When it returns true, movement is killed afterwards
        // and y is restored to its height before the stun.
        bool arrow = EnemyStunSet(ref time);
        if (!arrow) {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }
        yield return Timing.WaitForSeconds(time);
        StunCheck = false;
        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1;
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;
        if (arrow && m_State != UnitState.Death) {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }
        if (m_State == UnitState.Attack) {
            AttackSet();
        }
        else if (m_State == UnitState.Walk) {
            // A unit that was walking but gained a target during the stun attacks instead of
            // walking.
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else
                AttackSet();
        }
    }
    #endregion
    #region Attack
    /// <summary>
    /// Units in the Push state keep pushing and do not switch to attacking.
    /// </summary>
    public override void AttackSet() { //적 공격자세
        if (m_State == UnitState.Death)
            return;
        if (m_State == UnitState.Push)
            return;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Attack;
        // The unit faces its target, with flipX true when the target is to its left. Targets are
        // checked in the order enemy, wall, building.
        if(m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
        else if(m_Wall != null)
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
        else if (m_Building != null)
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        // The attack animation does not loop. Its Start event schedules the shot, and its Complete
        // event calls RangeOutAlarm to decide whether to repeat.
        m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
    }
    /// <summary>
    /// An existing target is kept, so a newly alarmed unit only becomes the target when there is
    /// none.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit) {
        if (m_Enemy == null)
            m_Enemy = _unit;
        AttackSet();
    }
    #endregion
    #region HP관련
    /// <summary>
    /// A negative value is damage and a positive one is healing. Under HealDbuff, healing becomes 0
    /// and HP does not change. For example, HP 10 with a value of -4 shows 4 damage, leaves HP at 6
    /// and blinks red.
    /// </summary>
    public override void SetHP(int value) { //hp변경
        // This guard makes the death branch run only once.
        if (m_State == UnitState.Death || m_HP <= 0)
            return;
        if (value < 0)
            m_UnitDmg.ActiveDmg(value * -1);
        else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            m_UnitHeal.ActiveDmg(value);
        else
            value = 0;

        m_HP += value;
        if (m_MaxHP < m_HP)
            m_HP = m_MaxHP;

        if (value < 0 && m_HP > 0) {	//피격블링크
            HitBlink(ColorType.Red, 1);
        }
        if (m_HP <= 0) {  //사망
            // The unit leaves the enemy list at once, before the delayed return to the pool.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corMove);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    IEnumerator<float> UnitDeathC() {
        if (m_StunEffect != null) {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0f;
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(150);
        m_SpineAni.AnimationState.Start -= delegate { StartEvent(); };
        m_SpineAni.AnimationState.Complete -= delegate { CompleteEvent(); };
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        // The one-second wait outlasts the 0.5-second fade before the object goes back to the
        // pool.
        yield return Timing.WaitForSeconds(1f);
        
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Spitter.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
#endregion
    public void StartEvent() {
        // Start events from animations outside the Attack state, such as the run loop, are
        // ignored.
        if(m_State == UnitState.Attack) {
            if(m_Enemy != null || m_Wall != null || m_Building != null) 
                _corHandle = (Timing.RunCoroutine(AttackCheckC()));
            else {
                MoveSet();
            }
        }
    }
    IEnumerator<float> AttackCheckC() {
        // After the delay the targets are checked again, since they may have vanished during the
        // wait.
        yield return Timing.WaitForSeconds(m_AtkDelay);
        GameMgr.Instance._SfxMgr.PlaySfx(149);

        if (m_Enemy != null || m_Building != null || m_Wall != null)
            ThrowSpear();
        else
            RangeOutAlarm();
    }
    void ThrowSpear() {
        SpitterBall _spear = GameMgr.Instance._PoolMgr.Pool_SpitterBall.GetNextObj().GetComponent<SpitterBall>();
        _spear.SpearSet(this);
        // The projectile appears 0.1 units ahead in the facing direction and 0.1 units up. Its
        // target is chosen in the order enemy, building, wall.
        _spear.Tf.position = new Vector3(m_Tf.position.x + (m_SpineAni.skeleton.flipX ? -0.1f : 0.1f), m_Tf.position.y + 0.1f, -0.1f);
        if (m_Enemy != null)
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, _spear.Tf.position, m_Enemy.m_Tf.position);
        else if (m_Building != null)
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, _spear.Tf.position, m_Building.m_Tf.position);
        else if (m_Wall != null)
            _spear.ThrowSpear(m_SpineAni.skeleton.flipX, _spear.Tf.position, m_Wall.m_Tf.position);
    }
    #region Alarm
    public override void RangeOutAlarm() {
        // This runs before the checks below read List_AttackUnit.
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack) {
            if (m_Enemy == null) {
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null) {
                    MoveSet();
                }
                else {
                    if (m_AttackRange.List_AttackUnit.Count != 0) {
                        // The first unit in range becomes the new target.
                        m_Enemy = m_AttackRange.List_AttackUnit[0];
                        AttackSet();
                    }
                    else if(m_Wall != null || m_Building != null) {
                        AttackSet();
                    }
                }
            }
            else {
                AttackSet();
            }
        }
    }
    #endregion
    #region etc
    public override void CompleteEvent() {
        // Every finished animation starts a new target check, except after death.
        if (m_State != UnitState.Death)
            RangeOutAlarm();
    }
    public override void UnitStop() {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }
    /// <summary>
    /// MEC coroutines run outside the MonoBehaviour, so every handle is killed here to keep it from
    /// touching a destroyed object.
    /// </summary>
    private void OnDestroy() {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
    #endregion
}
