/*
 * Runs a boss enemy that walks toward the origin, charges once at a wall, fights with a three-beat
 * melee loop and dies back into a pool. ShowEventC spawns it after a delay and resets its state.
 * Update then looks for a wall 10 to 11 units ahead. AttackSet switches between the charge
 * (Reload, then Rush) and normal attacks, and every third attack adds a ranged shot. Spine start
 * and complete callbacks drive the loop: StartEvent schedules the hit or the charge wind-up, and
 * CompleteEvent starts the rush or re-evaluates targets. SetHP moves the unit to Death and
 * UnitDeathC returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using MEC;

public class Enemy_WeaselKing : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;
    /// <summary>
    /// Seconds between an attack animation starting and AttackCheck dealing the hit.
    /// </summary>
    [SerializeField] float m_AtkDelay;
    [SerializeField] Transform Tf_AtkEffect;
    [SerializeField] Transform Tf_RushEffect;
    [SerializeField] SpriteRenderer Spr_Rush;
    /// <summary>
    /// Indexed effects: 0 and 1 are the charge trails, 2 is the impact, and 3 and 4 are the wind-up
    /// effect for each facing, so at least five entries are required.
    /// </summary>
    [SerializeField] Transform[] Tf_AllEffect;

    EnemyHP m_EnemyHP;
    /// <summary>
    /// Reused for every HP bar position update, so Update allocates no new vector each frame.
    /// </summary>
    Vector3 Pos_HPUI = new Vector3();

    CoroutineHandle _corBuff;

    /// <summary>
    /// Set when a charge begins and cleared only in ShowEventC, so the charge happens at most once
    /// per spawn.
    /// </summary>
    bool m_Rush;
    /// <summary>
    /// Wall chosen as the charge target; RushC clears it after the impact.
    /// </summary>
    Wall m_RushWall;

    /// <summary>
    /// Counts normal attacks; the third one resets it to 0 and also fires the gun.
    /// </summary>
    int m_AtkNumCheck;
    /// <summary>
    /// True while the gun shot is playing; StartEvent and CompleteEvent return early so the melee
    /// loop pauses until it clears.
    /// </summary>
    bool m_FireCheck;
    bool m_Atk2Check;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        Timing.RunCoroutine(ShowEventC(time));
    }

    void Update()
    {
        // ReferenceEquals tests the plain C# reference rather than Unity's overloaded null check,
        // so a search runs only when no wall has ever been assigned.
        if(!m_Rush && object.ReferenceEquals(m_RushWall, null))
        {
            // Units on the positive side search walls between themselves and the origin; units on
            // the other side search walls with x below 0.
            if(m_Tf.position.x > 0f)
            {
                for(int a = 0; a<GameMgr.Instance._BuildingMgr.List_Wall.Count
                    && m_RushWall == null; a++)
                {
                    if(GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x > 0f)
                    {
                        if(GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x < m_Tf.position.x)
                        {
                            // Distance must lie strictly between 10 and 11. For example, a unit at
                            // x=20 picks a wall at x=9.5 (gap 10.5) but not one at x=9 (gap 11).
                            if(m_Tf.position.x - GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x > 10f)
                            {
                                if (m_Tf.position.x - GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x < 11f)
                                {
                                    m_RushWall = GameMgr.Instance._BuildingMgr.List_Wall[a];
                                    // The loop stops at the first match because m_RushWall is no
                                    // longer null.
                                    AttackSet();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Wall.Count 
                    && m_RushWall == null; a++)
                {
                    if (GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x < 0f)
                    {
                        // This side checks only the absolute x-distance, with no check that the
                        // wall lies toward the origin.
                        if ( Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x) > 10f)
                        {
                            if (Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._BuildingMgr.List_Wall[a].m_Tf.position.x) < 11f)
                            {
                                m_RushWall = GameMgr.Instance._BuildingMgr.List_Wall[a];
                                AttackSet();
                            }
                        }
                    }
                }
            }
        }

        if (!object.ReferenceEquals(m_EnemyHP, null)
            && m_EnemyHP.gameObject.activeSelf)
        {
            // The HP bar follows the unit's x at a fixed height of 1.7.
            Pos_HPUI.Set(m_Tf.position.x, 1.7f, 0f);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    IEnumerator<float> ShowEventC(float time)
    {
        // The HP bar is created once per unit and reused on later spawns from the pool.
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, 1.7f, 0f);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI,
                Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        // The unit stays hidden for the spawn delay plus a random 0 to 3 seconds.
        gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State = UnitState.Walk;
        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index,
            (m_Tf.position.x > 0f));
        m_Pol2d.enabled = true;
        m_Outline = false;
        m_Rush = false;
        m_Atk2Check = false;

        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed;
        m_AtkNumCheck = 0;

        // The gun's damage value starts equal to the melee damage for this spawn.
        m_Attack2 = m_Attack;

        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0f ? -0.6f : 0.6f, 3.1f, -1.6f);
        m_UnitDmg.Init(m_SpineAni.skeleton.flipX ? -0.2f : 0.2f);
        m_UnitHeal.Init(m_SpineAni.skeleton.flipX ? -0.2f : 0.2f);
        m_Buff.Tf.localPosition = new Vector3(m_SpineAni.skeleton.flipX ? -0.26f : 0.26f, m_Buff.Tf.localPosition.y, 0f);

        Tf_AllEffect[0].gameObject.SetActive(false);
        Tf_AllEffect[1].gameObject.SetActive(false);
        // Charge effect offsets are mirrored by facing; ReloadC sets them again with the opposite
        // sign convention.
        Tf_AllEffect[0].localPosition = new Vector3(m_SpineAni.skeleton.flipX ? 0.86f : -0.86f, 0f, 0f);
        Tf_AllEffect[1].localPosition = new Vector3(m_SpineAni.skeleton.flipX ? 0.11f : -0.11f, 0f, 0f);

        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "walk", true);

        // On a pooled unit this runs again on every spawn, so the flag keeps the Spine callbacks
        // from being subscribed twice.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (Spine.TrackEntry a)
            {
                StartEvent();
            };

            m_SpineAni.AnimationState.Complete += delegate (Spine.TrackEntry a)
            {
                CompleteEvent();
            };
        }

        MoveSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
        // The stage music fades out, and BossSoundC brings in track 4 after 1.6 seconds unless the
        // game has ended.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);
        Timing.RunCoroutine(BossSoundC());
    }

    IEnumerator<float> BossSoundC()
    {
        yield return Timing.WaitForSeconds(1.6f);

        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, 4);
        }
    }

    /// <summary>
    /// Restarts walking toward the origin from any state except Death, replacing any running attack
    /// or move coroutine.
    /// </summary>
    public override void MoveSet()
    {
        if(!m_State.Equals(UnitState.Death))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;

            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            m_SpineAni.AnimationState.SetAnimation(0, "walk", true);

            // Velocity sign follows the side: a unit at x>0 moves left. For example, speed 2 with
            // a 1.5 speed multiplier gives -3 on the positive side.
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2
                (m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref _corMove);
        }
    }

    /// <summary>
    /// Re-applies facing and velocity only while walking, without restarting the walk animation, so
    /// a changed speed multiplier takes effect mid-walk.
    /// </summary>
    public override void MoveReCall()
    {
        if (m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : m_Tf.position.x <= 0f;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2
                (m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref _corMove);
        }
    }

    /// <summary>
    /// Left empty, so stuns from other units never interrupt this unit.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit) { }

    /// <summary>
    /// Ignored while dead, winding up or charging; otherwise it cancels the current hit and
    /// movement before choosing the next action.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death &&
            m_State != UnitState.Reload &&
            m_State != UnitState.Rush)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            // Facing follows the first non-null target in the order enemy, wall, building; with
            // none, the walking facing is kept.
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            else if(m_Wall != null)
            {
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
            }
            else if(m_Building != null)
            {
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
            }

            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            // A wall picked by Update takes priority over normal attacks. The charge runs through
            // Reload, where StartEvent starts ReloadC and CompleteEvent calls Rush.
            if (!m_Rush && m_RushWall != null)
            {
                GameMgr.Instance._SfxMgr.PlaySfx((int)Clip_Sfx.WeselKing02);
                m_SpineAni.timeScale = 1f;
                m_Rush = true;
                m_State = UnitState.Reload;
                m_SpineAni.AnimationState.SetAnimation(0, "rush_start",false);
                Tf_RushEffect.localPosition = new Vector3(!m_SpineAni.skeleton.flipX? 1.2f : -1.2f, 1.1f, 0f);
                Spr_Rush.flipX = m_SpineAni.skeleton.flipX;
            }
            else
            {
                // Normal attacks play at 0.75 speed, so the animation events that drive the loop
                // come later.
                m_SpineAni.timeScale = 0.75f;
                m_AtkNumCheck += 1;
                m_State = UnitState.Attack;

                if(m_AtkNumCheck == 3)
                {
                    m_AtkNumCheck = 0;

                    m_SpineAni.AnimationState.SetAnimation(0, Defines.attack,false);

                    // Only every third attack starts the gun, and it runs alongside the melee
                    // animation on track 1.
                    _corFreeFunc = Timing.RunCoroutine(GunAniStartC());
                }
                else
                {
                    m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
                }
            }
        }
    }

    /// <summary>
    /// Fires 0.6 seconds into the third attack and resolves the shot 0.9 seconds later, if the unit
    /// is still in Attack.
    /// </summary>
    IEnumerator<float> GunAniStartC()
    {
        yield return Timing.WaitForSeconds(0.6f);

        m_FireCheck = true;
        m_SpineAni.AnimationState.SetAnimation(1, "fire", false);

        yield return Timing.WaitForSeconds(0.9f);

        GameMgr.Instance._SfxMgr.PlaySfx((int)Clip_Sfx.WeselKing04);

        if (m_State == UnitState.Attack)
        {
            bool a = false;
            // The state is Attack2 only while the shot is resolved and is then set back to Attack.
            m_State = UnitState.Attack2;

            // Hits only the first living own unit in front of the current facing within 5.5 units
            // of x-distance.
            for (int b = 0; b < GameMgr.Instance._PoolMgr.List_OurUnit.Count && !a; ++b)
            {
                if (GameMgr.Instance._PoolMgr.List_OurUnit[b].m_State != UnitState.Death)
                {
                    if (m_SpineAni.skeleton.flipX)
                    {
                        if (m_Tf.position.x > GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position.x)
                        {
                            if(Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position.x) < 5.5f)
                            {
                                a = true;
                                m_Atk2Check = true;
                                GameMgr.Instance._PoolMgr.List_OurUnit[b].BeAttacked(this);
                            }
                        }
                    }
                    else
                    {
                        if (m_Tf.position.x < GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position.x)
                        {
                            if (Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position.x) < 5.5f)
                            {
                                a = true;
                                m_Atk2Check = true;
                                GameMgr.Instance._PoolMgr.List_OurUnit[b].BeAttacked(this);
                            }
                        }
                    }
                }
            }

            // When no unit is in line, the shot hits the wall, else the building. m_Attack briefly
            // holds m_Attack2 during BeAttacked and is restored afterward.
            if (!a)
            {
                if (m_Wall != null)
                {
                    int atkNum = m_Attack;
                    m_Attack = m_Attack2;
                    m_Wall.BeAttacked(this);
                    m_Attack = atkNum;
                }
                else if(m_Building != null)
                {
                    int atkNum = m_Attack;
                    m_Attack = m_Attack2;
                    m_Building.BeAttacked(this);
                    m_Attack = atkNum;
                }
            }

            m_State = UnitState.Attack;
        }

        yield return Timing.WaitForSeconds(0.1f);

        // The fire window closes 0.1 seconds after the shot, letting animation events drive the
        // loop again.
        m_FireCheck = false;
    }

    /// <summary>
    /// Any range alarm goes straight to AttackSet, which itself rejects the Death, Reload and Rush
    /// states.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        AttackSet();
    }

    public override void SetHP(int value)
    {
        // Calls after death, or at 0 HP or less, are ignored, so damage and death handling happen
        // once.
        if (m_State != UnitState.Death &&
            m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            else if(!m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                m_UnitHeal.ActiveDmg(value);
            }
            else
            {
                value = 0;
            }

            // HP is capped at m_MaxHP but can go below 0. For example, 50 HP taking -80 becomes
            // -30, the bar shows 0 and death follows.
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            if (m_HP > 0)
            {
                m_EnemyHP.UpdateHP(m_HP);
            }
            else
            {
                m_EnemyHP.UpdateHP(0f);
            }

            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            if (m_HP <= 0)
            {
                // Removing the unit from the wave list and setting Death first means later calls
                // and attack logic treat it as gone while the death coroutine runs.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);

                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corBlink);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx((int)Clip_Sfx.WeselKing03);

        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Pol2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        // Animation freezes and the sprite fades over 0.5 seconds. Colliders are already off, so
        // the body can't be hit or trigger.
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2f);

        // After 2 seconds the boss track fades out, the stage track returns, and the object goes
        // back to the WeaselKing pool.
        GameMgr.Instance._BgmMgr.SoundFadeOut(1.5f, 4);
        GameMgr.Instance._BgmMgr.SoundFadeIn(1.5f, GameMgr.Instance._GroundTileMgr.m_BgmIndex);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_WeaselKing.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum += 1;
    }

    /// <summary>
    /// Spine start callback: in Attack it schedules the hit after m_AtkDelay, or walks on if
    /// nothing is in range; in Reload it starts the charge wind-up.
    /// </summary>
    public void StartEvent()
    {
        if(m_State == UnitState.Attack)
        {
            if(m_FireCheck)
            {
                return;
            }

            if(m_AttackRange.List_AttackUnit.Count != 0
                || m_Wall != null
                || m_Building != null)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
        else if(m_State == UnitState.Reload)
        {
            _corHandle = Timing.RunCoroutine(ReloadC());
        }
    }

    IEnumerator<float> ReloadC()
    {
        // Only one wind-up effect is shown, 4 when flipped and 3 otherwise.
        if (m_SpineAni.skeleton.flipX)
        {
            Tf_AllEffect[4].gameObject.SetActive(true);
        }
        else
        {
            Tf_AllEffect[3].gameObject.SetActive(true);
        }

        yield return Timing.WaitForSeconds(1f);

        // The destination stops 2.3 units short of the wall on the approach side. For example,
        // with a wall at x=9.5 and flipX true, the x given is 11.8.
        float x_dif = !m_SpineAni.skeleton.flipX ? -2.3f : 2.3f;

        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_RushWall.m_Tf.position.x + x_dif, m_Tf.position.y), 2f, -1, ref _corMove);

        yield return Timing.WaitForSeconds(0.2f);

        Tf_AllEffect[3].gameObject.SetActive(false);
        Tf_AllEffect[4].gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(0.7f);

        // The charge trail and effects 0 and 1 come on near the end of the approach, with effect 1
        // 0.3 seconds after effect 0.
        Tf_RushEffect.gameObject.SetActive(true);

        Tf_AllEffect[0].localPosition = new Vector3(!m_SpineAni.skeleton.flipX ? 0.86f : -0.86f, 0f, 0f);
        Tf_AllEffect[1].localPosition = new Vector3(!m_SpineAni.skeleton.flipX ? 0.11f : -0.11f, 0f, 0f);

        Tf_AllEffect[0].gameObject.SetActive(true);

        yield return Timing.WaitForSeconds(0.3f);

        Tf_AllEffect[1].gameObject.SetActive(true);
    }

    /// <summary>
    /// Called from CompleteEvent when the rush_start animation finishes in Reload.
    /// </summary>
    void Rush()
    {
        m_State = UnitState.Rush;
        _corHandle = Timing.RunCoroutine(RushC());
    }

    /// <summary>
    /// Loops the rush animation for 1 second, then resolves the impact and recoils.
    /// </summary>
    IEnumerator<float> RushC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, "rush", true);

        yield return Timing.WaitForSeconds(1f);

        // The pre-impact position is stored so the recoil's y and z can be restored afterward.
        Vector3 s_pos = m_Tf.position;
        Timing.KillCoroutines(_corMove);

        // Recoil offsets point against the facing: flipX true gives +0.4 and +0.6, with a 0.6 rise
        // at the curve's control point.
        float x_p2 = m_SpineAni.skeleton.flipX ? 0.4f : -0.4f;
        float x_p3 = m_SpineAni.skeleton.flipX ? 0.6f : -0.6f;
        float x_ef = !m_SpineAni.skeleton.flipX ? 2.73f : -2.73f;
        float ang = m_SpineAni.skeleton.flipX ? 90f : -90f;

        m_SpineAni.AnimationState.SetAnimation(0, "idle", true);

        _corMove = Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position,
            new Vector3(m_Tf.position.x + x_p2, m_Tf.position.y + 0.6f, m_Tf.position.z),
            new Vector3(m_Tf.position.x + x_p3, m_Tf.position.y, m_Tf.position.z),
            ref _corMove);

        Tf_RushEffect.gameObject.SetActive(false);
        // The charged wall takes a fixed 200 damage via SetHP.
        m_RushWall.SetHP(-200);
        Tf_AllEffect[2].localPosition = new Vector3(x_ef, 1.28f, 0f);
        Tf_AllEffect[2].localRotation = Quaternion.Euler(new Vector3(0f, 0f, ang));
        Tf_AllEffect[2].gameObject.SetActive(true);
        
        // Clearing the wall ends this charge. Update searches again only after ShowEventC resets
        // m_Rush.
        m_RushWall = null;

        GameMgr.Instance._ScreenScroll.CameraShake(1);

        yield return Timing.WaitForSeconds(0.2f);

        Tf_AllEffect[0].gameObject.SetActive(false);
        Tf_AllEffect[1].gameObject.SetActive(false);

        yield return Timing.WaitForSeconds(0.3f);

        // After 0.5 seconds the curve is stopped and y and z snap back to the stored position,
        // keeping the new x.
        Timing.KillCoroutines(_corMove);
        m_Tf.position = new Vector3(m_Tf.position.x, s_pos.y, s_pos.z);

        yield return Timing.WaitForSeconds(0.2f);

        // Re-entering Attack before RangeOutAlarm lets the normal target selection resume.
        m_State = UnitState.Attack;
        RangeOutAlarm();
    }

    public override void AttackCheck()
    {
        // The sound plays before the Death check. The int overload of Random.Range excludes its
        // upper bound.
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range((int)Clip_Sfx.WeselKing00,(int)Clip_Sfx.WeselKing02));

        if (m_State == UnitState.Death)
        {
            return;
        }

        // Refreshes the in-range list before picking a target; an empty m_Enemy takes the first
        // unit in range.
        m_AttackRange.RangeOutCheck();

        if (m_Enemy == null &&
            m_AttackRange.List_AttackUnit.Count != 0)
        {
            m_Enemy = m_AttackRange.List_AttackUnit[0];
        }

        if (m_State == UnitState.Attack &&
            m_State == UnitState.Attack)
        {
            if (m_Enemy != null)
            {
                // Splash: up to 5 other own units within 0.3 x-distance of the target are hit.
                // When BeAttacked returns true, b is not advanced, so the entry now at b is
                // checked next; otherwise that unit is stunned for 0.3 seconds.
                for (int a = 0, b = 0; b < GameMgr.Instance._PoolMgr.List_OurUnit.Count && a < 5 && m_Enemy != null; b++)
                {
                    if (Func.Instance.DistanceX(m_Enemy.m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[b].m_Tf.position) < 0.3f && m_Enemy != GameMgr.Instance._PoolMgr.List_OurUnit[b])
                    {
                        a++;

                        if (GameMgr.Instance._PoolMgr.List_OurUnit[b].BeAttacked(this))
                        {
                            --b;
                        }
                        else
                        {
                            GameMgr.Instance._PoolMgr.List_OurUnit[b].StunSet(0.3f, this);
                        }
                    }
                }

                if (m_Enemy != null)
                {
                    // The main target is stunned for 0.3 seconds when BeAttacked returns false.
                    if (!m_Enemy.BeAttacked(this))
                    {
                        m_Enemy.StunSet(0.3f, this);
                    }
                }

                if(m_AttackRange.m_RunUnit != null && m_Enemy != null)
                {
                    // If the target is the unit the range marks in m_RunUnit, both are cleared so
                    // the next pass picks a new target.
                    if(m_Enemy == m_AttackRange.m_RunUnit)
                    {
                        m_Enemy = null;
                        m_AttackRange.m_RunUnit = null;
                    }
                }
            }
            else if(m_Wall != null)
            {
                m_Wall.BeAttacked(this);
            }
            else if(m_Building != null)
            {
                m_Building.BeAttacked(this);
            }
        }
    }

    /// <summary>
    /// Delays the hit by m_AtkDelay after the attack animation starts.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }

    /// <summary>
    /// Re-evaluates targets after a swing: with nothing in range it walks; otherwise it attacks the
    /// current enemy, the first unit in range, or the wall or building.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0
                    && m_Wall == null
                    && m_Building == null)
                {
                    MoveSet();
                }
                else if (m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if(m_Wall != null
                    || m_Building != null)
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

    /// <summary>
    /// Spine complete callback: it is ignored during the gun window; a finished wind-up starts the
    /// charge, and other states except Rush and Death re-check range.
    /// </summary>
    public override void CompleteEvent()
    {
        if(m_FireCheck)
        {
            return;
        }

        if(m_State == UnitState.Reload)
        {
            Rush();
        }
        else if(m_State != UnitState.Rush
           && m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Also stops movement and the gun coroutine, which the base call may not cover.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();

        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corFreeFunc);
    }

    /// <summary>
    /// While charging, every living Team unit the body touches is stunned for 0.5 seconds.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        TriggerCheck(collision);

        if(m_State == UnitState.Rush)
        {
            GameUnit unit = collision.GetComponent<GameUnit>();

            if(unit != null
                && unit.m_UnitIndex == UnitIndex.Team
                && unit.m_State != UnitState.Death)
            {
                unit.StunSet(0.5f, this);
            }
        }
    }

    /// <summary>
    /// Kills every coroutine handle the unit holds so none run after the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corBuff);
    }
}
