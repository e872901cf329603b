/*
 * Drives a pooled enemy that appears after its show delay plus a random 0 to 3 seconds, walks
 * toward x = 0 and attacks one locked target through the base range and AttackCheck. Animation
 * events chain the attack. The start of "attack" schedules the hit. When it completes, the unit
 * either eats a still-active m_KillUnit, growing through ToadLevelUpC, or plays "attack_end",
 * whose completion leads back to RangeOutAlarm. Facing is set through flipX and copied into
 * CurRight, with IsRight deciding how the two relate. SetHP handles damage, heals and death, and
 * UnitDeathC returns the object to its pool.
 */
using System.Collections.Generic;
using MEC;
using Spine.Unity;
using UnityEngine;
using Spine;

public class Enemy7 : GameUnit
{
    //----------STAT----------//
    [Header("-----------STAT----------")]
    [SerializeField] float MoveSpeed;

    [SerializeField]
    float m_AtkDelay;

    /// <summary>
    /// StartEvent and CompleteEvent compare the current animation with these names to tell the
    /// stages of an attack apart.
    /// </summary>
    string str_atkstart = "attack";
    string str_atkend = "attack_end";
    string str_eat = "attack_Predation";

    Vector3 Pos_HPUI = new Vector3();

    EnemyHP m_EnemyHP;

