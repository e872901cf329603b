/*
 * Drives a pooled ranged lizard enemy from a delayed spawn through walking, spear throwing and
 * death. ShowEvent starts ShowEventC, which resets the unit, hooks the Spine Start and Complete
 * callbacks once and calls MoveSet. Range callbacks lead to AttackSet, which plays the looping
 * attack animation. Each animation start runs AttackCheckC, which throws after m_AtkDelay, and
 * each loop completion goes through RangeOutAlarm back to AttackSet or MoveSet. MoveSet,
 * MoveReCall and AttackSet each kill the shared _corHandle and _corMove before starting new work,
 * and SetHP ends the cycle with UnitDeathC, which returns the object to its pool.
 */
using UnityEngine;
using Spine.Unity;
using MEC;
using System.Collections.Generic;
using System;
using Spine;

public class Enemy_D_LizardFireMan : GameUnit
{
    //------------------변수 설정-------------------

    [Header("-----------STAT----------")]
    [SerializeField] float m_AtkDelay;
    /// <summary>
    /// Base walk speed, copied into m_MoveSpeed on each spawn and scaled by the buff speed value in
    /// MoveSet.
    /// </summary>
    [SerializeField] float m_Speed;

    private Transform Tf_Spine;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The spawn coroutine is held in _corHandle, so a MoveSet or AttackSet call before the
        // spawn delay ends kills it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        //유닛 비활성화
        gameObject.SetActive(false);
        // Spawns are staggered by a random extra 0 to 3 s, e.g. time 2 gives a wait between 2 and
        // 5 s.
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));
        //초기화
        m_State = UnitState.Walk;
        BuffInit();
        // The ready position depends on the unit kind and on which side of x = 0 the object
        // currently sits.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        // Color is reset to opaque white because UnitDeathC fades the skeleton out before the
        // object is pooled.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = m_Speed;
        m_HealEffect.transform.localPosition = new Vector3(0, 1.24f, -1.6f);
        // Damage numbers sit 0.1 toward the center: +0.1 when the unit is left of x = 0, -0.1 when
        // it is right of it.
        m_UnitDmg.transform.localPosition = new Vector3((m_Tf.position.x < 0 ? 0.1f : -0.1f), m_UnitDmg.transform.localPosition.y, 0);

        //이동 에니메이션 재생
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        //Spine 이벤트 시작
        if (!m_DelegateCheck)
        {
            // The flag keeps a reused pooled object from subscribing again, which would run
            // StartEvent and CompleteEvent twice per animation.
            m_DelegateCheck = true;

            // Start fires each time an animation is set, including every AttackSet call, and is
            // what launches AttackCheckC.
            m_SpineAni.AnimationState.Start += delegate
            {
                StartEvent();
            };

            // Complete fires at the end of every loop of the attack animation, re-evaluating
            // targets through RangeOutAlarm.
            m_SpineAni.AnimationState.Complete += delegate
            {
                CompleteEvent();
            };
        }

        //이동 시작
        MoveSet();

        BuffSet();

        //알림 이펙트 출력
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// Shifts the buff icon 0.1 toward the center: -0.1 on the right half, +0.1 on the left.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    //----------------------------------Func
    public override void MoveSet()
    {
        // Dead or stunned units ignore the call; otherwise any pending attack and movement are
        // cancelled before walking again.
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            //시작 초기화
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;
            // Either way CurRight ends up equal to (x > 0): at x = 3, IsRight true gives flipX
            // true and CurRight true, IsRight false gives flipX false and CurRight true.
            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0); //방향
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Velocity points toward x = 0 and is computed once per call: m_MoveSpeed 2 with
            // GetSpdValue 0.5 at x = 3 gives (-1, 0).
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                                                                                             m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    /// <summary>
    /// Restarts the walk loop with current speed and facing only while walking, leaving the run
    /// animation untouched.
    /// </summary>
    public override void MoveReCall()
    {
        //적 유닛이 아닐때 이동
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            //시작 초기화
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0); //방향
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                                                                                             m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    public override void StunSet(float time, GameUnit _unit)
    {
        // Enemy6 units, units already stunned and dead units take no stun.
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // The pre-stun state is restored afterwards unless the unit died during the stun.
        UnitState _saveState = m_State;

        //Y포지션 저장(날드 온 필드 방어)
        float ypos = m_Tf.position.y;
        //날드 스턴 방어
        bool arrow = EnemyStunSet(ref time);

        // EnemyStunSet may change time by reference; when arrow is false, a stun effect is placed
        // 1 unit above the unit for that time.
        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;

        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1;
        }

        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        //날드 스턴이면 Y포지션 원래대로 초기화
        if (arrow && m_State != UnitState.Death)
        {
            // For an arrow stun the movement loop is killed and y is put back to the value saved
            // before the stun.
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An attacking unit resumes _corHandle; a walking unit attacks if it still has any target,
        // otherwise it walks on.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
            {
                MoveSet();
            }
            else
            {
                AttackSet();
            }
        }
    }

    public override void AttackSet()
    {
        // Push blocks an attack as well as death does.
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            //이전 코루틴 초기화
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Attack;/*공격상태*/
            // flipX is false when the target lies left of the unit and true otherwise, checking
            // enemy, then wall, then building; with no target flipX keeps its last value.
            if (m_Enemy != null) m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            else if (m_Wall != null) m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            else if (m_Building != null) m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            // Setting the animation fires Start, which begins a new AttackCheckC; killing
            // _corHandle above cancels any AttackCheckC still waiting.
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, true);
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // A target already set is kept, but the attack animation restarts either way.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;/*적할당*/
        }
        AttackSet(); /*공격상태 시작*/
    }

    public override void SetHP(int value)
    {
        //살아있을때만 체력감소
        if (m_State != UnitState.Death && m_HP > 0)
        {
            // Negative values are damage, shown as a positive number; positive values heal unless
            // HealDbuff is active, which turns the heal into 0.
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else
            {
                value = 0;
            }
            m_HP += value;
            //체력 최대치 이상을 회복했을 때
            if (m_MaxHP < m_HP) m_HP = m_MaxHP;

            //데미지를 받은경우
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            //체력이 0이하일때
            if (m_HP <= 0)
            {
                // The unit leaves the wave's enemy list at once while the object stays visible for
                // the death coroutine.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    //유닛 사망
    IEnumerator<float> UnitDeathC()
    {
        //스턴 이펙트 종료
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }

        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        //시체 이펙트 (연기)
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        //콜라이더 초기화
        m_Box2d.enabled = false;
        // Both colliders are turned off so the dying unit is neither hit nor picks up targets
        // during the fade.
        m_AttackRange.m_BoxCollider.enabled = false;

        //펑사운드
        GameMgr.Instance._SfxMgr.PlaySfx(280);

        //시간멈추고 없어짐
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        //보상 오픈 체크 (객체 몇개 남았는지)
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // The wait leaves time for the 0.5 s fade before the object goes back to
        // Pool_D_LizardFireMan.
        yield return Timing.WaitForSeconds(1f);

        //유닛 삭제
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_LizardFireMan.AddObj(gameObject);
        //보상 넣기
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    //------------------------------------------Funcs
    //------------------------------------------CallBacks
    //애니메이션 시작 이벤트
    public void StartEvent()
    {
        // The state check makes the start of the run animation do nothing here.
        if (m_State == UnitState.Attack)//공격 할때
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                // Held in _corHandle so the next AttackSet or MoveSet cancels it.
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    IEnumerator<float> AttackCheckC()
    {/*공격 판정*/
        yield return Timing.WaitForSeconds(0.8f);

        GameMgr.Instance._SfxMgr.PlaySfx(279);

        yield return Timing.WaitForSeconds(m_AtkDelay - 0.8f);

        // Targets are checked again after the delay, since they may have left range or died during
        // it.
        if (m_Enemy != null || m_Building != null || m_Wall != null)
        {
            ThrowSpear();
        }
        else
        {
            RangeOutAlarm();
        }
    }

    private void ThrowSpear()
    {
        // Random.Range with int bounds excludes the maximum, so this picks 263 or 264.
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(263, 265));

        Grenade _grenade = GameMgr.Instance._PoolMgr.Pool_Grenade.GetNextObj().GetComponent<Grenade>();
        //방향 강제세팅
        _grenade.SpearSet(this);

        // The spear starts 0.4 up and 0.4 along x, plus when flipX is false and minus when true;
        // the same !flipX is passed as the throw direction.
        _grenade.Tf.position = new Vector3(m_Tf.position.x + (!m_SpineAni.skeleton.flipX ? 0.4f : -0.4f),
                                           m_Tf.position.y + 0.4f, -0.1f);

        // Throw target priority is enemy, building, wall, unlike the enemy, wall, building order
        // AttackSet uses for facing.
        if (m_Enemy != null)
        {
            _grenade.ThrowSpear(!m_SpineAni.skeleton.flipX, _grenade.Tf.position, m_Enemy.m_Tf.position);
        }
        else if (m_Building != null)
        {
            _grenade.ThrowSpear(!m_SpineAni.skeleton.flipX, _grenade.Tf.position, m_Building.m_Tf.position);
        }
        else if (m_Wall != null)
        {
            _grenade.ThrowSpear(!m_SpineAni.skeleton.flipX, _grenade.Tf.position, m_Wall.m_Tf.position);
        }
    }

    public override void RangeOutAlarm()
    {
        // Refreshing the range list first lets the choice below see only units still in range.
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {

                // Without an enemy: walk if nothing is in range and no wall or building is set,
                // otherwise take the first unit in range, otherwise attack the wall or building.
                if (m_AttackRange.List_AttackUnit.Count == 0 &&
                      m_Wall == null &&
                      m_Building == null)
                {
                    MoveSet();
                }
                else if (m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if (m_Wall != null || m_Building != null)
                {
                    AttackSet();
                }

            }
            else
            {
                // With an enemy still set, restarting the animation is what repeats the attack.
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        // Every finished loop re-runs target selection; completions after death are ignored.
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    //종료시 코루틴 종료
    void OnDestroy()
    {
        // Stops the shared handles so none of these coroutines runs on after the object is
        // destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
