/*
 * Runs one pooled zombie unit through fade-in spawn, walking, stun, attacking and death, using MEC
 * coroutines and Spine animation events. ShowEvent starts a coroutine that fades the unit in over
 * a random time, resets and places it, hooks the Spine Start and Complete events once, and starts
 * walking. At each attack loop, StartEvent schedules a delayed AttackCheck, and CompleteEvent
 * re-checks targets through RangeOutAlarm, choosing between attacking and walking. MoveSet,
 * MoveReCall and AttackSet each kill both _corHandle and _corMove before starting their own work.
 * When SetHP brings HP to zero or below, the unit leaves List_Zombie, and UnitDeathC fades it out
 * and returns it to Pool_Zombie after one second.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Zombie : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float m_AtkDelay;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The spawn coroutine is kept in _corHandle, so a MoveSet or AttackSet that runs before
        // the fade finishes kills it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        m_MeshRender.enabled = true;
        // Both colliders stay off during the fade, so the unit cannot be hit or detect targets
        // before it is placed.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));

        // The fade time is drawn from 0 to 2 seconds, e.g. a draw of -0.4 gives 0.6 seconds.
        float fadeTime = 1f + Random.Range(-1f, 1f);

        _corFade = Func.Instance.cocos2d.FadeIn(fadeTime, 1f, ref m_SpineAni);

        yield return Timing.WaitForSeconds(fadeTime);

        m_State = UnitState.Walk;

        BuffInit();

        // A time of zero leaves the unit where it already stands; otherwise it moves to the ready
        // position with up to 1 unit of random x jitter.
        if (time != 0f)
        {
            m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, (m_Tf.position.x > 0) ? true : false);
            m_Tf.position = new Vector3(m_Tf.position.x + Random.Range(-1f, 1f), m_Tf.position.y, m_Tf.position.z);
        }

        // The fade coroutine is killed before the colour is forced to opaque white below.
        Timing.KillCoroutines(_corFade);

        this.gameObject.SetActive(true);
        m_Box2d.enabled = true;
        m_Outline = false;
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.24f, -1.6f);
        // Damage numbers are offset by +0.1 for units left of x = 0 and by -0.1 otherwise.
        m_UnitDmg.transform.localPosition = new Vector3((m_Tf.position.x < 0f) ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0f);
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, "run_2", true);
        // The handlers are added only once per object; without this guard, a pooled unit shown
        // again would stack duplicate StartEvent and CompleteEvent calls.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (_) => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += (_) => { CompleteEvent(); };
        }

        MoveSet();
        BuffSet();

        // The alarm index is the unit kind minus one.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

    private void BuffSet()
    {
        // The buff icon's local x is -0.1 for units on the right of x = 0 and +0.1 for units on
        // the left.
        if (m_Tf.position.x > 0f)
        {
            m_Buff.Tf.localPosition = new Vector3(-0.1f, m_Buff.Tf.localPosition.y, 0);
        }
        else
        {
            m_Buff.Tf.localPosition = new Vector3(0.1f, m_Buff.Tf.localPosition.y, 0);
        }
    }

    public override void MoveSet()
    {
        // Dead or stunned units keep their state; StunSetC calls MoveSet again once the stun ends.
        if (m_State.Equals(UnitState.Death)) return;
        if (StunCheck) return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Walk;

        // With IsRight true, the skeleton flips exactly when the unit is right of x = 0, and
        // CurRight follows from that flip.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : !(m_Tf.position.x > 0f);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run_2", true);

        // Walks horizontally toward x = 0 at m_MoveSpeed times the buff speed factor; e.g. speed 1
        // and factor 1.5 on the left side pass (1.5, 0).
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
    }

    public override void MoveReCall()
    {
        if (m_State.Equals(UnitState.Death)) return;
        if (StunCheck) return;
        // Only a unit that is already walking gets its walk rebuilt, and the run animation is not
        // restarted.
        if (m_State != UnitState.Walk) return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : !(m_Tf.position.x > 0f);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
    }

    public override void StunSet(float time, GameUnit _unit)
    {
        // A unit that is already stunned ignores new stuns, so durations do not stack; the Enemy6
        // kind is never stunned here.
        if (StunCheck) return;
        if (m_Index == UnitKind.Enemy6) return;
        if (m_State == UnitState.Death) return;

        Timing.RunCoroutine(StunSetC(time, _unit));
    }

    private IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // State and height are saved before EnemyStunSet runs, so both can be restored when the
        // stun ends.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        // EnemyStunSet may change the duration through ref. When it returns true, no stun effect
        // is shown, and afterwards the movement is killed and the height restored.
        bool arrow = EnemyStunSet(ref time);

        if (!arrow)
        {
            // The stun effect sits 0.3 above the unit at a scale of 0.15 and lasts for the stun
            // duration.
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 0.3f, -2f), new Vector3(0.15f, 0.15f, 1f), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;

        if (m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1f;
        }

        // A unit that died during the stun stays dead; otherwise its saved state returns.
        m_State = (m_State != UnitState.Death) ? _saveState : UnitState.Death;

        if (arrow && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            // A unit that was walking attacks at once if it has a target, otherwise it walks
            // again.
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
        // The Push state blocks attacking, just as death does.
        if (m_State == UnitState.Death || m_State == UnitState.Push) return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Attack;

        // The unit faces the first non-null target in the order enemy, wall, building; flipX is
        // true when that target is to the left of this unit.
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? true : false;
        }
        else if (m_Wall != null)
        {
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? true : false;
        }
        else if (m_Building != null)
        {
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? true : false;
        }

        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        // The attack animation loops, so each loop's Start and Complete events drive StartEvent
        // and CompleteEvent.
        m_SpineAni.AnimationState.SetAnimation(0, "attack", true);
    }

    public override void RangeAlarm(GameUnit _unit)
    {
        // The first unit reported keeps priority; later reports only restart the attack setup.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }

        AttackSet();
    }

    public override void SetHP(int value)
    {
        if (m_State == UnitState.Death || m_HP <= 0) return;

        // Negative values are damage, shown as a positive number; positive values are heals, which
        // become 0 under HealDbuff.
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

        m_HP = m_HP + value;

        // Heals clamp at m_MaxHP, e.g. 95 HP plus 10 with a maximum of 100 gives 100.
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
            // On death, the unit leaves List_Zombie and its coroutines stop before the death
            // sequence starts.
            GameMgr.Instance._WaveMgr.List_Zombie.Remove(this);

            m_State = UnitState.Death;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corBlink);

            Timing.RunCoroutine(UnitDeathC());
        }
    }

    private IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null) { m_StunEffect.StunExit(); }

        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        // Both colliders are disabled so the dying unit is no longer hit or detected during the
        // fade.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        GameMgr.Instance._SfxMgr.PlaySfx((int)Sfx.Zombie_Die);

        m_SpineAni.timeScale = 0f;

        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        // After one second, the object goes back to Pool_Zombie and the kill counter rises by one.
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._WaveMgr.Pool_Zombie.AddObj(this.gameObject);
        GameMgr.Instance._EventMgr.m_EnemyKillNum += 1;
    }

    public void StartEvent()
    {
        // Only the Attack state schedules a hit; with no target left, the unit falls back to
        // walking.
        if (m_State == UnitState.Attack)
        {
            if (m_Enemy != null || m_Wall != null || m_Building != null)
            {
                // The hit coroutine is stored in _corHandle, so a state change before the delay
                // kills the pending hit.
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
    {
        // The sound plays at the start of the swing, and the hit lands m_AtkDelay seconds later.
        GameMgr.Instance._SfxMgr.PlaySfx((int)Sfx.Zombie_Attack);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    public override void RangeOutAlarm()
    {
        // The attack-range list is refreshed before any target decision.
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
		{
            if (m_Enemy == null)
            {
                // With no target and nothing in range, the unit walks again; otherwise the first
                // unit in range, or a remaining wall or building, keeps it attacking.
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
        // Runs at the end of each animation loop, so a living unit re-evaluates its targets once
        // per loop.
        if(m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }
    }

    private void OnDestroy()
    {
        // Kills the stored coroutine handles when the object is destroyed.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
