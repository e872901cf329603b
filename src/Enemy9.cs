/*
 * Drives a boss enemy that spawns after a delay, walks toward the opposite side, and chooses
 * between attacking, roaring or healing based on its remaining health. Spine animation Start and
 * Complete events are the main clock: ShowEventC hooks them once, StartEvent launches the
 * coroutine for the state just entered, and CompleteEvent advances the state or re-evaluates
 * targets through RangeOutAlarm and AttackSet. The Timing coroutine handles such as _corHandle and
 * _corMove are shared, so each new action kills the previous ones first. SetHP feeds a floating
 * health bar and, at zero, starts the death sequence that returns the object to its pool and
 * restores the stage music.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Enemy9 : GameUnit
{

    /// <summary>
    /// 방패 범위
    /// 할당해주세요
    /// </summary>
    [UnityEngine.SerializeField]
    private ShieldRange m_ShieldRange; 

    // ----------------------------------------------------
    #region [ Stat ]

    [Header("-----------STAT----------")]

    /// <summary>
    /// 공격 딜레이
    /// 공격 후에
    /// </summary>
    [UnityEngine.SerializeField]
    private float m_AtkDelay;

    #endregion
    // ----------------------------------------------------

    /// <summary>
    /// 힐 체크
    /// </summary>
    private int m_HealCheck = 0;

    /// <summary>
    /// 체력 소환 패턴을 실행했는지
    /// </summary>
    private bool[] m_PaternTrigger = new bool[5];
    
    /// <summary>
    /// 걸을 때 코루틴 핸들
    /// </summary>
    private CoroutineHandle _corWalkSound;

    /// <summary>
    /// Floating health bar, created on the first spawn and only reinitialised on later spawns of
    /// the pooled object.
    /// </summary>
    private EnemyHP m_EnemyHP;
    /// <summary>
    /// Scratch position shared by Update and ShowEventC for placing the health bar.
    /// </summary>
    private Vector3 Pos_HPUI = new Vector3();

    //---------- Override --------------

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // The spawn sequence is stored in _corHandle, so a kill of that handle stops it until it
        // detaches itself just before MoveSet.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private void Update()
    {
        if (m_EnemyHP != null && m_EnemyHP.gameObject.activeSelf)
        {
            // The bar sits 0.4 units toward the facing side, so with FlipX false and x at 3 it is
            // placed at (3.4, 1, 0). Its y is fixed at 1 whatever the unit's height.
            Pos_HPUI.Set(m_Tf.position.x + (m_SpineAni.skeleton.FlipX == false ? 0.4f : -0.4f), 1, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        // The bar survives pooling, so a reused object only resets it to full with Init instead of
        // instantiating another.
        if(m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x + (m_SpineAni.skeleton.FlipX == false ? 0.4f : -0.4f), 1, 0);
            m_EnemyHP = GameObject.Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        // Clears the one-time forced roar flags so each spawn gets its own roars at the health
        // thresholds in AttackSet.
        for(int i =0; i < m_PaternTrigger.Length; i++)
        {
            m_PaternTrigger[i] = false;
        }
        
        // The unit stays hidden during the spawn wait, and the random 0 to 3 seconds added on top
        // staggers units given the same time.
        gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f,3f));

        m_State = UnitState.Walk;
        BuffInit();

        // The side comes from the current x: a positive x asks WaveMgr for a ready position on the
        // right.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet((GameUnit)this);
        m_ShieldRange.ShieldRangeSet(this);
        
        //-----------
        m_Wall = null;
        m_Enemy = null;
        m_HealCheck = 0;
        // The heal effect is offset toward the inner side: -0.9 when spawning on the right and 0.9
        // on the left.
        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0f ? -0.9f : 0.9f, 2.7f, 0);

        // Damage and heal number popups are offset 2.4 units toward the facing direction.
        m_UnitDmg.Init(m_SpineAni.skeleton.FlipX == true ? -2.4f : 2.4f);
        m_UnitHeal.Init(m_SpineAni.skeleton.FlipX == true ? -2.4f : 2.4f);

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);

        // AnimationState persists across pooled reuse, so this flag stops a later spawn from
        // adding the handlers again, which would run StartEvent and CompleteEvent twice per event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;

            m_SpineAni.AnimationState.Start += delegate (TrackEntry a)
            { 
                StartEvent(); 
            };
            m_SpineAni.AnimationState.Complete += delegate (TrackEntry a)
            { 
                CompleteEvent(); 
            };
        }

        // Detaches this spawn coroutine from _corHandle so MoveSet does not stop it before the BGM swap.
        _corHandle = default(CoroutineHandle);
        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
        // Swaps the stage music for track 4 using 1.5 second fades. UnitDeathC reverses the swap.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);

        yield return Timing.WaitForSeconds(1.5f);

        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, 4);
    }

    /// <summary>
    /// Places the buff icon to the left of the body for right-side units and slightly to the right
    /// for left-side units, keeping its height.
    /// </summary>
    private void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-2.56f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
        }
        
    }

    /// <summary>
    /// 초기에 왼쪽 끝 오른쪽 끝으로 조리용으로 가게 만듦
    /// 게임 오브잭트 끌 때마다 해줘야 함
    /// </summary>
    public override void MoveSet()
    {
        //죽었거나 스턴 상태라면 리턴
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        //알람받을 때 초기화 시작
        Timing.KillCoroutines(_corHandle);
        //이동 초기화
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Walk;

        // FlipX and CurRight both depend on the spawn side and IsRight, so a unit on the right
        // with IsRight true gets FlipX true and CurRight true.
        m_SpineAni.skeleton.FlipX = IsRight == true ? (m_Tf.position.x > 0) : !(m_Tf.position.x > 0);
        CurRight = IsRight == true ? (m_SpineAni.skeleton.FlipX == true) : m_SpineAni.skeleton.FlipX == false;

        m_SpineAni.AnimationState.SetAnimation(0, "run", true);

        // The velocity points toward the centre: with m_MoveSpeed 2, a speed buff of 1.5 and a
        // positive x, the vector is (-3, 0).
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref _corMove);
    }

    /// <summary>
    /// Restarts movement with the current speed buffs without touching the animation, and only
    /// while the unit is already walking.
    /// </summary>
    public override void MoveReCall()
    {
        //죽었거나 스턴 상태거나 걷는 중이 아니라면 리턴
        if (m_State.Equals(UnitState.Death) || StunCheck || m_State != UnitState.Walk)
            return;

        //이동 초기화
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
               
        m_SpineAni.skeleton.FlipX = IsRight == true ? (m_Tf.position.x > 0) : !(m_Tf.position.x > 0);
        CurRight = IsRight == true ? (m_SpineAni.skeleton.FlipX == true) : m_SpineAni.skeleton.FlipX == false;

        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref _corMove);
    }

    /// <summary>
    /// This override is empty, so stuns from other units have no effect on this boss.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit) { }

    /// <summary>
    /// 공격 설정
    /// </summary>
    public override void AttackSet()
    {
        //포효나 힐 중이라면 X
        if (m_State == UnitState.Shouting ||
            m_State == UnitState.Heal)
            return;

        //타이밍 중단
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        // The health fraction selects the behaviour table. For example, 450 of 1000 gives 0.45,
        // which falls in the middle band.
        float TempHP = (float)m_HP / (float)m_MaxHP;

        // Above 60 percent, a roll of 0 to 9 attacks on 0 through 7 and roars on 8 or 9, with no
        // healing.
        if(TempHP >= 0.6f)
        {
            int TempI = UnityEngine.Random.Range(0, 10);

            if (TempI <= 7)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "attack2", false);
            }
            else
            {
                m_State = UnitState.Shouting;
                m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
                _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
            }
        }
        else if(!m_PaternTrigger[0])
        {
            // The first call after falling below 60 percent always roars, and the flag limits this
            // to one forced roar per spawn. The 40 and 20 percent thresholds follow the same
            // pattern with flags 1 and 2.
            m_PaternTrigger[0] = true;
            m_State = UnitState.Shouting;
            m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
            _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
        }
        else if (TempHP < 0.6f && TempHP >= 0.4f)
        {
            int TempI = UnityEngine.Random.Range(0, 10);

            // Below 60 percent, the roll attacks on 0 to 4 (half the time), roars on 5 or 6, and
            // heals on 7 to 9.
            if (TempI >= 0 && TempI <= 4)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "attack2", false);
            }
            else if(TempI == 5 || TempI == 6)
            {
                m_State = UnitState.Shouting;
                m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
                _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
            }
            else
            {
                // Heal plays idle once, and its Complete event starts the HealActvie sequence.
                m_State = UnitState.Heal;
                m_SpineAni.AnimationState.SetAnimation(0, "idle", false);
            }
        }
        else if (!m_PaternTrigger[1])
        {
            m_PaternTrigger[1] = true;
            m_State = UnitState.Shouting;
            m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
            _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
        }
        else if (TempHP < 0.4f && TempHP >= 0.2f)
        {
            int TempI = UnityEngine.Random.Range(0, 10);
            if (TempI >= 0 && TempI <= 4)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "attack2", false);
            }
            else if (TempI == 5 || TempI == 6)
            {
                m_State = UnitState.Shouting;
                m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
                _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
            }
            else
            {
                m_State = UnitState.Heal;
                m_SpineAni.AnimationState.SetAnimation(0, "idle", false);
            }
        }
        else if (!m_PaternTrigger[2])
        {
            m_PaternTrigger[2] = true;
            m_State = UnitState.Shouting;
            m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
            _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
        }
        else
        {
            // Under 20 percent, after the third forced roar, the same 5-2-3 split applies.
            int TempI = UnityEngine.Random.Range(0, 10);
            if (TempI >= 0 && TempI <= 4)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "attack2", false);
            }
            else if (TempI == 5 || TempI == 6)
            {
                m_State = UnitState.Shouting;
                m_SpineAni.AnimationState.SetAnimation(0, "shouting", false);
                _corFreeFunc = Timing.RunCoroutine(MakeEnemyC());
            }
            else
            {
                m_State = UnitState.Heal;
                m_SpineAni.AnimationState.SetAnimation(0, "idle", false); 
            }
        }
    }

    private IEnumerator<float> MakeEnemyC()
    {
        // Waits 1.5 seconds into the roar before summoning.
        yield return Timing.WaitForSeconds(1.5f);

        GameUnit _unit;

        // Summons four units on the boss's side: two of type 17, one of 18 and one of 21, each
        // tagged with this wave number.
        for (int i =0; i < 2; i++)
        {
            _unit = GameMgr.Instance._WaveMgr.MakeEnemy(17, m_Tf.position.x > 0, -99f);
            _unit.m_WaveNum = m_WaveNum;
        }
        for (int i = 0; i < 1; i++)
        {
            _unit = GameMgr.Instance._WaveMgr.MakeEnemy(18, m_Tf.position.x > 0, -99f);
            _unit.m_WaveNum = m_WaveNum;
        }
        for (int i = 0; i < 1; i++)
        {
            _unit = GameMgr.Instance._WaveMgr.MakeEnemy(21, m_Tf.position.x > 0, -99f);
            _unit.m_WaveNum = m_WaveNum;
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // A new unit in range only replaces a null target, but an attack decision is made either
        // way.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }

        AttackSet();
    }

    public override void SetHP(int value)
    {
        //이미 죽은 상태라면?
        if (m_State == UnitState.Death ||
            m_HP <= 0)
        {
            // Returns early after death so hits during the fade cannot repeat the death sequence.
            return;
        }
        
        //만약 데미지라면?
        if(value < 0)
        { 
            m_UnitDmg.ActiveDmg(value * -1);
        }
        else if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
        {
            // Healing is shown only when no HealDbuff is active. With the debuff, the heal becomes
            // zero and HP is unchanged.
            m_UnitHeal.ActiveDmg(value);
        }
        else
        {
            value = 0;
        }

        m_HP += value;

        // Clamps healing at the maximum: 900 of 1000 healed by 300 ends at 1000.
        if (m_MaxHP < m_HP)
            m_HP = m_MaxHP;

        if (m_HP > 0)
        {
            m_EnemyHP.UpdateHP(m_HP);
        }
        else
        {
            // The bar never shows a negative value.
            m_EnemyHP.UpdateHP(0);
        }

        //Value가 0보다 작을 땐 공격이니깐 한 번 붉게욱 하게
        if (value < 0)
        {
            if (m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }
        }

        if (m_HP <= 0)
        {
            //있는 리스트에서 삭제함
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

            // The unit is removed from the enemy list and its bar is hidden before the state flips
            // to Death.
            m_EnemyHP.gameObject.SetActive(false);
            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corFreeFunc);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corWalkSound);

            // The death sequence is not stored in a handle, so the kills above do not affect it.
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    
    private IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        // Shield and hit colliders are disabled so projectiles and attacks pass through the fading
        // body.
        m_ShieldRange.m_collider.enabled = false;
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(161);

        // Setting timeScale to 0 holds the last pose while the sprite fades out over 0.5 seconds.
        m_SpineAni.timeScale = 0;

        Func.Instance.cocos2d.FadeOut(.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2f);

        // After two seconds, the music swap from ShowEventC is reversed back to the stage track.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, 4);
        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        // Returns the object to the Enemy9 pool, where a later ShowEvent reuses it.
        GameMgr.Instance._WaveMgr.Pool_Enemy9.AddObj(gameObject);

        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Runs on each Spine animation start and begins the work for the state that animation belongs
    /// to.
    /// </summary>
    public void StartEvent()
    {
        if(m_State == UnitState.Walk)
        {
            _corWalkSound = Timing.RunCoroutine(WalkSoundC());
        }

        if (m_State == UnitState.Attack)
        {
            // An attack with no enemy, wall or building falls back to walking.
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
        else if(m_State == UnitState.Shouting)
        {
            // A roar starts its delayed stun in _corHandle, so a later kill of that handle cancels
            // the stun.
            _corHandle = Timing.RunCoroutine(ShoutingCheckC());
        }
    }

    /// <summary>
    /// Plays two footstep sounds 1.2 seconds apart, each only if still walking, so stopping
    /// mid-step skips the second.
    /// </summary>
    private IEnumerator<float> WalkSoundC()
    {
        if (m_State == UnitState.Walk)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(163);
        }

        yield return Timing.WaitForSeconds(1.2f);

        if (m_State == UnitState.Walk)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(164);
        }
    }

    /// <summary>
    /// Steps through the heal on each Complete while in Heal. Step 0 plays defense_in, steps 1 to 4
    /// play defense and heal 300 each (up to 1200 in total), and step 5 plays defense_out.
    /// CompleteEvent ends the cycle at 6.
    /// </summary>
    private void HealActvie()
    {
        if (m_HealCheck == 0)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense_in", false);
        }
        else if(m_HealCheck == 1)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense", false);
            m_HealEffect.EffectActive();
            SetHP(300);
        }
        else if (m_HealCheck == 2)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense", false);
            m_HealEffect.EffectActive();
            SetHP(300);
        }
        else if (m_HealCheck == 3)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense", false);
            m_HealEffect.EffectActive();
            SetHP(300);
        }
        else if (m_HealCheck == 4)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense", false);
            m_HealEffect.EffectActive();
            SetHP(300);
        }
        else if(m_HealCheck == 5)
        {
            m_HealCheck++;
            m_SpineAni.AnimationState.SetAnimation(0, "defense_out", false);
        }
    }

    private IEnumerator<float> ShoutingCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(162);

        // The stun lands 3.4 seconds into the roar and hits every friendly unit within 8
        // horizontal units for 2 seconds.
        yield return Timing.WaitForSeconds(3.4f);

        for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
        {
            if (Func.Instance.DistanceX(GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position, m_Tf.position) < 8f)
            {
                GameMgr.Instance._PoolMgr.List_OurUnit[i].StunSet(2f, this);
            }
        }
    }

    /// <summary>
    /// 공격 체크
    /// </summary>
    public override void AttackCheck()
    {
        //이미 죽었으면 리턴
        if (m_State == UnitState.Death)
            return;

        // Refreshes the range list before picking a target. When no target is set, the first unit
        // in range becomes the target.
        m_AttackRange.RangeOutCheck();

        if (m_Enemy == null)
        {
            if (m_AttackRange.List_AttackUnit.Count != 0)
            {
                m_Enemy = m_AttackRange.List_AttackUnit[0];
            }
        }

        //공격상태라면?
        if (m_State == UnitState.Attack)
        {
            //적이 있다면 공격
            if (m_Enemy != null)
            {
                int TempI = 0;

                // Splash damage: up to five other friendly units standing within 0.3 horizontal
                // units of the target are hit before the target itself.
                for (int tempI = 0; tempI < GameMgr.Instance._PoolMgr.List_OurUnit.Count && TempI < 5 && m_Enemy != null; tempI++)
                {
                    if (m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[tempI] &&
                       Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[tempI].m_Tf.position) < 0.3f)
                    {
                        TempI++;
                        if (GameMgr.Instance._PoolMgr.List_OurUnit[tempI].BeAttacked(this))
                        {
                            // When BeAttacked returns true, the index is stepped back so the same
                            // slot is checked again on the next pass.
                            tempI--;
                        }
                    }
                }

                if (m_Enemy != null)
                { 
                    if (!m_Enemy.BeAttacked(this))
                    {
                    }
                }

                // A target that is the range's running unit is dropped after this hit, so the next
                // decision picks a new one.
                if(m_AttackRange.m_RunUnit != null && m_Enemy != null && m_Enemy == m_AttackRange.m_RunUnit)
                {
                    m_Enemy = null;
                    m_AttackRange.m_RunUnit = null;
                }
            }
            else if (m_Wall != null)
            {
                // Walls take priority over buildings when no unit is targeted.
                m_Wall.BeAttacked(this);
            }
            else if (m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
        }
    }

    /// <summary>
    /// 공격 딜레이 뒤 공격
    /// </summary>
    private IEnumerator<float> AttackCheckC()
    {
        // The attack sound plays at once, and the hit lands after m_AtkDelay seconds.
        GameMgr.Instance._SfxMgr.PlaySfx(160);

        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }

    /// <summary>
    /// 공격 범위에 나갈 때 호출 되는 함수
    /// 적팀 유닛 공격 범위 리셋 후 보고
    /// </summary>
    public override void RangeOutAlarm()
    {
        // Re-evaluates after an animation ends. It only acts while attacking, attacks again if any
        // target remains, and walks otherwise.
        m_AttackRange.RangeOutCheck();
        //만약 공격 과정중이었다면?
        if (m_State == UnitState.Attack)
        {
            //타겟이 없다면?
            if (m_Enemy == null)
            {
                //만약 공격 범위에 아무도 없다면?
                if (m_AttackRange.List_AttackUnit.Count == 0)
                {
                    //벽이나 건물이 없다면?
                    if (m_Wall == null && m_Building == null)
                    {
                        //움직여
                        MoveSet();
                    }
                    else
                    {
                        //있다면 공격
                        AttackSet();
                    }
                }
                else
                {
                    //공격 범위에 유닛이 있다면?
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
            }
            else //타켓이 있다면 공격
            {
                AttackSet();
            }
        }
    }

    /// <summary>
    /// 애니메이션이 끝나면 여기로 들어옴
    /// </summary>
    public override void CompleteEvent()
    {
        // Spine also fires Complete at the end of each loop of the looping run animation, so
        // walking units re-check their range every loop.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Idle)
        {
            RangeOutAlarm();
        }
        else if(m_State == UnitState.Shouting)
        {
            // After a roar the state is forced to Attack, so RangeOutAlarm either attacks or
            // resumes walking.
            m_State = UnitState.Attack;
            RangeOutAlarm();
        }
        else if(m_State == UnitState.Heal)
        {
            if(m_HealCheck <= 5)
            {
                HealActvie();
            }
            else if(m_HealCheck == 6)
            {
                // The heal cycle is done: the unit goes back to attacking and the counter resets
                // for the next heal.
                m_State = UnitState.Attack;
                RangeOutAlarm();
                m_HealCheck = 0;
            }
        }

        if (m_State == UnitState.Walk)
        {
            // Each walk loop restarts the footstep pair.
            _corWalkSound = Timing.RunCoroutine(WalkSoundC());
        }
    }

    /// <summary>
    /// Stops every stored coroutine handle when the object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corWalkSound);
    }
}
