/*
 * Runs one pooled enemy type through its life using MEC coroutines and Spine animation events.
 * ShowEvent hides the unit, waits a random delay, resets its state, places it at a ready position
 * and starts it walking. RangeAlarm and RangeOutAlarm choose targets and call AttackSet. The Spine
 * Start event then starts the delayed hit coroutine, and the Complete event re-checks targets.
 * SetHP applies damage and healing, and on death runs UnitDeathC, which returns the object to its
 * pool. `_corHandle` and `_corMove` are shared slots, killed before a new coroutine is stored in
 * them.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using MEC;

public class Enemy8 : GameUnit
{
    [SerializeField, Header("-----------STAT----------")]
    float MoveSpeed;

    [SerializeField]
    float m_AtkDelay;

    [SerializeField]
    GameObject Obj_Poison;

    Transform Tf_Poison;

    SpriteRenderer Spr_Poison;

    CoroutineHandle _corPoison;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    IEnumerator<float> ShowEventC(float time)
    {
        Obj_Poison.SetActive(false);

        // A destroyed or unassigned Transform converts to false, so the two poison components are
        // looked up on the first show and reused after that.
        if (Tf_Poison == false)
        {
            Spr_Poison = Obj_Poison.GetComponent<SpriteRenderer>();
            Tf_Poison = Obj_Poison.transform;
        }

        gameObject.SetActive(false);
        // The unit appears between `time` and `time + 3` seconds after the call, which spreads out
        // units shown together.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));
        m_State = UnitState.Walk;

        BuffInit();
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0f);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;

        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));

        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        
        // A zero inspector speed falls back to 1.5.
        m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;

        m_HealEffect.transform.localPosition = new Vector3(m_Tf.position.x > 0 ? 0.2f : -0.2f, 0.3f, -1.6f);

        // The popup offset follows flipX as it is now, because MoveSet only sets flipX further
        // down.
        m_UnitDmg.Init(m_SpineAni.skeleton.flipX ? -0.3f : 0.3f);
        m_UnitHeal.Init(m_SpineAni.skeleton.flipX ? -0.3f : 0.3f);
        m_SpineAni.AnimationState.SetAnimation(0, "run", true); 

        // Spine keeps its subscribers across pool reuse, so without this flag a unit shown again
        // would add a second pair of handlers and fire each event twice.
        if (m_DelegateCheck == false)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (Spine.TrackEntry array) {
                this.StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate (Spine.TrackEntry array) {
                this.CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(7);
    }

    void BuffSet()
    {
        // Units right of x = 0 get their buff display offset to -0.2, and units on the left get
        // +0.2.
        if(m_Tf.position.x > 0f)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0f);
        else
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0f);
    }

    public override void MoveSet()
    {
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_State = UnitState.Walk;

            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);

            // The x component is negative right of x = 0 and positive otherwise; for example,
            // speed 1.5 with speed factor 1 at x = 4 gives (-1.5, 0).
            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    public override void MoveReCall()
    {
        // Only a unit that is already walking is re-driven, and the run animation and state are
        // left untouched.
        if (m_State.Equals(UnitState.Death) == false && StunCheck == false && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? true : false;

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);

        }
    }

    /// <summary>
    /// Empty override: stuns have no effect on this unit.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
    }

    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            //회피 등을 제외하고 방향 전환은 공격시, 공격을 받을때에만. (공격 후 방향 전환은 하지않음)
            if (m_Enemy)
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
            else if (m_Wall)
                m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
            else if (m_Building)
                m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;

            // Random.Range with ints excludes the upper bound, so the roll gives 0, 1 or 2: a
            // one-in-three special attack, and only against a unit target; walls and buildings
            // always get the normal attack.
            if (Random.Range(0, 3) == 0 && m_Enemy)
            {
                m_State = UnitState.Attack2;
                m_SpineAni.AnimationState.SetAnimation(0, "special_attack", false);
                _corFreeFunc = Timing.RunCoroutine(PoisonCheckC());
            }
            else
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
            }
        }
    }

    IEnumerator<float> PoisonCheckC()
    {
        // Position and rotation are mirrored by side, so the projectile starts at the unit's
        // mouth.
        Tf_Poison.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_Tf.position.x < 0 ? 150 : 80));
        Tf_Poison.localPosition = new Vector3(m_Tf.position.x < 0 ? 0.65f : -0.65f, 1.61f, 0f);

        // 1.5 s of wind-up plus 0.3 s of flight adds up to the 1.8 s that SpecialAttackC waits
        // before the hit.
        yield return Timing.WaitForSeconds(1.5f);

        if (m_Enemy)
        {
            Obj_Poison.SetActive(true);
            _corPoison = Func.Instance.cocos2d.MoveBy(new Vector2(m_Enemy.m_Tf.position.x, m_Enemy.m_Tf.position.y), 0.3f, ref Obj_Poison);

            yield return Timing.WaitForSeconds(0.3f);

            Obj_Poison.SetActive(false);
        }
    }


    public override void RangeAlarm(GameUnit _unit)
    {
        // A new alarm is ignored during the special attack, so the target cannot be swapped
        // mid-attack.
        if(m_State == UnitState.Attack2)
        {
            return;
        }

        // The first target is kept, and later alarms only re-run AttackSet.
        if (m_Enemy == false)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        // The m_HP > 0 guard keeps a second hit on a dead unit from starting the death sequence
        // again.
        if (m_State != UnitState.Death && m_HP > 0)
        {
            //피해
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
            }
            //회복
            else
            {
                // With HealDbuff active, healing becomes 0, so HP stays the same and no heal popup
                // appears.
                if (m_Buff.BufCheck(BuffIdx.HealDbuff) == false)
                    m_UnitHeal.ActiveDmg(value);
                else
                    value = 0;
            }
            m_HP += value;
            // For example, HP 10 with max 12 healed by 5 gives 15, which is clamped to 12.
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            if (value < 0 && m_HP > 0)
            {
                HitBlink(ColorType.Red, 1);
            }

            if (m_HP <= 0)
            {
                // The unit is removed from the enemy list at once, so other systems stop counting
                // it before the fade ends.
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_State = UnitState.Death;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();

        GameMgr.Instance._GoldUI.GetEnemyGold(this);

        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        // Both colliders are turned off so the dying unit can no longer be hit or trigger range
        // alarms.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx(158);
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();
        
        // The 2 s wait lets the 0.5 s fade and the death effect finish before the object goes back
        // to the pool.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);

        GameMgr.Instance._WaveMgr.Pool_Enemy8.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);
        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    public void StartEvent()
    {
        // The Start event fires for every animation, including "run", so only the two attack
        // states act here; if every target has gone by the time the swing begins, the unit walks
        // again.
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy || m_Wall || m_Building)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
            {
                MoveSet();
            }
        }
        else if (m_State == UnitState.Attack2)
        {
            if (m_Enemy || m_Wall || m_Building)
            {
                _corHandle = Timing.RunCoroutine(SpecialAttackC());
            }
            else
            {
                MoveSet();
            }
        }
    }

    IEnumerator<float> SpecialAttackC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(159);
        yield return Timing.WaitForSeconds(1.8f);
        // The range is refreshed before the hit, so a target that left during the 1.8 s wind-up is
        // handled by that check.
        m_AttackRange.RangeOutCheck();

        if(m_State == UnitState.Attack2 && m_Enemy)
        {
            // When BeAttacked returns false, the target is also stunned for 1 s.
            if (m_Enemy.BeAttacked(this) == false)
            {
                m_Enemy.StunSet(1f, this);
            }
        }
    }

    public override void AttackCheck()
    {
        base.AttackCheck();
    }


    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(157);
        // `m_AtkDelay` is measured from the start of the attack animation.
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State == UnitState.Attack || m_State == UnitState.Attack2)
        {
            // With no unit target, the order is: walk if nothing is left, else take the first unit
            // in range, else keep hitting the wall or building.
            if (m_Enemy == false)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0 && !m_Wall && !m_Building)
                {
                    MoveSet();
                }
                else if(m_AttackRange.List_AttackUnit.Count != 0)
                {
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if (m_Wall || m_Building)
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
        if (m_State != UnitState.Death)
        {
            // Spine fires Complete at the end of each loop of "run" as well, but RangeOutAlarm
            // only acts in the attack states.
            RangeOutAlarm();
        }
    }

    private void OnDestroy()
    {
        // Every stored handle is stopped so that no coroutine runs against the destroyed object.
        Timing.KillCoroutines(_corPoison);
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
