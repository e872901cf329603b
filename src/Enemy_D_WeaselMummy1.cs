/*
 * Runs a melee enemy that spawns through a summon animation, then walks toward x = 0, fights, can
 * be stunned, and dies back into its pool. ShowEvent puts it in Walk with its collider on and
 * starts MoveC, which carries the unit from the summon into walking. Each attack animation plays
 * once per swing: its Start schedules AttackCheckC and its Complete re-checks targets through
 * RangeOutAlarm, which calls AttackSet to swing again. _corHandle and _corMove hold the pending
 * hit and the movement, and each new one kills the old one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine;
using Spine.Unity;

public class Enemy_D_WeaselMummy1 : GameUnit
{
    /// <summary>
    /// Seconds from the start of a swing, when the attack sound plays, to AttackCheck.
    /// </summary>
    [SerializeField, Header("-----------STAT----------")]
    float m_AtkDelay;
    /// <summary>
    /// Copied into m_MoveSpeed unchanged at spawn; a value of 0 gives zero velocity in MoveSet.
    /// </summary>
    [SerializeField] float MoveSpeed;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The unit is in Walk with its collider on from the start of the summon. A RangeAlarm
        // during the summon can already switch it to Attack, and MoveC then leaves it attacking.
        m_State = UnitState.Walk;
        BuffInit();
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1));
        m_AttackRange.AttackRangeSet(this);
        // Clears targets left over from the object's previous pooled life.
        m_Wall = null;
        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0, 1.2f, -1.6f);
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.timeScale = 1;
        m_MeshRender.sortingOrder = 9;
        GameMgr.Instance._SfxMgr.PlaySfx(309);
        m_SpineAni.AnimationState.SetAnimation(0, Defines.summon, false);
        m_MoveSpeed = MoveSpeed;
        // MoveC has no stored handle; it guards itself by checking m_State after its waits.
        Timing.RunCoroutine(MoveC());
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    /// <summary>
    /// After 2 s, stops if the unit has died; otherwise it plays summon_end and attaches the Spine
    /// callbacks. m_DelegateCheck ensures pooled respawns add each handler once. After 1 s more, it
    /// starts walking only if the unit is still in Walk.
    /// </summary>
    IEnumerator<float> MoveC()
    {
        yield return Timing.WaitForSeconds(2.0f);
        if (m_State == UnitState.Death)
        {
            yield break;
        }
        m_SpineAni.AnimationState.SetAnimation(0, Defines.summon_end, false);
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
        yield return Timing.WaitForSeconds(1.0f);
        if (m_State == UnitState.Walk)
        {
            MoveSet();
        }
    }

    /// <summary>
    /// Places the buff icon toward x = 0: -0.2 right of x = 0, +0.2 otherwise.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0);
            return;
        }
        m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0);
    }

    /// <summary>
    /// Unless the unit is dead or stunned, cancels the pending hit and old movement and walks
    /// toward x = 0 at m_MoveSpeed times the buff multiplier. For example, speed 1.2 with
    /// multiplier 0.5 at x = -2 gives (0.6, 0). The run animation is picked from Defines.Arr_Run
    /// indices 0 to 4, because integer Random.Range excludes its upper bound.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.Arr_Run[Random.Range(0, 5)], true);
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * (m_Buff.GetSpdValue()) * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }

    /// <summary>
    /// For a unit that is already walking, restarts the move with the current multiplier and facing
    /// and keeps the chosen run animation.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed *
               (m_Buff.GetSpdValue()) * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref obj);
        }
    }

    /// <summary>
    /// Ignored while already stunned, while dead, or for unit kind Enemy6.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    /// <summary>
    /// EnemyStunSet can change the duration through ref and returns a flag; with the flag false, a
    /// stun effect appears 1.0 above the unit. Afterwards, the pre-stun state returns unless the
    /// unit died meanwhile. A flagged stun also stops movement and restores the starting y.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        var _saveState = m_State;
        float ypos = m_Tf.position.y;
        var arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x,
                   m_Tf.position.y + 1.0f, -2), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;
        m_SpineAni.timeScale = 1;
        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // An interrupted attack resumes its hit coroutine; a walker either moves on or attacks its
        // remaining target.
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

    /// <summary>
    /// Outside Death and Push, cancels movement and any pending hit, then faces the enemy, else the
    /// wall, else the building. flipX is true only when the target is strictly to the right, so an
    /// equal x gives false. The attack animation plays once, and its Complete leads back here
    /// through RangeOutAlarm.
    /// </summary>
    public override void AttackSet()
    {
        if (!m_State.Equals(UnitState.Death) && !m_State.Equals(UnitState.Push))
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Attack;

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
            m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
        }
    }

    /// <summary>
    /// Keeps an existing target; the new unit is taken only when none is set.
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
    /// Damage is negative and healing positive, and healing is zeroed under HealDbuff. HP is capped
    /// at m_MaxHP, so 9 of 10 healed by 4 gives 10. A hit that leaves HP above 0 blinks red;
    /// reaching 0 or below starts the death path once, because later calls are ignored.
    /// </summary>
    public override void SetHP(int value)
    {
        if (m_State != UnitState.Death && m_HP > 0)
        {
            if (value < 0)
            {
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
                    value = 0;
                }
            }

            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red);
            }

            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corStun);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Plays "die", pays gold and disables both colliders, then lets the animation run 1.1 s before
    /// freezing it and fading it out over 0.5 s. Two seconds later, the object returns to
    /// Pool_D_Mummy1 and the reward and kill counters update, 3.1 s after death in total.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }

        m_Buff.AllBuffOff();
        m_SpineAni.AnimationState.SetAnimation(0, "die", false);
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(308);
        yield return Timing.WaitForSeconds(1.1f);
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        yield return Timing.WaitForSeconds(2f);
        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_D_Mummy1.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    /// <summary>
    /// Acts only in Attack: schedules a hit while any target remains, and otherwise walks again.
    /// </summary>
    public void StartEvent()
    {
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
    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// Plays sound 306 or 307, since integer Random.Range excludes its maximum, then runs
    /// AttackCheck after m_AtkDelay.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(306, 308));
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    /// <summary>
    /// After RangeOutCheck refreshes List_AttackUnit, an attacking unit without an enemy walks if
    /// nothing remains, otherwise adopts the first listed unit or keeps hitting the wall or
    /// building.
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
            {
                AttackSet();
            }
        }
    }

    /// <summary>
    /// Every finished one-shot animation re-checks targets unless the unit is dead.
    /// </summary>
    public override void CompleteEvent()
    {
        if (!m_State.Equals(UnitState.Death))
        {
            RangeOutAlarm();
        }
    }

    /// <summary>
    /// Adds cancelling the movement coroutine to the base stop.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }
    /// <summary>
    /// Cancels the stored coroutine handles when the object is destroyed.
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
