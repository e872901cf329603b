/*
 * Drives a boss enemy that walks toward x = 0 from whichever side it spawns on and alternates idle
 * animations with timed summons of mummy enemies, while a separate HP bar follows it on the UI
 * canvas. ShowEvent starts a delayed setup that resets pooled state, registers the unit with the
 * wave manager and hooks Spine's Start and Complete events once. Each completed animation calls
 * CompleteEvent, then RangeOutAlarm, then AttackSet, which picks the next animation, so the Spine
 * events are what keep the unit acting. SkillStackCheck, called from outside, plays up to three
 * track-1 overlays; the third makes the next summon the advanced one. Reaching zero HP runs a
 * death sequence that ends by returning the object to its pool.
 */
using Spine.Unity;
using Spine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using MEC;

public class Enemy_D_Pharaoh : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay;

    /// <summary>
    /// Set by the third SkillStackCheck call; the next summon decision in AttackSet then uses the
    /// advanced summon and clears this flag.
    /// </summary>
    private bool m_SummonCheck=false;

    /// <summary>
    /// Created on the first show only; a pooled object that is shown again reuses the same bar and
    /// just re-initialises it.
    /// </summary>
    private EnemyHP m_EnemyHP=null;

    /// <summary>
    /// Counts idle decisions, and AttackSet summons once it reaches 5. After a basic summon it
    /// restarts at 1, giving four idles (2, 3, 4, 5) before the next summon. After an advanced
    /// summon it stays at 0, giving five idles.
    /// </summary>
    private int m_IdleCheck = 0;

    /// <summary>
    /// While true, CompleteEvent returns at once; CompAddDelayC clears it 0.68 s after a track-1
    /// overlay starts.
    /// </summary>
    private bool m_CompBlock = false; //MoveSet/AttackSet Bool
    /// <summary>
    /// One vector reused for every HP bar placement.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3();

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The handle is stored in _corHandle, which MoveSet, MoveReCall and AttackSet kill.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private void Update()
    {
        if(m_EnemyHP != null && m_EnemyHP.gameObject.activeSelf)
        {
            // Places the bar 0.5 further from the centre at a fixed height of 2.7. For example, x
            // = 3 gives 3.5 and x = -2 gives -2.5; x = 0 counts as the left side and gives -0.5.
            Pos_HPUI.Set(m_Tf.position.x + (m_Tf.position.x > 0 ? 0.5f : -0.5f), 2.7f, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, 1f, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        // The unit stays hidden for the requested time plus 0 to 3 random seconds, so time = 2
        // waits between 2 and 5 s.
        gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        GameMgr.Instance._WaveMgr.m_Pharaoh = this;

        m_State = UnitState.Walk;
        BuffInit();
        // The side is read from the position before it is replaced, so a unit keeps the side it
        // was placed on.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0 ? true : false);
        m_Pol2d.enabled = true;
        m_Outline = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));

        //Attack
        m_AttackRange.AttackRangeSet(this);
        // Targets and summon flags are cleared here because a pooled object would otherwise keep
        // them from its previous life.
        m_Wall = null;
        m_Enemy = null;
        m_SummonCheck = false;
        m_CompBlock = false;

        m_HealEffect.transform.localPosition = new Vector3(0f, 1.2f, -1.6f);

        // Starting at 5 makes the first AttackSet decision a summon instead of an idle.
        m_IdleCheck = 5;
        //Attack

        //Start
        m_SpineAni.timeScale = 1f;

        m_SpineAni.AnimationState.SetAnimation(0, "walking", true);
        m_CardIndex = 0;

        m_MoveSpeed = 1f;

        //Move Delegate
        if (m_DelegateCheck == false)
        {
            // A reused pooled object must not subscribe again; duplicate handlers would run
            // StartEvent and CompleteEvent twice for each animation.
            m_DelegateCheck = true;

            m_SpineAni.AnimationState.Start += delegate { StartEvent(); };
            m_SpineAni.AnimationState.Complete += delegate { CompleteEvent(); };
        }
        //Move Delegate

        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
        // Fades out the ground BGM; BossSoundC then fades in BGM 4 after 1.6 s, unless the game is
        // already over.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);
        Timing.RunCoroutine(BossSoundC());
    }

    IEnumerator<float> BossSoundC()
    {
        yield return Timing.WaitForSeconds(1.6f);

        if(GameMgr.Instance._EventMgr.m_GameOver == false)
            GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, 4);
    }

    private void BuffSet()
    {
        // Shifts the buff display 0.2 toward the outer side, matching the HP bar offset in Update.
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        }
    }

    public override void MoveSet()
    {
        // Skipped when dead or stunned. Loop sound 314 is stopped before it is replayed so that it
        // never plays twice.
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false)
        {
            GameMgr.Instance._SfxMgr.StopSfx(314);
            GameMgr.Instance._SfxMgr.PlaySfxLoop(314);

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;

            // Faces the unit toward the centre; CurRight then records that facing relative to
            // IsRight.
            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0) : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            m_SpineAni.AnimationState.SetAnimation(0, "walking", true);
            // The velocity points toward x = 0 and is scaled by the speed buff. At x = 4 with
            // speed 1 and a buff value of 1.2, it is (-1.2, 0).
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(m_Tf.position.x > 0 ? new Vector2(m_MoveSpeed * m_Buff.GetSpdValue() * -1, 0) : new Vector2(m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    public override void MoveReCall()
    {
        // Runs only while walking. It rebuilds the movement loop with the current speed buff but
        // leaves the animation and loop sound alone.
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_SpineAni.skeleton.flipX = IsRight ? (m_Tf.position.x > 0) : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(m_Tf.position.x > 0 ? new Vector2(m_MoveSpeed * m_Buff.GetSpdValue() * -1, 0) : new Vector2(m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    public override void StunSet(float time, GameUnit _unit)
    {
        // Stuns have no effect on this unit, because the override returns without calling the
        // base.
        return;
    }

    public void SkillStackCheck()
    {
        // Calls made after three steps do nothing until the advanced summon finishes and
        // Summon1CoolTimeC sets m_CardIndex back to 0.
        if (m_CardIndex < 3)
        {
            m_CompBlock = true;

            if (m_CardIndex == 0)
            {
                m_SpineAni.AnimationState.SetAnimation(1, "level1_start", false);
            }
            else if (m_CardIndex == 1)
            {
                m_SpineAni.AnimationState.SetAnimation(1, "level2_start", false);
            }
            else if (m_CardIndex == 2)
            {
                m_SummonCheck = true;
                m_SpineAni.AnimationState.SetAnimation(1, "level3_start", false);
                // Setting 3 means two more idle decisions (3 to 4, 4 to 5) before the advanced
                // summon.
                m_IdleCheck = 3;
            }

            // _corStun holds the block-release timer here. A running one is killed so that only
            // the latest 0.68 s window lifts the block.
            if (Timing.IsRunning(_corStun))
            {
                Timing.KillCoroutines(_corStun);
            }
            _corStun = Timing.RunCoroutine(CompAddDelayC());

            m_CardIndex++;
        }
    }

    IEnumerator<float> CompAddDelayC()
    {
        // The completion block lasts 0.68 s from the overlay start.
        yield return Timing.WaitForSeconds(0.68f);

        m_CompBlock = false;

        // If track 0 is still playing a summon when the block lifts, its own Complete will drive
        // the next step; calling CompleteEvent here as well would decide twice for one animation.
        // A summon that already completed while blocked is handled here instead.
        if (m_State != UnitState.Death && m_SpineAni.state.Tracks.Items[0] != null && ((m_SpineAni.state.Tracks.Items[0].Animation.name == "summons" || m_SpineAni.state.Tracks.Items[0].Animation.name == "advanced_summons") == false || m_SpineAni.state.Tracks.Items[0].IsComplete))
        {
            CompleteEvent();
        }
    }

    public override void AttackSet()
    {
        // Push and Stun states are excluded, so those states keep control of the unit's animation.
        if (m_State != UnitState.Death && m_State != UnitState.Push && m_State != UnitState.Stun)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            // Facing priority is enemy first, then wall, then building; with no target, the facing
            // set by MoveSet stays.
            if (m_Enemy != null)
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? true : false;
            else if (m_Wall != null)
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x > m_Tf.position.x ? true : false;
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x > m_Tf.position.x ? true : false;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            if (m_IdleCheck >= 5)
            {
                m_IdleCheck = 0;

                if (m_SummonCheck == false)
                {
                    m_IdleCheck = 1;

                    m_State = UnitState.Attack;

                    m_SpineAni.AnimationState.SetAnimation(0, "summons", false);
                    // _corFreeFunc is the handle SetHP kills on death, so a pending summon never
                    // spawns after the boss dies.
                    _corFreeFunc = Timing.RunCoroutine(Summon1CoolTimeC(1));
                }
                else
                {
                    m_SummonCheck = false;

                    m_State = UnitState.Attack;

                    m_SpineAni.AnimationState.SetAnimation(0, "advanced_summons", false);
                    // The advanced summon also plays the level0_start overlay and blocks
                    // completion, just as the SkillStackCheck steps do.
                    m_SpineAni.AnimationState.SetAnimation(1, "level0_start", false);

                    m_CompBlock = true;
                    if (Timing.IsRunning(_corStun))
                    {
                        Timing.KillCoroutines(_corStun);
                    }
                    _corStun = Timing.RunCoroutine(CompAddDelayC());
                    _corFreeFunc = Timing.RunCoroutine(Summon1CoolTimeC(2));
                }
            }
            else
            {
                m_IdleCheck++;
                m_State = UnitState.Idle;
                m_SpineAni.AnimationState.SetAnimation(0, "idle", false);
            }
        }
    }

    /// <summary>
    /// Mode 1 spawns three D_WeaselMummy1 after 1.5 s; any other value spawns four D_WeaselMummy2
    /// after 3 s and restarts the SkillStackCheck cycle. The walking loop sound stops first because
    /// the unit is standing still.
    /// </summary>
    IEnumerator<float> Summon1CoolTimeC(int num)
    {
        GameMgr.Instance._SfxMgr.StopSfx(314);

        if (num == 1)
        {
            yield return Timing.WaitForSeconds(1.5f);

            GameMgr.Instance._SfxMgr.PlaySfx(271);
            int z_num = 0;

            for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
            {
                if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Index == UnitKind.D_WeaselMummy1)
                {
                    z_num++;
                }
            }

            // Basic mummies are capped at 50 alive. Spawns are at +1.1, +2.2 and +3.3 on x, 0.1 s
            // apart, so a boss at x = -6 spawns at -4.9, -3.8 and -2.7. The offsets are positive
            // on either side.
            if (z_num < 50)
            {
                GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy1, m_Tf.position.x + 1.1f, m_WaveNum);
                yield return Timing.WaitForSeconds(0.1f);
                GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy1, m_Tf.position.x + 2.2f, m_WaveNum);
                yield return Timing.WaitForSeconds(0.1f);
                GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy1, m_Tf.position.x + 3.3f, m_WaveNum);
            }
            else
            {
                yield return Timing.WaitForSeconds(0.2f);
            }
        }
        else
        {
            // The advanced spawns have no cap and use four offsets, up to +4.4.
            yield return Timing.WaitForSeconds(3f);

            GameMgr.Instance._SfxMgr.PlaySfx(272);
            GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy2, m_Tf.position.x + 1.1f, m_WaveNum);
            yield return Timing.WaitForSeconds(0.1f);
            GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy2, m_Tf.position.x + 2.2f, m_WaveNum);
            yield return Timing.WaitForSeconds(0.1f);
            GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy2, m_Tf.position.x + 3.3f, m_WaveNum);
            yield return Timing.WaitForSeconds(0.1f);
            GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy2, m_Tf.position.x + 4.4f, m_WaveNum);

            // Only the advanced summon resets m_CardIndex, so SkillStackCheck can run again only
            // after it.
            m_CardIndex = 0;
        }
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // Alarms are ignored during Attack so that a summon is not interrupted; the first target
        // found is kept.
        if (m_State != UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                m_Enemy = _unit;
            }
            AttackSet();
        }
    }

    public override void SetHP(int value)
    {
       // Checking HP above zero as well as the state means the death branch can run only once.
       if (m_State != UnitState.Death && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (m_Buff.BufCheck(BuffIdx.HealDbuff) == false)
                {
                    m_UnitHeal.ActiveDmg(value);
                }
                else
                {
                    // With HealDbuff active, a heal becomes 0, so HP, the bar and the blink check
                    // see no change.
                    value = 0;
                }
            }

            m_HP += value;

            // Heals clamp to the maximum: HP 90 of 100 plus 20 gives 110, clamped to 100.
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            if (m_HP > 0)
            {
                // The bar never shows a negative value: HP 5 minus 12 gives -7, and the bar shows
                // 0.
                m_EnemyHP.UpdateHP(m_HP);
            }
            else
            {
                m_EnemyHP.UpdateHP(0);
            }

            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            // The unit leaves List_Enemy at once so that spawn counts and targeting stop seeing
            // it, while the visible death plays out in UnitDeathC.
            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;

                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corStun);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }

        m_Buff.AllBuffOff();

        // Freezing the skeleton keeps the Complete event from firing again and restarting the
        // action loop.
        m_SpineAni.timeScale = 0f;

        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        // Colliders are disabled so the fading body can no longer be hit or trigger range alarms.
        m_Pol2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.StopSfx(314);
        GameMgr.Instance._SfxMgr.PlaySfx(313);

        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // After 2 s the boss BGM hands back to the ground BGM, and the object returns to the pool
        // before rewards and the kill count update.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, 4);
        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_Pharaoh.AddObj(this.gameObject);

        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        // This runs for animation starts on every track. While track 1 holds a level overlay, it
        // does nothing, so the overlay cannot send the boss back to walking.
        if (m_SpineAni.state.Tracks.Items[1] != null && (m_SpineAni.state.Tracks.Items[1].Animation.name == "level1_start" || m_SpineAni.state.Tracks.Items[1].Animation.name == "level2_start" || m_SpineAni.state.Tracks.Items[1].Animation.name == "level3_start" || m_SpineAni.state.Tracks.Items[1].Animation.name == "level0_start"))
            return;


        // An attack animation that starts with every target gone turns back into walking.
        if (m_State == UnitState.Attack && m_Enemy == null && m_Wall == null && m_Building == null)
            MoveSet();
    }

    public override void AttackCheck() { base.AttackCheck(); }

    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        // Idle is promoted to Attack so that the branch below decides the next action after each
        // idle animation.
        if (m_State == UnitState.Idle)
        {
            m_State = UnitState.Attack;
        }

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                // With no enemy set, the unit walks if nothing is in range, takes the first unit
                // in the range list if there is one, or otherwise attacks a wall or building.
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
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
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        // Completions inside the 0.68 s overlay window are dropped; CompAddDelayC makes the
        // deferred call.
        if (m_CompBlock)
            return;

        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    public override void UnitStop()
    {
        base.UnitStop();
        // The movement loop is stopped as well, because it runs in its own handle.
        Timing.KillCoroutines(_corMove);
    }

    void OnDestroy()
    {
        // MEC coroutines started with Timing.RunCoroutine are not tied to this object, so their
        // handles are killed when it is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
