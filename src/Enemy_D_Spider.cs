/*
 * Runs a ground spider boss that is reused from a pool and driven by MEC coroutines and Spine
 * animation events. ShowEvent starts ShowEventC, which prepares the HP bar, waits, resets state
 * and places the boss high above its lane, then ShowUpC spawns four babies, drops the boss and
 * hands off to MoveSet. Attacks loop through events: AttackSet picks an animation, its Start event
 * runs AttackCheckC for that animation, and its Complete event goes through RangeOutAlarm back to
 * AttackSet or MoveSet. HP thresholds in AttackSet unlock egg spawning and MoveOtherSideC, which
 * heals the boss and moves it to the other side, and death in SetHP ends in UnitDeathC returning
 * the object to the pool.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Enemy_D_Spider : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]     
    private float m_AtkDelay; //공격 딜레이
    [SerializeField]
    private SpiderFire m_Fire; //화염 패턴

    [HideInInspector]
    public List<GameUnit> List_SpiderWave; //거미 아기
    private Vector3 Pos_HPUI = new Vector3(); //체력 UI 위치
    private EnemyHP m_EnemyHP; //체력 UI
    /// <summary>
    /// Phase flags cleared on every appearance; only indexes 0 to 5 are read or set here: 0 and 3
    /// unlock egg rounds, 1 and 4 mark those rounds done, 2 and 5 mark the side changes started.
    /// </summary>
    private bool[] m_PaternTrigger = new bool[20];
    /// <summary>
    /// Number of egg-spawning rounds finished, 0, 1 or 2, used to choose which completion flag to
    /// set.
    /// </summary>
    private int m_SwipeNum;

    /// <summary>
    /// Entry point for an appearance; time is the delay before the boss shows up.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        /*------------------- 쇼 이벤트 -------------------*/

        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    void Update()
    {
        // ReferenceEquals skips Unity's overloaded null check, so this only tests whether the bar
        // was ever created.
        if (!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.7f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI); //체력바 이동
        }
    }

    /*------------------- 쇼 이벤트 -------------------*/
    IEnumerator<float> ShowEventC(float time)
    {
        // The bar is created once and kept across pool reuse; later appearances only reset it to
        // full HP.
        if (m_EnemyHP == null) //체력바 불러옴
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.7f, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }
        // The object stays hidden for the whole wait, so nothing shows or collides before the boss
        // enters.
        gameObject.SetActive(false);   

        m_Fire.m_Master = this;

        // Adds 0 to 3 random seconds on top of the given delay, so several spawns don't arrive
        // together.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f)); //대기 후 행동 시작
        /*----------  기본 세팅 ----------*/
        m_State = UnitState.Death; //죽었다는 상태 아무것도 못함
        BuffInit(); //버프 초기화
        // Starts at height 13, 4.5 units closer to the center than the ready position; for example
        // a ready x of 10 on the right side gives 5.5. The later descent uses the ready y.
        m_Tf.position = new Vector3(GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0).x + (m_Tf.position.x > 0 ? -4.5f : 4.5f), 13f, 
            GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f).z); //높이 13까지 올라가야함
        m_Outline = false; //외곽선 해제
        /*-------------------------------*/
        gameObject.SetActive(true);
        // The Death state set above keeps MoveSet, AttackSet and SetHP inert until ShowUpC
        // switches to Walk.
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));

        m_SwipeNum = 0;
        // Clearing the flags makes a pooled boss replay its full phase sequence from the first
        // threshold.
        System.Array.Clear(m_PaternTrigger, 0, m_PaternTrigger.Length);
        m_Wall = null;
        m_Enemy = null;

        // A speed of zero in the inspector falls back to 1.5.
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;
        
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0f ? 0.2f : -0.2f, 0.3f, -1.6f);

        m_SpineAni.timeScale = 1f;

        // Handlers are added only on the first appearance; adding them again on reuse would run
        // StartEvent and CompleteEvent more than once per animation.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (TrackEntry track) { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate (TrackEntry track) { CompleteEvent(); };
        }

        // ShowUpC runs alongside the rest of this coroutine, which only goes on to switch the
        // music.
        _corHandle = Timing.RunCoroutine(ShowUpC());

        BuffSet(); //버프 표시

        // Warns the player about this enemy, using the index shifted down by one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1); //적 경고
        // Fades out the stage music over 1.5 s, then fades in track 4; UnitDeathC restores the
        // stage track.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);
        yield return Timing.WaitForSeconds(1.5f);
        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, 4);

    }

    //최초에 올라오는 이벤트
    IEnumerator<float> ShowUpC()
    {
        // Four babies go at 2 and 2.5 units on each side of the boss's x.
        List_SpiderWave.Add(GameMgr.Instance._WaveMgr.MakeSpiderBaby(m_Tf.position.x - 2f, true, m_WaveNum)); //양옆자리에 아기거미 배치
        List_SpiderWave.Add(GameMgr.Instance._WaveMgr.MakeSpiderBaby(m_Tf.position.x - 2.5f, true, m_WaveNum));
        List_SpiderWave.Add(GameMgr.Instance._WaveMgr.MakeSpiderBaby(m_Tf.position.x + 2f, true, m_WaveNum));
        List_SpiderWave.Add(GameMgr.Instance._WaveMgr.MakeSpiderBaby(m_Tf.position.x + 2.5f, true, m_WaveNum));
        
        // The bar is hidden during the descent and shown again once the boss can fight.
        m_EnemyHP.gameObject.SetActive(false); //체력바 숨김

        // Drops the boss from height 13 to the ready y over 2.5 s; the loop below waits on this
        // handle.
        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f).y),2.5f, 1, ref obj);
        //좌우 플립
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
        //현재 보고 있는 방향
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

        m_SpineAni.AnimationState.SetAnimation(0, "실seal_bboom_gi", false); //실seal_bboom_gi 이벤트 실행
        GameMgr.Instance._SfxMgr.PlaySfx(295);

        while (Timing.IsRunning(_corMove)) //움직이는 것이 끝
        {
            yield return 0;
        }

        // Extra 0.83 s after landing before the boss becomes active.
        yield return Timing.WaitForSeconds(0.83f);

        /*---------- 기본세팅 ----------*/
        OutlineReset(); //외곽선 초기화
        m_Wall = null;
        m_Enemy = null;
        m_State = UnitState.Walk;//상태
        // The hit box is enabled only here, so the boss can't be targeted while entering.
        m_Box2d.enabled = true;//박스
        m_AttackRange.AttackRangeSet(this);//공격범위
        /*---------------------------*/
        m_EnemyHP.gameObject.SetActive(true);//체력바
        // Only runs because the state was set to Walk just above; MoveSet does nothing in Death.
        MoveSet();
    }

    private void BuffSet()
    {
        // The buff icon moves 0.2 units toward the center, to the left when the boss is on the
        // right side.
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
        }
    }
    /* -------------------------------- 스파인 &  -------------------------------- */

    //움직임 셋
    public override void MoveSet()//스파인 
    {
        // Death also covers the entry and the side change, so outside calls can't interrupt them.
        if (!m_State.Equals(UnitState.Death))
        {
            m_SpineAni.timeScale = 1;

            Timing.KillCoroutines(_corHandle);//코루틴 핸들
            Timing.KillCoroutines(_corMove);//움직이는 코루틴 킬
            m_State = UnitState.Walk;//이동 상태
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true; //이미지 좌우 플립
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

            // Walks toward x = 0 without end: from the right side the velocity is negative. For
            // example speed 1.5 with a buff factor of 1 at x = 4 gives -1.5 per second.
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue() * 1f, 0f),
            1f, ref obj);
        }
    }
    /// <summary>
    /// Restarts the movement loop with the current buff speed, without restarting the run
    /// animation, and only while walking.
    /// </summary>
    public override void MoveReCall() 
    {
        if (m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);//코루틴 핸들
            Timing.KillCoroutines(_corMove);//움직이는 코루틴 킬
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true; //이미지 좌우 플립
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f),
            1f, ref obj);
        }
    }
    //지상_긴거미_보스용에는 스턴이 없음
    public override void StunSet(float time, GameUnit _unit)
    {}
    
    public override void AttackSet()
    {
        // Push is excluded as well as Death, so no attack starts while the boss is being pushed.
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);//코루틴 핸들
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Attack;//움직이지는 않고 공격하는 사이클임
            // The float casts keep the ratio fractional; for example 700 of 1000 gives 0.7, which
            // opens the first egg phase.
            float HpRatio = (float)m_HP / (float)m_MaxHP;
            /*---------------------- 좌우 플립 ---------------------*/
            if (m_Enemy != null)
            {
                // Faces the target chosen in this order: enemy, then wall, then building.
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            /*-----------------------------------------------------*/
            //70%에 스위핑
            if (HpRatio <= 0.7f && !m_PaternTrigger[0])
            {
                m_PaternTrigger[0] = true;
            }
            //40%2스위핑
            if (HpRatio <= 0.4f && !m_PaternTrigger[3] && m_PaternTrigger[2])
            {
                m_PaternTrigger[3] = true;
            }

            // Branches run in phase order, one step per call. Egg spawning repeats until
            // AttackCheckC sets flag 1, and the next call starts the side change.
            if (m_PaternTrigger[0] && !m_PaternTrigger[1])
            {
                m_SpineAni.AnimationState.SetAnimation(0, "spawning2", false);
            }
            else if(m_PaternTrigger[1] && !m_PaternTrigger[2])
            {
                m_PaternTrigger[2] = true;
                m_SpineAni.AnimationState.SetAnimation(0, "실seal_bboom_gi2", false);
                // The target side is the opposite of the current one: a boss at positive x moves
                // left.
                _corHandle = Timing.RunCoroutine(MoveOtherSideC(!(m_Tf.position.x > 0f)));
            }
            else if(m_PaternTrigger[3] && !m_PaternTrigger[4])
            {
                m_SpineAni.AnimationState.SetAnimation(0, "spawning2", false);
            }
            else if (m_PaternTrigger[4] && !m_PaternTrigger[5])
            {
                m_PaternTrigger[5] = true;
                m_SpineAni.AnimationState.SetAnimation(0, "실seal_bboom_gi2", false);
                _corHandle = Timing.RunCoroutine(MoveOtherSideC(!(m_Tf.position.x > 0f)));
            }
            else if(m_Enemy == null && m_Building != null)
            {
                // Against a building with no unit enemy only the bite is used.
                m_SpineAni.AnimationState.SetAnimation(0, "attack3", false);
            }
            else
            {
                // Random.Range on ints excludes 10, so 0 to 6 gives attack3 seven times in ten and
                // breath three times.
                if (Random.Range(0, 10) <= 6)
                {
                    m_SpineAni.AnimationState.SetAnimation(0, "attack3", false);
                }
                else
                {
                    m_SpineAni.AnimationState.SetAnimation(0, "breath", false);
                }
            }

            
        }
    }

    /// <summary>
    /// Side change: right is the target side. The Death state blocks movement, attacks and damage
    /// until the boss lands again.
    /// </summary>
    IEnumerator<float> MoveOtherSideC(bool right)
    {
        /*---------------------- 변경 ---------------------*/
        m_State = UnitState.Death;//상태
        m_Box2d.enabled = false;//박스
        m_AttackRange.AttackRangeSet(this);//공격범위
        m_AttackRange.m_BoxCollider.enabled = false;

        OutlineReset(); //외곽선 초기화

        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true; //방향 전환

        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        /*---------------------------------------------------*/
        m_EnemyHP.gameObject.SetActive(false); //체력바
        yield return Timing.WaitForSeconds(1.6f); //1.6초 움직이지 않음


        // Heals 1000, capped at max HP; for example 9500 of 10000 becomes 10000.
        m_UnitHeal.ActiveDmg(1000);
        m_HP += 1000;
        if (m_MaxHP < m_HP)
        {
            m_HP = m_MaxHP;
        }

        m_EnemyHP.UpdateHP(m_HP);

        m_HealEffect.EffectActive();

        // Rises back toward height 13 before moving horizontally.
        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, 13),
        2, -1, ref obj);

        GameMgr.Instance._SfxMgr.PlaySfx(296);

        while (Timing.IsRunning(_corMove)) //움직이는 것이 끝
        {
            yield return 0;
        }

        yield return Timing.WaitForSeconds(3f);

        // Teleports horizontally while out of view, to 4.5 units inside the target side's ready x.
        m_Tf.position = new Vector3(GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, right).x + (right ? -4.5f : 4.5f), m_Tf.position.y, m_Tf.position.z); //위치 변경

        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_Tf.position.x, GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, right).y),
        2.5f, 1, ref obj);

        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f ? true : false : m_Tf.position.x > 0f ? false : true;
        //현재 보고 있는 방향
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

        m_SpineAni.AnimationState.SetAnimation(0, "실seal_bboom_gi", false); //실_seal_bboom_gi 이벤트 실행
        GameMgr.Instance._SfxMgr.PlaySfx(295);

        while (Timing.IsRunning(_corMove)) //움직이는 것이 끝
        {
            yield return 0;
        }

        yield return Timing.WaitForSeconds(0.83f);

        /*---------- 기본세팅 ----------*/
        m_EnemyHP.gameObject.SetActive(true); //체력바

        m_State = UnitState.Attack; //공격 상태
        // Both colliders turned off at the start are turned back on here.
        m_AttackRange.m_BoxCollider.enabled = true; //박스콜라이더 켬
        m_Box2d.enabled = true;

        // Resumes combat through RangeOutAlarm, which attacks again or walks on.
        CompleteEvent(); // Idle로 돌아감
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // A current target is kept; a new unit only fills an empty slot.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    /* -------------------------------- 이펙트 & 데미지, 죽음 & 공격 !!-------------------------------- */
    public override void SetHP(int value)//데미지를 주고 받고
    {
        // The m_HP > 0 check stops a second death run if damage arrives again before the state
        // changes.
        if (m_State != UnitState.Death && m_HP > 0)
        {
            if (value < 0)
            {
                // Negative values are damage; the popup shows the size, so -150 shows 150.
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    m_UnitHeal.ActiveDmg(value);
                }
                else
                {
                    // A heal debuff turns the heal into zero, so HP stays the same.
                    value = 0;
                }
            }

            m_HP += value;
            //최대
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            //적 체력바 UPDATE
            if (m_HP > 0) //체력바 업데이트
            {
                // The bar never gets a negative value: HP 100 hit for 150 gives -50 and the bar
                // shows 0.
                m_EnemyHP.UpdateHP(m_HP);
            }
            else
            {
                m_EnemyHP.UpdateHP(0);
            }

            //데미지일 때
            if (value < 0 && m_HP > 0)
            {
                // Red blink only on a hit the boss survives.
                HitBlink(ColorType.Red, 1);//데미지일 때 외곽선 깜빡임 말고
            }


            //사망일 때
            if (m_HP <= 0)
            {
                GameMgr.Instance._SfxMgr.PlaySfx(294); //Death 사운드

                // Removed from the enemy list at once, so other code stops treating it as live
                // while the death runs.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this); //리스트 삭제

                m_EnemyHP.gameObject.SetActive(false); //체력바
                m_State = UnitState.Death; //죽었다는 상태 아무것도 못함

                // Stops attack, move and blink coroutines so none of them can act on the dead
                // boss.
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }
    
    IEnumerator<float> UnitDeathC()
    {
        /*---------------------- 초기화 ---------------------*/
        m_Buff.AllBuffOff(); //버프 OFF
        m_HealEffect.AllEffectOff(); //힐 이펙트 OFF
        /*--------------------- 골드 생산 --------------------*/
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position); //죽음 이펙트

        /*---------------------- 변경 ---------------------*/
        m_Box2d.enabled = false;//박스
        m_AttackRange.m_BoxCollider.enabled = false;//공격 레인지 박스 콜라이더

        GameMgr.Instance._SfxMgr.PlaySfx(137);

        // Freezes the animation while the fade-out plays.
        m_SpineAni.timeScale = 0;

        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni); //페이드 아웃 모션

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // If death came during a breath, the flame is stopped at once instead of waiting out its
        // timer.
        if(m_SpineAni.state.Tracks.Items[0] != null && m_SpineAni.state.Tracks.Items[0].Animation.name == "breath")
        {
            m_Fire.KillFireNow();
        }

        // The boss music keeps playing 2 s after death before the stage track comes back.
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, 4);
        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);
        /*------------------ 리스트 초기화 -----------------*/
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        // Returned to its pool; ShowEventC resets it on the next use.
        GameMgr.Instance._WaveMgr.Pool_D_Spider.AddObj(gameObject); //삭제는 부하가 크기 때문에 풀로 관리하여 재활용한다

        GameMgr.Instance._RewardUI.RewardCheck(this);
        // Counts as one kill.
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    

    /* ------------------------------------------------------------------------------------ */

    /* --------------------  Attack --------------------  */
    public void StartEvent()
    {
        // Runs on every animation start, but only attack animations matter; with no target left
        // the boss walks on.
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    //범위 들어왔을 경우
    public override void AttackCheck()
    {
        // Returns at once if the boss is dead.
        if (m_State == UnitState.Death) //데스 예외처리
        {
            return;
        }

        // Refreshes the range list before a fallback target is taken from it.
        m_AttackRange.RangeOutCheck();
        if (m_Enemy == null && m_AttackRange.List_AttackUnit.Count != 0)
        {
            m_Enemy = m_AttackRange.List_AttackUnit[0];
        }

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null)
            {
                // Splash damage: up to five other allied units within 0.3 x-units of the target
                // are hit. A true result from BeAttacked steps i back so the same index is read
                // again; otherwise the unit is stunned for 0.3 s. idx also bounds the loop when i
                // steps back.
                for (int idx = 0, i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count && idx < 5 && m_Enemy != null; i++)
                {
                    if (m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[i] && Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 0.3f)
                    {
                        idx++;
                        if (GameMgr.Instance._PoolMgr.List_OurUnit[i].BeAttacked(this))
                        {
                            i--;
                        }
                        else
                        {
                            GameMgr.Instance._PoolMgr.List_OurUnit[i].StunSet(0.3f, this);
                        }

                    }
                }
                // The main target is hit last and gets the same stun when BeAttacked returns
                // false.
                if (m_Enemy != null && !m_Enemy.BeAttacked(this))
                {
                    m_Enemy.StunSet(0.3f, this);
                }

                // If the target is the unit the range marks as running, both are cleared, so
                // RangeOutAlarm picks a new target next.
                if (m_AttackRange.m_RunUnit != null && m_Enemy != null && m_Enemy == m_AttackRange.m_RunUnit)
                {
                    m_Enemy = null; //null 넣어줌
                    m_AttackRange.m_RunUnit = null;
                }
            }
            else if (m_Wall != null)
            {
                {
                    m_Wall.BeAttacked(this);
                }
            }
            else if (m_Building != null)
            {
                {
                    m_Building.BeAttacked(this);
                }
            }
        }
    }

    /// <summary>
    /// Chooses the effect by the name of the animation now on track 0, which AttackSet has just
    /// set.
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
        if(m_SpineAni.state.Tracks.Items[0].Animation.name == "attack3")
        {
            // The int range excludes 293, so this plays 291 or 292.
            GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(291, 293));
            yield return Timing.WaitForSeconds(m_AtkDelay);
            AttackCheck();
        }
        else if(m_SpineAni.state.Tracks.Items[0].Animation.name == "breath")
        {
            GameMgr.Instance._SfxMgr.PlaySfx(293);
            yield return Timing.WaitForSeconds(2.4f); //브레스 대기 시간 2.4초
            for (int i = 0; i < 2; i++)
            {
                var _Ignition = GameMgr.Instance._PoolMgr.Pool_Ignition.GetNextObj();
                Ignition ignition = _Ignition.GetComponent<Ignition>();
                if (i == 0)
                {
                    // Two fire spots, 2.7 and 3.6 units in front of the boss: on the left when
                    // flipX is false, on the right when true.
                    ignition.BowIgnitionActive(3, new Vector3(m_Tf.position.x + (!m_SpineAni.skeleton.flipX ? -2.7f : 2.7f), -1.2f, -1), 5f); //불 모형
                }
                else
                {
                    ignition.BowIgnitionActive(3, new Vector3(m_Tf.position.x + (!m_SpineAni.skeleton.flipX ? -3.6f : 3.6f), -1.2f, -1), 5f); //불 모형
                }
            }
            // The flame burns for 1.3 s, then is switched off.
            m_Fire.FireActive(true, !m_SpineAni.skeleton.flipX);
            yield return Timing.WaitForSeconds(1.3f); //화염방사 유지시간 1.3초
            m_Fire.FireActive(false, !m_SpineAni.skeleton.flipX);
        }
        else if(m_SpineAni.state.Tracks.Items[0].Animation.name == "spawning2")
        {
            // Five eggs are thrown 0.3 s apart after a 2.6 s wind-up, about 1.2 s of throwing.
            yield return Timing.WaitForSeconds(2.6f); //뿌리기 컷
            int i = 0;
            while (i < 5)
            {
                var egg = GameMgr.Instance._PoolMgr.Pool_SpiderEgg.GetNextObj();
                SpiderEgg obj = egg.GetComponent<SpiderEgg>();

                obj.EggActive(m_Tf.position, !m_SpineAni.skeleton.flipX, this);

                yield return Timing.WaitForSeconds(0.3f);
                i++;
            }


            // Marks an egg round finished only after every egg is out. The first round sets flag 1
            // and the second sets flag 4, which lets AttackSet start the matching side change.
            if(m_SwipeNum == 0 && !m_PaternTrigger[1])
            {
                m_PaternTrigger[1] = true;
                m_SwipeNum = 1;
            }
            else if(m_SwipeNum == 1 && !m_PaternTrigger[4])
            {
                m_PaternTrigger[4] = true;
                m_SwipeNum = 2;
            }
        }
    }

    /// <summary>
    /// Called when a target leaves range and after each animation completes.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                // With nothing left to attack the boss walks on; otherwise it takes the first unit
                // still in range, or the wall or building.
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                {
                    MoveSet();
                }
                else if (m_AttackRange.List_AttackUnit.Count != 0) //리스트에 다른 타겟이 있으면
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
                // The current target is still set, so the boss just attacks again.
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        // After death, a completed animation does nothing.
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops every coroutine handle so none of them runs on after the object is destroyed.
    /// </summary>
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
