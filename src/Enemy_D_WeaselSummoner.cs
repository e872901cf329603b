/*
 * Drives a pooled enemy that appears after a random delay, walks horizontally toward x = 0, and
 * alternates between summoning D_WeaselMummy1 units and plain attacks. ShowEventC readies the
 * unit, subscribes StartEvent and CompleteEvent once to the Spine animation's Start and Complete
 * events, and starts walking. When AttackSet runs with m_SummonCheck set, it plays the summons
 * animation and starts a seven-second cooldown. StartEvent then clears the flag and runs
 * SummonActiveC, and until the cooldown sets the flag again, each attack animation schedules a hit
 * through AttackCheckC. Animation completion calls RangeOutAlarm to choose the next attack or a
 * return to walking, while stun, damage and death kill the shared coroutine handles.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Spine.Unity;

public class Enemy_D_WeaselSummoner : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    float m_AtkDelay;

    /// <summary>
    /// True when the next attack should be a summon. It is set on each spawn and by
    /// SummonCoolTimeC, and cleared by StartEvent when the summons animation starts.
    /// </summary>
    bool m_SummonCheck;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // Setup runs inside a coroutine kept in _corHandle so it can wait out the spawn delay.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        // The unit stays hidden for the delay: time 2 plus a random 0 to 3 makes it appear between
        // 2 and 5 seconds later.
        gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State = UnitState.Walk;

        BuffInit();

        // The unit is moved to a ready position that the wave manager picks from its kind and from
        // whether it was placed at x > 0.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0 ? true : false);

        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;

        // Each spawn starts with a summon ready, so the first attack is a summon.
        m_SummonCheck = true;

        m_HealEffect.transform.localPosition = new Vector3(0, 1.2f, -1.6f);

        m_SpineAni.timeScale = 1;

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

        // Pooled objects run this setup again on reuse, so the handlers are added only once per
        // object.
        if (!m_DelegateCheck)
        {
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

        // MoveSet kills _corHandle, which is this coroutine's own handle; the two lines after it
        // still run because no further yield follows.
        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(((int)m_Index - 1));
    }

    /// <summary>
    /// Puts the buff display at local x -0.2 for a unit right of 0 and 0.2 otherwise, keeping its
    /// y.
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

    /// <summary>
    /// Does nothing while dead or stunned. Otherwise it cancels pending hits and moves, faces x = 0
    /// (flipX equals IsRight == (x &gt; 0), leaving CurRight equal to x &gt; 0), and loops a
    /// horizontal move of m_MoveSpeed times the speed buff, negative when x &gt; 0; e.g. speed 2
    /// with buff 1 at x = 5 gives (-2, 0).
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (StunCheck)
            { }
            else
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);

                m_State = UnitState.Walk;

                m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 ? true : false : m_Tf.position.x > 0 ? false : true;

                CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

                m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);

                _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
            }
        }
    }

    /// <summary>
    /// Restarts the move with the current speed buff, but only while walking and not stunned, and
    /// without resetting the state or the run animation.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (StunCheck || m_State != UnitState.Walk)
            { }
            else
            {
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);

                m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 ? true : false : m_Tf.position.x > 0 ? false : true;

                CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

                _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1, ref obj);
            }
        }
    }

    /// <summary>
    /// The stun is ignored when the unit is already stunned, dead, or has index Enemy6; the handle
    /// is kept in _corStun so that death cancels it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
    }

    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;

        float ypos = m_Tf.position.y;

        // EnemyStunSet may adjust time through ref; a true result means no stun effect is shown,
        // and the move is stopped and the height restored afterwards.
        bool arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, (m_Tf.position.y + 1), -2), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;
        // Only a living unit gets its animation speed back, so a death during the stun keeps the
        // frozen pose set by UnitDeathC.
        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1;
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An attack in progress resumes its existing hit coroutine. A walking unit attacks if any
        // target was set during the stun and walks otherwise.
        if (m_State == UnitState.Attack)
            Timing.ResumeCoroutines(_corHandle);
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else
                AttackSet();
        }
    }

    /// <summary>
    /// Ignored while dead or pushed. Cancels pending hits and moves and faces the first set target
    /// in the order enemy, wall, building; m_SummonCheck then decides whether the non-looping
    /// animation is a summon or a plain attack.
    /// </summary>
    public override void AttackSet()
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Push))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            else if (m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x > m_Tf.position.x ? true : false;
            }
            else if (m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x > m_Tf.position.x ? true : false;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            m_State = UnitState.Attack;

            if (!m_SummonCheck)
            {
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            else
            {
                // The cooldown starts here, so the next summon becomes possible seven seconds
                // after this animation is requested, whether or not a mummy is actually made.
                m_SpineAni.AnimationState.SetAnimation(0, Defines.summons, false);
                _corFreeFunc = Timing.RunCoroutine(SummonCoolTimeC());
            }
        }
    }

    /// <summary>
    /// Kept in _corFreeFunc, which SetHP kills on death so the flag is not re-armed on a dead unit.
    /// </summary>
    IEnumerator<float> SummonCoolTimeC()
    {
        yield return Timing.WaitForSeconds(7);
        m_SummonCheck = true;
    }

    /// <summary>
    /// Runs in _corHandle, so an AttackSet or MoveSet within its first second cancels the summon.
    /// </summary>
    IEnumerator<float> SummonActiveC()
    {
        yield return Timing.WaitForSeconds(1f);

        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselSummoner_Summon);

        // Counts every D_WeaselMummy1 in the wave's enemy list, whichever unit made it; 49 still
        // allows one more, while 50 or more blocks the summon.
        int z_num = 0;

        for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
        {
            if (GameMgr.Instance._WaveMgr.List_Enemy[a].m_Index == UnitKind.D_WeaselMummy1)
            {
                z_num++;
            }
        }

        if (z_num < 50)
            GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_WeaselMummy1, this);

        m_State = UnitState.Attack;
    }

    /// <summary>
    /// An existing target is kept, and a new unit only fills a null m_Enemy; the attack is
    /// restarted either way.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }

        AttackSet();
    }

    /// <summary>
    /// Negative values are damage and positive ones healing, and nothing happens once dead or at 0
    /// HP or below. Healing under HealDbuff becomes 0, and HP is capped at m_MaxHP: HP 10 with max
    /// 12 and value 5 gives 12, while value -15 gives -5 and starts death.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else
            {
                if (m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    value = 0;
                }
                else
                {
                    m_UnitHeal.ActiveDmg(value);
                }
            }

            m_HP += value;

            if (m_MaxHP < m_HP)
                m_HP = m_MaxHP;

            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            if (m_HP <= 0)
            {
                // The unit leaves the enemy list at once, so counts over List_Enemy stop including
                // it during the two-second death sequence.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

                m_State = UnitState.Death;

                // The summon cooldown is cancelled along with any pending summon or hit in
                // _corHandle, the stun end, the move and the blink.
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
            m_StunEffect.StunExit();

        m_Buff.AllBuffOff();
        // Freezes the skeleton in its current pose while it fades out.
        m_SpineAni.timeScale = 0;

        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        // Colliders are turned off so the corpse is no longer hit and no longer detects targets
        // while it fades.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselSummoner_Death);

        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // After the fade has had time to run, the object returns to the summoner pool for reuse
        // through ShowEvent, and the kill is counted.
        yield return Timing.WaitForSeconds(2);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_WeaselSummoner.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum += 1;
    }

    /// <summary>
    /// Acts only in Attack, at the start of any animation. While a summon is ready, this start
    /// belongs to the summons animation, so the flag is cleared and SummonActiveC runs. Otherwise a
    /// hit is scheduled, or the unit walks if no target is left.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack)
        {
            if (!m_SummonCheck)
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
            else
            {
                m_SummonCheck = false;
                _corHandle = Timing.RunCoroutine(SummonActiveC());
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// With m_AtkDelay 2, the sound plays at 1.4 s and the hit lands at 2.0 s; killing _corHandle
    /// before then cancels both.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(1.4f);
        GameMgr.Instance._SfxMgr.PlaySfx((int)SfxEffect.D_WeaselSummoner_Attack);
        yield return Timing.WaitForSeconds(m_AtkDelay - 1.4f);
        AttackCheck();
    }

    /// <summary>
    /// Refreshes the range, then, while attacking, keeps attacking m_Enemy if it is set. Otherwise
    /// it takes the first unit in List_AttackUnit, or a wall or building, and walks only when
    /// nothing remains.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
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
                AttackSet();
        }
    }

    /// <summary>
    /// The attack and summons animations do not loop, so their completion is what leads to the next
    /// attack or summon, or back to walking.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Stops the looping move started by MoveSet in addition to the base stop.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Cancels coroutines by handle so none keeps running against the destroyed object.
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