    /// <summary>
    /// Extra HP bar height, raised 0.2 per eat and reset to 0 on each show.
    /// </summary>
    float m_Hp_Ypos;
    /// <summary>
    /// Eat counter; only the first 10 eats heal and enlarge the sprite.
    /// </summary>
    int m_ScaleLimit;

    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // Stored in _corHandle, so a MoveSet or AttackSet during the entry wait stops it.
        _corHandle = Timing.RunCoroutine(ShowEventC(time));
    }

    /// <summary>
    /// Keeps the bar 1.4 units above the unit plus m_Hp_Ypos, so it rises as the unit grows.
    /// </summary>
    void Update()
    {
        if (!ReferenceEquals(m_EnemyHP, null) && m_EnemyHP.gameObject.activeSelf)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.4f + m_Hp_Ypos, 0);
            m_EnemyHP.PosUpdate(Pos_HPUI);
        }
    }

    IEnumerator<float> ShowEventC(float time)
    {
        if (m_EnemyHP == null)
        {
            Pos_HPUI.Set(m_Tf.position.x, m_Tf.position.y + 1.4f, 0);
            m_EnemyHP = Instantiate(GameMgr.Instance._UCanvsMgr.Pf_Enemy6HP, Pos_HPUI, Quaternion.identity, GameMgr.Instance._UCanvsMgr.Tf);
            m_EnemyHP.Init(m_MaxHP);
        }
        else
        {
            m_EnemyHP.Init(m_MaxHP);
        }

        gameObject.SetActive(false);

        // One wait covering the show delay plus a random 0 to 3 seconds, with no altar wait.
        yield return Timing.WaitForSeconds(time + Random.Range(0f, 3f));

        m_State = UnitState.Walk;

        BuffInit();

        m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos(m_Index, m_Tf.position.x > 0);
        m_Box2d.enabled = true;
        m_Outline = false;
        gameObject.SetActive(true);
        m_MeshRender.enabled = true;
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 1f));
        m_AttackRange.AttackRangeSet(this);

        m_Wall = null;
        m_Enemy = null;
        // Clears the bar offset and eat count left from a previous life of the pooled object.
        m_Hp_Ypos = 0;
        m_ScaleLimit = 0;
        m_MoveSpeed = MoveSpeed == 0 ? 1.5f : MoveSpeed;
        m_HealEffect.transform.localPosition = new Vector3(0f, 1f, -1.6f);

        // UnitDeathC sets timeScale to 0, so a reused unit must restore it before animating.
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, "run", true);

        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += (a) => { StartEvent(); };
            m_SpineAni.AnimationState.Complete += (a) => { CompleteEvent(); };
        }

        MoveSet();
        BuffSet();

        GameMgr.Instance._AlarmMgr.MakeEnemyAlarm((int)m_Index - 1);
    }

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
    /// Does nothing while dead or stunned. With IsRight true, x = 3 gives flipX true and CurRight
    /// true. With IsRight false, the same x gives flipX false and CurRight still true. So CurRight
    /// tracks the side of x = 0 in both cases.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            m_SpineAni.timeScale = 1;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            m_SpineAni.AnimationState.SetAnimation(0, "run", true);

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }

    /// <summary>
    /// Only while walking, rebuilds the move loop with the current speed factor without restarting
    /// the run animation.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck && m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            m_SpineAni.skeleton.flipX = IsRight ? m_Tf.position.x > 0 : !(m_Tf.position.x > 0);
            CurRight = IsRight ? m_SpineAni.skeleton.flipX : !m_SpineAni.skeleton.flipX;

            _corMove = Func.Instance.cocos2d.MoveToR_Loop(new Vector2(m_Tf.position.x > 0 ? m_MoveSpeed * m_Buff.GetSpdValue() * -1 : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }
    }
    /// <summary>
    /// Empty override, so a stun request leaves this unit's state and movement unchanged.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {

    }

    /// <summary>
    /// Skipped while dead or being pushed. Faces the locked enemy, else the wall, else the
    /// building, records the result in CurRight, then plays the attack start animation, whose Start
    /// event reaches StartEvent.
    /// </summary>
    public override void AttackSet()
    {
        if (m_State != UnitState.Death && m_State != UnitState.Push)
        {
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);

            m_State = UnitState.Attack;
            m_SpineAni.timeScale = 1;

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
            m_SpineAni.AnimationState.SetAnimation(0, str_atkstart, false);
        }
    }

    /// <summary>
    /// Keeps an existing target. A unit entering range becomes the target only when none is set.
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
    /// Negative values are damage and are shown as positive numbers. Positive values heal unless
    /// HealDbuff zeroes them. HP is capped at the maximum, and reaching 0 or less starts death
    /// once.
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
            {
                m_HP = m_MaxHP;
            }

            if (m_HP > 0)
            {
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

            if (m_HP <= 0)
            {
                GameMgr.Instance._WaveMgr.List_Enemy.Remove(this);
                m_EnemyHP.gameObject.SetActive(false);
                m_State = UnitState.Death;

                // The blink and free-function coroutines are also stopped, so no hit flash
                // continues on the dying unit.
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corBlink);
                Timing.KillCoroutines(_corFreeFunc);

                Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Setting timeScale to 0 freezes the current pose while it fades over 0.5 seconds. The object
    /// returns to Pool_Enemy7 after 2 seconds.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        m_Buff.AllBuffOff();
        m_HealEffect.AllEffectOff();
        GameMgr.Instance._GoldUI.GetEnemyGold(this);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        GameMgr.Instance._SfxMgr.PlaySfx(155);
        m_SpineAni.timeScale = 0;
        Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref m_SpineAni);

        GameMgr.Instance._RewardUI.EnemyDeathCheck();

        yield return Timing.WaitForSeconds(2f);

        GameMgr.Instance._WaveMgr.ListIncludeCheck(this);

        GameMgr.Instance._WaveMgr.Pool_Enemy7.AddObj(gameObject);

        GameMgr.Instance._RewardUI.RewardCheck(this);

        GameMgr.Instance._EventMgr.m_EnemyKillNum++;
    }

    /// <summary>
    /// Start fires for every animation. Checking the name means only the start of "attack"
    /// schedules a hit, and attack_end or the eat animation starting does not.
    /// </summary>
    public void StartEvent()
    {
        if (m_State == UnitState.Attack && m_SpineAni.AnimationName == str_atkstart)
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
    /// The attack sound plays at once, and the hit lands after m_AtkDelay.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(154);

        yield return Timing.WaitForSeconds(m_AtkDelay);

        AttackCheck();
    }

    /// <summary>
    /// Acts only while attacking. It keeps attacking a locked target. With none, it takes the first
    /// unit in range as the new target, or attacks a wall or building, or walks when nothing is
    /// left.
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
    /// When the attack animation completes, it eats m_KillUnit if that object is still active,
    /// otherwise it plays attack_end. Completion of any other animation, such as attack_end, the
    /// eat animation or a run loop, goes to RangeOutAlarm.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State != UnitState.Death)
        {
            if (m_SpineAni.AnimationName != str_atkstart)
            {
                RangeOutAlarm();
            }

            else if (m_SpineAni.AnimationName == str_atkstart)
            {
                if (m_KillUnit != null)
                {
                    if (m_KillUnit.gameObject.activeSelf)
                    {
                        Timing.RunCoroutine(ToadLevelUpC());
                        m_SpineAni.AnimationState.SetAnimation(0, str_eat, false);
                        // Cleared so the same kill is eaten only once.
                        m_KillUnit = null;
                    }
                    else
                    {
                        m_SpineAni.AnimationState.SetAnimation(0, str_atkend, false);
                    }
                }

                else
                {
                    m_SpineAni.AnimationState.SetAnimation(0, str_atkend, false);

                }
            }
        }
    }

    /// <summary>
    /// Runs 0.5 seconds into the eat animation, only if the unit is still alive. Every eat adds 2
    /// attack and scales both colliders by 1.1, so a 1 by 1 box is 1.21 by 1.21 after two eats. The
    /// first 10 eats also heal half of max HP through SetHP and grow the sprite 1.1 times over 0.3
    /// seconds. For example, 100 max HP heals 50, capped at the maximum and cancelled under
    /// HealDbuff.
    /// </summary>
    IEnumerator<float> ToadLevelUpC()
    {
        yield return Timing.WaitForSeconds(0.5f);

        if (m_State != UnitState.Death)
        {
            m_Hp_Ypos += 0.2f;
            m_EnemyHP.PosUpdate(Pos_HPUI);

            GameMgr.Instance._SfxMgr.PlaySfx(156);

            m_Attack += 2;

            var var_tr = m_SpineAni.transform;
            float var_f = 1.1f;

            m_AttackRange.m_BoxCollider.size = m_AttackRange.m_BoxCollider.size * var_f;
            m_Box2d.size = m_Box2d.size * var_f;

            GameObject var_obj = var_tr.gameObject;

            // Post-increment compares the count from before this eat, so eats 1 to 10 pass and
            // later eats do not.
            if (m_ScaleLimit++ < 10)
            {
                SetHP((int)(m_MaxHP * 0.5f));
                Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(var_tr.localScale.x * var_f, var_tr.localScale.y * var_f), ref var_obj);
            }

            m_HealEffect.EffectActive();
        }
    }

    /// <summary>
    /// Also stops the move loop that MoveSet starts.
    /// </summary>
    public override void UnitStop()
    {
        base.UnitStop();
        Timing.KillCoroutines(_corMove);
    }

    /// <summary>
    /// Stops this unit's stored coroutine handles so none keeps running after the object is
    /// destroyed.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
}
