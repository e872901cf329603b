/*
 * A pooled healer enemy walks toward x = 0 and attacks an enemy, wall or building, with Spine
 * start and complete events driving each swing. Every third entry into AttackSet plays "heal"
 * instead of "attack" and heals nearby units in List_Enemy. The state lives in m_State, with
 * _corHandle holding the spawn, hit or heal coroutine and _corMove holding movement. A stun pauses
 * this loop and restores the earlier state. When HP reaches 0, the unit fades and returns to
 * Pool_Enemy5 after 2 s.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using MEC;

public class Enemy5 : GameUnit
{
    #region Definition  
    //-------------------------------------
    [Header("-----------STAT----------")]
    [SerializeField] private float m_AtkDelay;
    /// <summary>
    /// Counts entries into AttackSet since the last heal. It is reset at spawn and after each heal,
    /// so it runs 1, 2, then 3, which triggers the heal.
    /// </summary>
    private int m_HealCheck = 0;
    #endregion
    #region StateRegion
    //-----------------------------------------
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);
        // The handle lets a later MoveSet, AttackSet or death cancel the spawn.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }
    IEnumerator<float> ShowEventC(float time)
    {
        gameObject.SetActive(false);
        // 웨이브에 하나씩 생성
        yield return Timing.WaitForSeconds(time + Random.Range(0.0f, 3.0f));

        m_State = UnitState.Walk;
        BuffInit();
        // The current x sign keeps the unit on its side at its ready position.
        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0.0f);

        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));

        m_AttackRange.AttackRangeSet(this);

        m_Enemy = null;
        m_HealEffect.transform.localPosition = new Vector3(0.0f, 1.2f, -1.6f);
        m_SpineAni.timeScale = 1.0f;

        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        m_HealCheck = 0;
        // The pooled object attaches its Spine handlers only once; repeated subscriptions would
        // run StartEvent several times per animation.
        if (m_DelegateCheck == false)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (TrackEntry a) =>
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += (TrackEntry a) =>
            {
                CompleteEvent();
            };
        }
        MoveSet();
        BuffSet();
        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm(((int)m_Index) - 1);
    }
    /// <summary>
    /// Shifts the buff display 0.2 toward the centre while keeping its y value.
    /// </summary>
    void BuffSet()
    {
        if (m_Tf.position.x > 0)
            m_Buff.Tf.localPosition = new Vector3(-0.2f, m_Buff.Tf.localPosition.y, 0.0f);
        else
            m_Buff.Tf.localPosition = new Vector3(0.2f, m_Buff.Tf.localPosition.y, 0.0f);
    }
    // 이동 진입
    public override void MoveSet()
    {
        // The velocity points toward x = 0 with magnitude m_MoveSpeed times the buff multiplier:
        // speed 3, multiplier 1 and x = -4 give (3, 0).
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Walk;
        // When IsRight is set, the skeleton flips on the right side; otherwise it flips at x <= 0.
        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1.0f : m_MoveSpeed * m_Buff.GetSpdValue(), 0.0f), 1.0f, ref obj);
    }
    //Move 재진입
    public override void MoveReCall()
    {
        // Only a walking unit restarts its movement, picking up the current speed multiplier
        // without restarting "run".
        if (m_State.Equals(UnitState.Death) || StunCheck)
            return;

        if (m_State != UnitState.Walk)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : m_Tf.position.x <= 0;
        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;
        _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1.0f : m_MoveSpeed * m_Buff.GetSpdValue(), 0.0f), 1.0f, ref obj);
    }
    //-----------------------------------------
    public override void StunSet(float time, GameUnit _unit)
    {
        // Units whose m_Index is Enemy6, dead units and units already stunned are left alone.
        if (StunCheck == false && m_Index != UnitKind.Enemy6 && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        // EnemyStunSet may change time and reports the arrow kind of stun, for which y is saved
        // here and restored later.
        UnitState _saveState = m_State;
        float ypos = m_Tf.position.y;
        bool arrow = EnemyStunSet(ref time);

        if (arrow == false)
        {
            m_StunEffect = GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(m_Tf.position.x, m_Tf.position.y + 1.0f, -2.0f), time);
        }

        // The wait here is the stun time passed in.
        yield return Timing.WaitForSeconds(time);

        // This must happen before MoveSet below, which returns early while StunCheck is set.
        StunCheck = false;

        if (m_State != UnitState.Death)
            m_SpineAni.timeScale = 1.0f;

        m_State = m_State != UnitState.Death ? _saveState : UnitState.Death;

        if (arrow == true && m_State != UnitState.Death)
        {
            Timing.KillCoroutines(_corMove);
            m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
        }

        // Attack resumes the pending hit or heal. Walk re-decides between moving and attacking
        // from the targets it holds.
        if (m_State == UnitState.Attack)
        {
            Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            if (m_Enemy == null && m_Building == null && m_Wall == null)
                MoveSet();
            else
                AttackSet();
        }
    }
    //------------------------------------------------------
    // 공격상태 진입
    public override void AttackSet()
    {
        // Every call counts toward the heal, whether it comes from RangeAlarm, RangeOutAlarm or
        // stun recovery, so the counter tracks swings started, not hits landed. Facing follows the
        // enemy, then the wall, then the building.
        if (m_State == UnitState.Death || m_State == UnitState.Push)
            return;

        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);

        m_State = UnitState.Attack;
        if (m_Enemy != null)
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x < m_Tf.position.x ? false : true;
        else if (m_Wall != null)
            m_SpineAni.skeleton.flipX = m_Wall.m_Tf.position.x < m_Tf.position.x ? false : true;
        else if (m_Building != null)
            m_SpineAni.skeleton.flipX = m_Building.m_Tf.position.x < m_Tf.position.x ? false : true;

        CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

        // The third call resets the counter and plays "heal"; the first two play "attack".
        if ((m_HealCheck += 1) == 3)
        {
            m_HealCheck = 0;
            m_SpineAni.AnimationState.SetAnimation(0, "heal", false);
            _corHandle = Timing.RunCoroutine(UsingHealC());
        }
        else
            m_SpineAni.AnimationState.SetAnimation(0, "attack", false);
    }
    /// <summary>
    /// After the 1.3 s wind-up, every unit in List_Enemy within 3.5 on x gets 8 HP through SetHP,
    /// so HealDbuff and the maximum still apply. The healer itself counts when listed, at distance
    /// 0. A positive value cannot bring HP to 0, so no unit is removed from the list during the
    /// loop.
    /// </summary>
    IEnumerator<float> UsingHealC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(145);
        yield return Timing.WaitForSeconds(1.3f);

        for (int a = 0; a < GameMgr.Instance._WaveMgr.List_Enemy.Count; a++)
        {
            if (Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._WaveMgr.List_Enemy[a].m_Tf.position) < 3.5f)
            {
                GameMgr.Instance._WaveMgr.List_Enemy[a].SetHP(8);
                GameMgr.Instance._WaveMgr.List_Enemy[a].m_HealEffect.EffectActive();
            }
        }
    }
    // 공격범위 발동시 진입
    public override void RangeAlarm(GameUnit _unit)
    {
        // A current target is kept; the unit that raised the alarm becomes the target only when
        // there is none.
        if (m_Enemy == null)
        {
            m_Enemy = _unit;
        }
        AttackSet();
    }

    public override void SetHP(int value)
    {
        // Damage is negative and healing is positive; HealDbuff sets healing to 0. HP is clamped
        // to m_MaxHP, so HP 20, max 22 and heal 8 give 22.
        if (m_State == UnitState.Death || m_HP <= 0)
            return;

        if (value < 0)
            m_UnitDmg.ActiveDmg(value * -1);
        else
        {
            if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                m_UnitHeal.ActiveDmg(value);
            else
                value = 0;
        }

        m_HP = m_HP + value;

        if (m_MaxHP < m_HP)  // 최대 체력 넘어선 회복이면
            m_HP = m_MaxHP;

        if (value < 0)
        {
            if (m_HP > 0)
                HitBlink(ColorType.Red, 1);
        }

        // At 0 HP or below, the unit leaves List_Enemy, which also ends healing from other
        // healers, and then becomes Dead.
        if (m_HP <= 0)
        {
            GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
            m_State = UnitState.Death;

            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corBlink);
            Timing.KillCoroutines(_corStun);
            Timing.KillCoroutines(_corMove);
            Timing.RunCoroutine(UnitDeathC());
        }
    }
    /// <summary>
    /// The colliders are disabled, the animation is frozen and faded, and rewards are recorded.
    /// After 2 s, the object returns to Pool_Enemy5 and the kill count rises.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (m_StunEffect != null)
        {
            m_StunEffect.StunExit();
        }
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(144);
        m_SpineAni.timeScale = 0.0f;
        Func.Instance.cocos2d.FadeOut(0.5f, 0.0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2.0f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);
        GameMgr.Instance._WaveMgr.Pool_Enemy5.AddObj(gameObject);
        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }
    #endregion
    #region SpineFunc
    //-----------------------------------------
    public void StartEvent()
    {
        // The "heal" animation also fires Start, so the track check keeps the heal swing from
        // scheduling an attack hit. Its _corHandle is already running UsingHealC.
        if (m_State == UnitState.Attack)
        {
            if ((m_Enemy != null || m_Wall != null || m_Building != null))
            {
                if (m_SpineAni.state.Tracks.Items[0] != null && m_SpineAni.state.Tracks.Items[0].Animation.name != "heal")
                    _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
            else
                MoveSet();
        }
    }
    // 공격 타격 점
    public override void AttackCheck()
    {
        base.AttackCheck();
    }
    /// <summary>
    /// The sound plays at once, and the hit lands m_AtkDelay seconds later.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(143);
        yield return Timing.WaitForSeconds(m_AtkDelay);
        AttackCheck();
    }

    // 공격 반경: 범위 나갔는지 확인
    public override void RangeOutAlarm()
    {
        // After RangeOutCheck, a unit with no target at all walks if nothing is in range, or else
        // takes the first unit in List_AttackUnit. Any existing target starts another swing
        // through AttackSet, which advances the heal counter.
        m_AttackRange.RangeOutCheck();

        if (m_State == UnitState.Attack)
        {
            if (m_Enemy == null && m_Wall == null && m_Building == null)
            {
                if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null)
                    MoveSet();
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
    /// Each finished attack or heal swing leads here, which keeps the attack loop going while
    /// targets remain.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State == UnitState.Death)
            return;

        RangeOutAlarm();
    }

    public override void UnitStop()
    {
        // The unit also cancels a pending hit or heal along with its movement.
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corHandle);
    }
    void OnDestroy()
    {
        // Kills every stored coroutine handle so none touches a destroyed object.
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
    #endregion
}
