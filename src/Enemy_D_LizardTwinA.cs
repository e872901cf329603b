/*
 * Drives a pooled melee twin enemy with a floating HP bar and a rage phase set off by its
 * partner's death. ShowEventC prepares the HP bar, resets skin and state, registers the unit as
 * the wave's TwinA, hooks Spine callbacks once and starts walking. Attacks are one-shot
 * animations: each start runs AttackCheckC, each completion goes through RangeOutAlarm back to
 * AttackSet. RageMode puts the unit in Push, whose animation start runs three hits and whose
 * completion swaps in the angry skin and returns to Attack. Dying triggers RageMode on a living
 * TwinB.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Enemy_D_LizardTwinA : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] float m_AtkDelay;
    /// <summary>
    /// Base walk speed, copied into m_MoveSpeed on each spawn.
    /// </summary>
    [SerializeField] float Speed;

    /// <summary>
    /// Reused for the HP bar position, 1.8 units above the unit.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3(0, 1.8f, 0);
    /// <summary>
    /// Created on the first show and kept across pooled reuses.
    /// </summary>
    EnemyHP m_EnemyHP;

    [HideInInspector]
    public bool m_Rage;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private void Update()
    {
        // The bar is hidden on death, which stops these position updates.
        if (m_EnemyHP != null && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.8f, 0f);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    IEnumerator<float> ShowEventC(float time)
    {
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.8f, 0f);
            // The bar is parented to the UI canvas transform rather than to the unit, which is why
            // Update has to move it.
            m_EnemyHP = GameObject.Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP,
                                               Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }
        //유닛 비활성화
        gameObject.SetActive(false);
        // Unlike the fire lizard, no random extra delay is added here.
        yield return Timing.WaitForSeconds(time);
        //초기화
        m_State = UnitState.Walk;
        m_Rage = false;
        m_SpineAni.timeScale = 1;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        // Registering as TwinA makes this unit reachable through the wave manager, the same way
        // SetHP reaches m_DL_TwinB.
        GameMgr.Instance._WaveMgr.m_DL_TwinA = this;
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
        m_AttackRange.AttackRangeSet(this);
        // Restoring the "defalt" skin, setup pose and applied state clears the angry skin left
        // from an earlier life in the pool.
        m_SpineAni.skeleton.SetSkin("defalt");
        m_SpineAni.skeleton.SetSlotsToSetupPose();
        m_SpineAni.AnimationState.Apply(m_SpineAni.skeleton);
        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = Speed;
        // The heal effect sits 0.2 to the outer side: +0.2 right of x = 0, -0.2 left of it.
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0 ? 0.2f : -0.2f, 0.3f, -1.6f);

        //이동 에니메이션 재생
        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        //Spine 이벤트 시작
        if (!m_DelegateCheck)
        {
            // Keeps a reused pooled object from subscribing the callbacks a second time.
            m_DelegateCheck = true;

            m_SpineAni.AnimationState.Start += delegate
            {
                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += delegate
            {
                CompleteEvent();
            };
        }

        //이동 시작
        MoveSet();

        //버프 세팅
        BuffSet();

        //알림 이펙트 출력
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// Shifts the buff icon 0.2 toward the center: -0.2 on the right half, +0.2 on the left.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    //----------------------------------Func
    public override void MoveSet()
    {
        // Only death blocks walking here; there is no stun check.
        if (!m_State.Equals(UnitState.Death))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0) : !(m_Tf.position.x > 0); //방향
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
            // Velocity points toward x = 0, e.g. speed 1.5, GetSpdValue 1 at x = -2 gives (1.5,
            // 0); the second argument is 1, or 0.5 while m_Rage is set.
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                                                                                            m_MoveSpeed * m_Buff.GetSpdValue() * 1, 0), 1f * (!m_Rage ? 1f : 0.5f), ref obj);
        }
    }

    public override void MoveReCall()
    {
        //적 유닛이 아닐때 이동
        if (m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0f) : !(m_Tf.position.x > 0); //방향
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 :
                                                                                             m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f * (!m_Rage ? 1f : 0.5f), ref obj);
        }
    }

    /// <summary>
    /// Empty override: this unit ignores every stun request.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
    }

    public override void AttackSet()
    {
        // Push blocks the call, so an attack can't interrupt the rage animation.
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            //이전 코루틴 초기화
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Attack;/*공격상태*/
            if (m_Enemy != null) m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            else if (m_Wall != null) m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            else if (m_Building != null) m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            CurRight = IsRight ? (m_SpineAni.skeleton.flipX) : !(m_SpineAni.skeleton.flipX);
            // Non-looping, so each swing ends in Complete, which re-selects a target and calls
            // AttackSet for the next swing.
            if (!m_Rage)
            {
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            else
            {
                m_SpineAni.AnimationState.SetAnimation(0, "angry_attack", false);
            }
        }
    }

    /// <summary>
    /// Interrupts walking or attacking with the one-shot "angry" animation in Push; its Start runs
    /// RageAttackCheckC and its Complete switches to the angry skin, and callers set m_Rage first,
    /// as SetHP does for TwinB.
    /// </summary>
    public void RageMode()
    {

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        m_State = UnitState.Push;
        m_SpineAni.AnimationState.SetAnimation(0, "angry", false);
    }



    public override void RangeAlarm(GameUnit _unit)
    {
        // A target already set is kept, but the attack restarts either way.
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
            // Negative values are damage shown as a positive number; heals are zeroed while
            // HealDbuff is active.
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

            // The bar never shows below 0: m_HP of -3 is shown as 0.
            if (m_HP > 0)
            {
                m_EnemyHP.UpdateHP(m_HP);
            }
            else
            {
                m_EnemyHP.UpdateHP(0);
            }

            //데미지를 받은경우
            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            //체력이 0이하일때
            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                // The partner enters rage only if it exists and isn't already dead.
                if (GameMgr.Instance._WaveMgr.m_DL_TwinB != null &&
                    GameMgr.Instance._WaveMgr.m_DL_TwinB.m_State != UnitState.Death)
                {
                    GameMgr.Instance._WaveMgr.m_DL_TwinB.m_Rage = true;
                    GameMgr.Instance._WaveMgr.m_DL_TwinB.RageMode();
                }
                // Hiding the bar also stops the Update repositioning.
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    //유닛 사망
    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        //시체 이펙트 (연기)
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        //콜라이더 초기화
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        //펑사운드
        GameMgr.Instance._SfxMgr.PlaySfx(289);

        //시간멈추고 없어짐
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        //보상 오픈 체크 (객체 몇개 남았는지)
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // A 2 s wait leaves the 0.5 s fade time to finish before the object goes back to
        // Pool_D_LizardTwinA.
        yield return Timing.WaitForSeconds(2f);

        //유닛 삭제
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_LizardTwinA.AddObj(gameObject);
        //보상 넣기
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    //------------------------------------------Funcs
    //------------------------------------------CallBacks
    //애니메이션 시작 이벤트
    public void StartEvent()
    {
        //공격
        if (m_State == UnitState.Attack)
        {
            // With no target left, the unit walks again instead of swinging.
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
        // A Push start is the "angry" animation from RageMode; its hits run while that animation
        // plays.
        if (m_State == UnitState.Push)
        {
            _corHandle = Timing.RunCoroutine(RageAttackCheckC());
        }
    }

    /// <summary>
    /// Three hits land 0.5, 1.3 and 1.9 s after the rage start, each through AttackCheck, which
    /// accepts Push state.
    /// </summary>
    IEnumerator<float> RageAttackCheckC()
    {/*공격 판정*/
        GameMgr.Instance._SfxMgr.PlaySfx(290);

        yield return Timing.WaitForSeconds(0.5f);

        AttackCheck();


        yield return Timing.WaitForSeconds(0.8f);

        AttackCheck();

        yield return Timing.WaitForSeconds(0.6f);

        AttackCheck();
    }

    public override void AttackCheck()
    {
        // Guards against a hit landing after death.
        if (m_State == UnitState.Death)
        {
            return;
        }

        m_AttackRange.RangeOutCheck();
        // With no enemy set, the first unit in range becomes the target.
        if (m_Enemy == null && m_AttackRange.List_AttackUnit.Count != 0)
        {
            m_Enemy = m_AttackRange.List_AttackUnit[0];
        }

        //근거리 공격 체크
        if (m_State == UnitState.Attack || m_State == UnitState.Push)
        {
            if (m_Enemy != null)
            {
                // Splash: up to 5 other units within 0.3 on x of the target are hit, and each
                // whose BeAttacked returns false is stunned 0.3 s; with 7 such units only the
                // first 5 in list order are hit.
                int _cnt = 0;

                for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count
                            && _cnt < 5
                            && m_Enemy != null; i++)
                {
                    if (!m_Enemy.Equals(GameMgr.Instance._PoolMgr.List_OurUnit[i])
                        && Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 0.3f)
                    {
                        _cnt++;

                        if (GameMgr.Instance._PoolMgr.List_OurUnit[i].BeAttacked(this))
                        {
                            // On true, i steps back so the next pass reads the same index again,
                            // as needed if the hit unit has left List_OurUnit.
                            i--;
                        }
                        else
                        {
                            GameMgr.Instance._PoolMgr.List_OurUnit[i].StunSet(0.3f, this);
                        }
                    }
                }

                // The main target is hit after the splash and stunned 0.3 s when BeAttacked
                // returns false.
                if (m_Enemy != null && !m_Enemy.BeAttacked(this))
                {
                    m_Enemy.StunSet(0.3f, this);
                }

                // If the target is the range's m_RunUnit, both are cleared so the next
                // RangeOutAlarm picks a new target.
                if (m_AttackRange.m_RunUnit != null && m_Enemy != null && m_Enemy == m_AttackRange.m_RunUnit)
                {
                    m_Enemy = null;
                    m_AttackRange.m_RunUnit = null;
                }
            }
            else if (m_Wall != null)
            {
                // Without an enemy, a wall is hit before a building.
                m_Wall.BeAttacked(this);
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
        }
    }

    IEnumerator<float> AttackCheckC()
    {/*공격 판정*/
        // Random.Range with int bounds excludes the maximum, so this picks 287 or 288.
        GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(287, 289));
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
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
                // With an enemy still set, AttackSet starts the next swing.
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        // The end of the "angry" animation swaps in the angry skin, resets and applies the pose,
        // and sets Attack so RangeOutAlarm below starts swinging with "angry_attack".
        if (m_State == UnitState.Push)
        {
            m_SpineAni.skeleton.SetSkin("angry");
            m_SpineAni.skeleton.SetSlotsToSetupPose();
            m_SpineAni.AnimationState.Apply(m_SpineAni.skeleton);
            m_State = UnitState.Attack;
        }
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
