/*
 * Drives one pooled enemy unit through spawn, walking, stun, attacking and death, using MEC
 * coroutines and Spine animation events. ShowEvent schedules a delayed spawn that resets the unit,
 * hooks the Spine Start and Complete events once, and starts walking. After that, each attack loop
 * fires StartEvent, which schedules a delayed AttackCheck, and CompleteEvent, which re-checks
 * targets through RangeOutAlarm. MoveSet, MoveReCall and AttackSet each kill both _corHandle and
 * _corMove before starting their own work. When SetHP brings HP to zero or below, the unit leaves
 * the wave's enemy list, and UnitDeathC fades it out and returns it to the pool.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Enemy1 : GameUnit
{
    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    [SerializeField]
    private float m_AtkDelay;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The spawn coroutine is kept in _corHandle, so a MoveSet or AttackSet that runs before
        // the spawn finishes kills it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    private IEnumerator<float> ShowEventC(float time)
    {
        // The unit stays hidden for the whole wait and is reactivated only after the reset below.
        this.gameObject.SetActive(false);

        // Spawns are staggered, e.g. a time of 2 gives a wait of 2 to 5 seconds.
        yield return Timing.WaitForSeconds(time + UnityEngine.Random.Range(0f, 3f));

        m_State = UnitState.Walk;

        BuffInit();

        // The side passed to GetReadyPos is whether the unit currently sits to the right of x = 0.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, (m_Tf.position.x > 0) ? true : false);

        m_Box2d.enabled = true;
        m_Outline = false;
        this.gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        m_AttackRange.AttackRangeSet(this);
        m_Wall = null;
        m_Enemy = null;
        m_SpineAni.timeScale = 1f;
        // A zero inspector speed falls back to 1, so the unit does not walk at zero speed by
        // default.
        m_MoveSpeed = (MoveSpeed == 0f) ? 1f : MoveSpeed;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1.24f, -1.6f);
        // Damage numbers are offset by +0.1 for units left of x = 0 and by -0.1 otherwise.
        m_UnitDmg.transform.localPosition = new Vector3((m_Tf.position.x < 0f) ? 0.1f : -0.1f, m_UnitDmg.transform.localPosition.y, 0f);
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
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

        // The alarm index is the unit kind minus one, e.g. a kind with value 1 raises alarm 0.
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index-1);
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
        // CurRight is derived from that flip under the same IsRight rule.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0f : !(m_Tf.position.x > 0f);
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);

        // Walks horizontally toward x = 0 at m_MoveSpeed times the buff speed factor; e.g. speed 2
        // and factor 0.5 on the right side pass (-1, 0) with a duration of 1.
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2((m_Tf.position.x > 0f) ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0f), 1f, ref obj);
    }

    public override void MoveReCall()
    {
        if (m_State.Equals(UnitState.Death)) return;
        if (StunCheck) return;
        // Unlike MoveSet, this only rebuilds the walk of a unit already walking and does not
        // restart the run animation.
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

        // The handle is kept so that death in SetHP can kill the stun coroutine.
        _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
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
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 0.5f, -2f), time);
        }

        yield return Timing.WaitForSeconds(time);

        StunCheck = false;
        // A unit that died during the stun stays dead; otherwise its saved state returns, and
        // Attack resumes the _corHandle coroutine.
        m_State = (m_State != UnitState.Death) ? _saveState : UnitState.Death;

        if(m_State != UnitState.Death)
        {
            m_SpineAni.timeScale = 1f;
        }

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
        m_SpineAni.AnimationState.SetAnimation(0, "attack2", true);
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

        // Heals clamp at m_MaxHP, e.g. 90 HP plus 30 with a maximum of 100 gives 100.
        if (m_MaxHP < m_HP)
        {
            m_HP = m_MaxHP;
        }

        // Only hits that leave the unit alive make it blink red.
        if (value < 0 && m_HP > 0)
        {
            HitBlink(ColorType.Red, 1);
        }

        if (m_HP <= 0)
        {
            // On death, the unit leaves the wave's enemy list and its movement, attack, stun and
            // blink coroutines stop before the death sequence starts.
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

            m_State = UnitState.Death;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corStun);
            Timing.KillCoroutines(_corBlink);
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

        // The animation is frozen and fades out over 0.5 seconds.
        m_SpineAni.timeScale = 0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        // After two seconds, the object goes back to Pool_Enemy1 and the kill counter rises by
        // one.
        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Enemy1.AddObj(this.gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum += 1;
    }

    /* cocos 스파인에서 어택체크 중복으로 작동했었기에 스타트에 어택체크 코루틴을 담음 */
    public void StartEvent()
    {
        // Only the Attack state schedules a hit; with no target left, the unit falls back to
        // walking.
        if(m_State == UnitState.Attack)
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
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                {
                    /*2. 주변에 적이 없으면 move로 전환*/
                    MoveSet();
                }
                else if (m_AttackRange.List_AttackUnit.Count != 0)
                {
                    // With the old target gone, the first unit still in range becomes the new one.
                    m_Enemy = m_AttackRange.List_AttackUnit[0];
                    AttackSet();
                }
                else if (m_Wall != null || m_Building != null)
                {
                    // With no units in range, a remaining wall or building keeps the unit
                    // attacking.
                    AttackSet();
                }
            }
            else
            {
                // A unit that still has a target restarts its attack setup.
                AttackSet();
            }
        }
    }

    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            RangeOutAlarm();
        }


        // An object already in Pool_Enemy1 is forced into Death and the death coroutine.
        if(GameMgr.Instance._WaveMgr.Pool_Enemy1.ObjList.Contains(this.gameObject))
		{
            Log_Controller.Log("Error : 무적버그로 의심...");
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);

            m_State = UnitState.Death;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corBlink);

            Timing.RunCoroutine(UnitDeathC());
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
