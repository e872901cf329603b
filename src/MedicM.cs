/*
 * MedicM is a friendly unit that idles and wanders near a saved home point (Pos_Save), heals
 * damaged allies nearby, and, while the PlagueDoctor advisor is active, throws a pill on a
 * 30-second cooldown. ShowEvent resets the unit and starts PillCheckC, which once a second chooses
 * a pill or heal target and calls AttackSet. AttackSet sets the state and animation, and Spine's
 * Start and Complete callbacks run StartEvent (which launches AttackCheckC) and CompleteEvent
 * (which resumes wandering or re-checks range). Moves are tracked through m_MoveInfo and the
 * _corFreeFunc, _corHandle and _corMove handles, and most state changes first end the current move
 * and kill the first two. Stun, death, card return and destruction each stop these coroutines.
 */
using MEC;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A friendly medic unit built on GameUnit, whose shared fields (m_State, m_Buff, m_MoveInfo, the
/// coroutine handles) this class drives.
/// </summary>
public class MedicM : GameUnit
{
    [Header("-----------STAT----------")]

    [SerializeField]
    private float MoveSpeed;

    [SerializeField]
    private float m_AtkDelay;

    /// <summary>
    /// Handle of the PillCheckC loop started in ShowEvent. Death, GetUnitCard and OnDestroy kill
    /// it.
    /// </summary>
    private CoroutineHandle _corBuff;
    /// <summary>
    /// Handle of PillCoolTimeC, the 30-second pill cooldown. It is killed on death.
    /// </summary>
    private CoroutineHandle _corPill;

    /// <summary>
    /// Ally chosen by PillCheckC as the heal target. AttackSet and HealCheckC walk to it and call
    /// its SetHP.
    /// </summary>
    private GameUnit m_HealUnit;

    /// <summary>
    /// True while a pill can be thrown. AttackCheckC clears it when a pill fires, and PillCoolTimeC
    /// sets it again 30 seconds later.
    /// </summary>
    private bool m_PillReady;
    /// <summary>
    /// Heal cooldown gate. It is cleared when a heal target is picked or a march starts, and
    /// HealCoolTimeC sets it again after 1 second.
    /// </summary>
    private bool m_HealReady;
    /// <summary>
    /// True while a heal target is pending. It sends AttackSet into the heal branch and keeps
    /// HealCheckC looping.
    /// </summary>
    private bool m_HealCheck;

    /// <summary>
    /// Resets this pooled unit for reuse. It clears the target, sets speed, skin, flags and idle
    /// state, hooks the Spine callbacks once, starts PillCheckC and tries FreeMove.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        m_Enemy = null;

        // A MoveSpeed of 0 becomes 1, so the later divisions of distance by m_MoveSpeed do not
        // start from zero speed.
        m_MoveSpeed = MoveSpeed == 0 ? 1 : MoveSpeed;

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            // The Dancer advisor scales speed by a percentage. For example, a base of 2 with a
            // value of 0.2 gives 2 * 1.2 = 2.4.
            m_MoveSpeed = m_MoveSpeed * (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));
        }

        m_Index = UnitKind.Medic;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);

        // The current position becomes the home point that FreeMove, BackMoveSetC and MoveReCall
        // use.
        Pos_Save = m_Tf.position;

        m_Buff.BuffInit(this);

        if (m_Upgrade)
        {
            m_SpineAni.skeleton.SetSkin("elite");
        }
        else
        {
            m_SpineAni.skeleton.SetSkin("baisc");
        }
        // The skeleton starts fully transparent so the FadeIn call below can bring it up to full
        // alpha.
        m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
        m_MeshRender.enabled = true;

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(173, 176));
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_SpineAni);

        // The flags are reset on every show because a pooled object keeps its values from its
        // previous life.
        m_PillReady = true;
        m_HealReady = true;
        m_HealCheck = false;

        m_State = UnitState.Idle;
        m_SpineAni.timeScale = 1;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // m_DelegateCheck makes sure the Start and Complete handlers are added only on the first
        // show. Adding them again on each reuse would fire StartEvent and CompleteEvent several
        // times per animation event.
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

        m_UnitHeal.m_Time = 1;

        // The handle is stored in _corBuff so death, card return and destroy can stop this loop.
        _corBuff = Timing.RunCoroutine(PillCheckC());

        // FreeMove only acts in the Idle state, so it must come after the state is set to Idle
        // above.
        FreeMove();
    }

    /// <summary>
    /// Main decision loop. It waits 1 second, then checks once a second for a pill target and a
    /// heal target until the unit dies or the game ends.
    /// </summary>
    IEnumerator<float> PillCheckC()
    {
        yield return Timing.WaitForSeconds(1);

        while (!m_State.Equals(UnitState.Death) && !GameMgr.Instance._EventMgr.m_GameOver)
        {
            // A pill is considered only if the pill is ready, the unit is not stunned, and track 0
            // is not already playing "Debuff", so a throw in progress is not restarted.
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.PlagueDoctor) && m_PillReady && !StunCheck && m_SpineAni.state.Tracks.Items.Length > 0 && m_SpineAni.state.Tracks.Items[0] != null && m_SpineAni.state.Tracks.Items[0].Animation.name != "Debuff")
            {
                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_State != UnitState.Death)
                    {
                        // Pill targets are only searched when the medic stands at x > 0. The enemy
                        // must be alive, further right, and less than 12 units away on x.
                        // AttackSet is called for each enemy that matches in the pass.
                        if (m_Tf.position.x > 0)
                        {
                            if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x > m_Tf.position.x)
                            {
                                if (Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x) < 12f)
                                {
                                    AttackSet();
                                }
                            }
                        }
                    }
                }
            }

            // The heal search needs the cooldown to be ready, no pending target and no stun, and
            // it runs only while the medic is wandering, idle or attacking.
            if (m_HealReady && !m_HealCheck && !StunCheck)
            {
                if (m_State.Equals(UnitState.FreeMove) || m_State.Equals(UnitState.Idle) || m_State.Equals(UnitState.Attack))
                {
                    // The loop condition includes m_HealReady, which is cleared on the first
                    // match, so at most one ally is picked per pass.
                    for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count && m_HealReady; i++)
                    {
                        // An ally qualifies if it is within 3.5 units on x, below max HP, and is
                        // not this medic. For example, an ally at x = 4.0 with 30/50 HP, seen from
                        // x = 1.0 (distance 3.0), is chosen.
                        if (Func.Instance.DistanceX(m_Tf.position, GameMgr.Instance._PoolMgr.List_OurUnit[i].m_Tf.position) < 3.5f
                            && GameMgr.Instance._PoolMgr.List_OurUnit[i].m_HP < GameMgr.Instance._PoolMgr.List_OurUnit[i].m_MaxHP
                            && this != GameMgr.Instance._PoolMgr.List_OurUnit[i])
                        {
                            m_HealUnit = GameMgr.Instance._PoolMgr.List_OurUnit[i];

                            m_HealCheck = true;
                            m_HealReady = false;

                            AttackSet();
                        }
                    }
                }
            }

            yield return Timing.WaitForSeconds(1);
        }
    }

    /// <summary>
    /// A new stun is ignored while one is already active or the unit is dead, so stuns never
    /// overlap.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }

    /// <summary>
    /// Runs one stun. It saves the state to return to, applies an effect chosen by the attacker's
    /// kind, freezes the animation for time seconds, then restores the state or hands off to an
    /// order or CompleteEvent.
    /// </summary>
    IEnumerator<float> StunSetC(float time, GameUnit _unit)
    {
        UnitState _saveState = m_State;

        StunCheck = true;

        float ypos = m_Tf.position.y;

        // Coroutines of these active states are paused rather than killed, so an uninterrupted
        // attack can resume after the stun.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order || m_State == UnitState.Heal || m_State == UnitState.Reload)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
            Timing.PauseCoroutines(_corMove);
        }
        else if (m_State == UnitState.FreeMove)
        {
            // A wander is dropped instead of paused, and the unit comes back as Idle so
            // CompleteEvent can start a fresh wander.
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }

        // Ending the current move and Bezier tweens stops the unit in place for the stun or lets
        // the knockback below take over.
        if (m_MoveInfo != null)
        {
            m_MoveInfo.end = true;
        }

        if (m_BezInfo != null)
        {
            m_BezInfo.end = true;
        }

        // A null attacker and Enemy9 both get the stun effect. Enemy8 instead blinks the unit
        // green and applies Poison.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0, 0.05f, -2), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1, 1);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // Knockback distance: about 0.5 for BigRat and 1 for LizardGeneral, each with up to
            // 0.1 of jitter. With xpos = 0.5 and the attacker on the right, the arc peaks at (x −
            // 0.5, y + 0.5) and lands at x − 1.0.
            float xpos = Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f);
            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                  , new Vector3(m_Tf.position.x - xpos, m_Tf.position.y + xpos, m_Tf.position.z)
                  , new Vector3(m_Tf.position.x - xpos * 2, m_Tf.position.y, m_Tf.position.z)
                  , ref _corBlink);
            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                  , new Vector3(m_Tf.position.x + xpos, m_Tf.position.y + xpos, m_Tf.position.z)
                  , new Vector3(m_Tf.position.x + xpos * 2, m_Tf.position.y, m_Tf.position.z)
                  , ref _corBlink);
            }

            // The current target is dropped after knockback, so once the stun ends a new target is
            // found through CompleteEvent and RangeOutAlarm.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }

            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            if (_unit.m_State == UnitState.Rush)
            {
                // A rushing WeaselKing throws the unit 1.5 ± 0.2 away with a fixed peak of 0.8.
                // For example, xpos = 1.5 lands 3.0 units away.
                float xpos = Random.Range(-0.2f, 0.2f) + 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                      , new Vector3(m_Tf.position.x - xpos, m_Tf.position.y + 0.8f, m_Tf.position.z)
                      , new Vector3(m_Tf.position.x - xpos * 2, m_Tf.position.y, m_Tf.position.z)
                      , ref _corBlink);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                      , new Vector3(m_Tf.position.x + xpos, m_Tf.position.y + 0.8f, m_Tf.position.z)
                      , new Vector3(m_Tf.position.x + xpos * 2, m_Tf.position.y, m_Tf.position.z)
                      , ref _corBlink);
                }
            }
            else if (_unit.m_State == UnitState.Attack)
            {
                // A WeaselKing in its attack state uses the same short arc as BigRat: 0.5 ± 0.1,
                // peaking at y + xpos.
                float xpos = Random.Range(-0.1f, 0.1f) + 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                      , new Vector3(m_Tf.position.x - xpos, m_Tf.position.y + xpos, m_Tf.position.z)
                      , new Vector3(m_Tf.position.x - xpos * 2, m_Tf.position.y, m_Tf.position.z)
                      , ref _corBlink);
                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position
                      , new Vector3(m_Tf.position.x + xpos, m_Tf.position.y + xpos, m_Tf.position.z)
                      , new Vector3(m_Tf.position.x + xpos * 2, m_Tf.position.y, m_Tf.position.z)
                      , ref _corBlink);
                }
            }

            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }

            m_Enemy = null;
        }

        // Push blocks FreeMove and defers FightMove's walk. A timeScale of 0 freezes the Spine
        // animation for the stun.
        m_State = UnitState.Push;

        m_SpineAni.timeScale = 0;

        yield return Timing.WaitForSeconds(time);

        // Recovery runs only if the unit survived the stun and is still active. Otherwise its
        // state stays as it is.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;

            // After a knockback, the paused coroutines are killed instead of resumed, because the
            // unit has been moved.
            if (_unit != null ? _unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral : false)
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);

                if (m_BezInfo != null)
                {
                    m_BezInfo.end = true;
                }

                // The y saved before the stun is restored, so the unit is back on its original y
                // after the arc.
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);

                // An order or setback given during the stun, which FightMove recorded as a buff
                // while in Push, is carried out now. The Setback buff decides the setback flag.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
            else if (m_State == UnitState.Attack && !m_Buff.BufCheck(BuffIdx.Setback) && !m_Buff.BufCheck(BuffIdx.Order))
            {
                // An attack that was interrupted without knockback, and with no order given during
                // the stun, just continues where it paused.
                Timing.ResumeCoroutines(_corFreeFunc);
                Timing.ResumeCoroutines(_corHandle);
            }
            else
            {
                // Without a resumable attack, any pending order or setback is carried out.
                // Otherwise CompleteEvent re-evaluates idle or range.
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
        }
    }

    /// <summary>
    /// Sends the medic to a wall. It records the destination as an Order or Setback buff, and
    /// starts FightMoveC unless the unit is in Push, in which case StunSetC picks the buff up
    /// later.
    /// </summary>
    public override void FightMove(Wall _wall, bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // RushLeader grants an attack buff, plus the power effect, only when the assigned wall
            // changes.
            if (m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                m_HealEffect.PowerEffectActive();
            }

            m_Wall = _wall;

            // MakePosSave reads m_Wall, so the wall has to be assigned on the line above first.
            Pos_Save = MakePosSave();
            if (!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                // The Order buff carries the signed x distance to the new home. For example, home
                // 9.0 from x = 4.0 gives 5.0.
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0, 99f);
            }

            if (m_State != UnitState.Push)
            {
                m_State = UnitState.Order;

                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }

                Timing.KillCoroutines(_corHandle);

                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }
    }

    /// <summary>
    /// Picks a home point 1 unit beyond the wall on its side, with ±0.2 jitter, keeping Pos_Save's
    /// y and z. A wall at x = 8 gives x in [8.8, 9.2], and a wall at x = −8 gives x in [−9.2,
    /// −8.8].
    /// </summary>
    private Vector3 MakePosSave()
    {
        float _xpos = Random.Range(-0.2f, 0.2f);
        return new Vector3(m_Wall.m_Tf.position.x + _xpos + (m_Wall.m_Tf.position.x > 0 ? 1 : -1), Pos_Save.y, Pos_Save.z);
    }

    /// <summary>
    /// Marches to Pos_Save. It drops any heal target and starts the 1-second heal cooldown, walks
    /// for distance / speed seconds, then clears the order buffs and idles facing away from x = 0.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        _corFade = Timing.RunCoroutine(HealCoolTimeC());

        m_HealUnit = null;
        m_HealCheck = false;
        m_HealReady = false;

        m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0 ? false : true;

        // Duration is distance divided by effective speed. For example, 6 units at m_MoveSpeed 2
        // with a speed multiplier of 1 takes 3 seconds.
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

        time /= m_MoveSpeed * m_Buff.GetSpdValue();

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref _corMove);

        // The loop polls every frame until the tween reports end, which also happens early if
        // another call ends m_MoveInfo.
        while (m_MoveInfo != null && !m_MoveInfo.end)
        {
            yield return 0;
        }

        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);

        // flipX false faces +x, so at the destination the unit faces right on the right side (x >
        // 0) and left otherwise.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0 ? false : true;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        m_State = UnitState.Idle;
    }

    /// <summary>
    /// Starts a wander only from Idle, and only if the wave manager reports no alarm on the home
    /// side. A home exactly at x = 0 never wanders.
    /// </summary>
    public override void FreeMove()
    {
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (Pos_Save.x > 0)
            {
                if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
                {
                    m_State = UnitState.FreeMove;

                    if (m_MoveInfo != null)
                    {
                        m_MoveInfo.end = true;
                    }

                    Timing.KillCoroutines(_corHandle);

                    Timing.KillCoroutines(_corFreeFunc);
                    _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
                }
            }
            else if (Pos_Save.x < 0)
            {
                if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
                {
                    m_State = UnitState.FreeMove;

                    if (m_MoveInfo != null)
                    {
                        m_MoveInfo.end = true;
                    }

                    Timing.KillCoroutines(_corHandle);

                    Timing.KillCoroutines(_corFreeFunc);
                    _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
                }
            }
        }
    }

    /// <summary>
    /// One wander step. It idles for a random pause, walks to the x from GetRandMovePos, then
    /// starts itself again on _corFreeFunc, so killing that handle stops the chain.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

        // With 50 or more friendly units, pauses are longer (2 to 4.5 seconds instead of 0.5 to
        // 2.5).
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
        else
        {
            yield return Timing.WaitForSeconds(Random.Range(2f, 4.5f));
        }

        float xpos = GetRandMovePos();

        m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;

        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();

        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref _corMove);

        yield return Timing.WaitForSeconds(time);

        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
    }

    /// <summary>
    /// Refreshes an unfinished move during FreeMove, Walk or Order using the current speed. The
    /// posXY value of m_MoveInfo picks the method.
    /// </summary>
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && !StunCheck)
        {
            if (m_MoveInfo != null)
            {
                if (m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
                {
                    if (!m_MoveInfo.end)
                    {
                        // For posXY 3, speed is recomputed per m_MoveInfo.time, signed by facing.
                        // With MoveSet's time of 1 this is simply the effective speed.
                        if (m_MoveInfo.posXY == 3)
                        {
                            float xpos = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue();

                            m_MoveInfo.Speed = new Vector2(xpos / m_MoveInfo.time, m_MoveInfo.Speed.y);
                        }
                        else if (m_MoveInfo.posXY == 1)
                        {
                            // For posXY 1, the move is ended and restarted toward Pos_Save, with
                            // its duration recomputed for the current speed.
                            m_MoveInfo.end = true;

                            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

                            time /= m_MoveSpeed * m_Buff.GetSpdValue();

                            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref _corMove);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an endless walk in the facing direction at effective speed, after clearing order
    /// buffs and stopping other moves. It is ignored in the Order state.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);

            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Walk;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref _corMove);
        }
    }

    /// <summary>
    /// Like MoveSet() but first turns toward _unit, and afterwards asks the wall UI to close the
    /// alarm for that unit.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);

            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Walk;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);

            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1, ref _corMove);

            if (m_Wall != null)
            {
                m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
            }
        }
    }

    /// <summary>
    /// Sends the unit home through BackMoveSetC on _corHandle. It is ignored during Order and Heal,
    /// so a march or heal is not cut short.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order) && !m_State.Equals(UnitState.Heal))
        {
            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);

            Timing.KillCoroutines(_corFreeFunc);
            _corHandle = Timing.RunCoroutine(BackMoveSetC());
        }
    }

    /// <summary>
    /// Walks back to Pos_Save and then idles. If the current wall is under repair, it first moves
    /// its home to the nearest wall, but only if that wall is on the same side.
    /// </summary>
    IEnumerator<float> BackMoveSetC()
    {
        if (Pos_Save.x != m_Tf.position.x)
        {
            if (m_Wall != null && m_Wall.m_Repair)
            {
                Wall _wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (_wall != null)
                {
                    // The product of the x values is positive only when both walls are on the same
                    // side. For example, 5 * 8 = 40 switches, while −5 * 8 = −40 and any wall at x
                    // = 0 do not.
                    if (_wall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = _wall;
                        Pos_Save = MakePosSave();
                    }
                }
            }

            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0 ? true : false;

            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);

            time /= m_MoveSpeed * m_Buff.GetSpdValue();

            m_State = UnitState.Walk;

            m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref _corMove);

            yield return Timing.WaitForSeconds(time);

            IdleSet(0f);
        }
        else
        {
            IdleSet(0f);
        }
    }

    /// <summary>
    /// Stops all movement and order buffs and idles facing away from x = 0. It does nothing once
    /// the unit is dead.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);

            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Idle;
            m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        }
    }

    /// <summary>
    /// Chooses between a pill throw, an attack and a heal. Heal and Reload are never interrupted,
    /// and in Order the action happens only when the Order check below passes.
    /// </summary>
    public override void AttackSet()
    {
        bool isAttack = false;

        // In Order state, the medic only attacks enemies in the direction it is facing, so it does
        // not break formation to turn around. With no m_Enemy, it does not attack.
        if (m_State.Equals(UnitState.Order) && m_Enemy != null)
        {
            if (!m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    isAttack = true;
                }
            }

            if (m_SpineAni.skeleton.flipX)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    isAttack = true;
                }
            }
        }

        // Heal and Reload return here, after the Order check but before any coroutine is killed,
        // so a heal walk or heal animation keeps running.
        if (m_State == UnitState.Heal || m_State == UnitState.Reload)
        {
            return;
        }

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.PlagueDoctor))
        {
            if (m_PillReady)
            {
                // While a "Debuff" throw is already playing, the call is ignored so the throw is
                // not restarted.
                if (m_SpineAni.state.Tracks.Items.Length > 0 && m_SpineAni.state.Tracks.Items[0] != null && m_SpineAni.state.Tracks.Items[0].Animation.name == "Debuff")
                {
                    return;
                }
            }
        }

        if (isAttack || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);

            if (m_MoveInfo != null)
            {
                m_MoveInfo.end = true;
            }

            Timing.KillCoroutines(_corHandle);

            Timing.KillCoroutines(_corFreeFunc);

            // A ready pill takes priority over a normal attack, but never over a pending heal.
            if (!m_HealCheck && m_PillReady && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.PlagueDoctor))
            {
                m_State = UnitState.Attack;
                m_SpineAni.skeleton.flipX = m_Tf.position.x > 0 ? false : true;
                m_SpineAni.AnimationState.SetAnimation(0, "Debuff", false);
            }
            else if (!m_HealCheck)
            {
                m_State = UnitState.Attack;
                m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);
            }
            else if (m_HealCheck)
            {
                m_State = UnitState.Heal;
                m_SpineAni.skeleton.flipX = m_Tf.position.x > m_HealUnit.m_Tf.position.x ? true : false;

                // Within 0.7 on x the heal lands at once for (int)m_AtkBuf HP. Reload then holds
                // until the heal animation completes, after which CompleteEvent and RangeOutAlarm
                // lead to BackMoveSet.
                if (Func.Instance.DistanceX(m_Tf.position, m_HealUnit.m_Tf.position) < 0.7f)
                {
                    _corFade = Timing.RunCoroutine(HealCoolTimeC());

                    m_HealCheck = false;

                    GameMgr.Instance._SfxMgr.PlaySfx(152);
                    m_SpineAni.AnimationState.SetAnimation(0, Defines.heal, false);
                    m_HealUnit.SetHP((int)m_AtkBuf);
                    m_HealUnit.m_HealEffect.EffectActive();

                    m_State = UnitState.Reload;
                }
                else
                {
                    m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);

                    float time = Func.Instance.Abs(m_HealUnit.m_Tf.position.x - m_Tf.position.x);
                    // The approach time is halved, so the medic crosses the gap at double speed.
                    // For example, 3 units at speed 2 takes 0.75 seconds.
                    time = time / (m_MoveSpeed * m_Buff.GetSpdValue()) * 0.5f;

                    m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(m_HealUnit.m_Tf.position.x, 0), time, ref _corMove);
                    _corMove = Timing.RunCoroutine(HealCheckC(time));
                }
            }
        }

    }

    /// <summary>
    /// Follows the heal target every frame. It heals when within 0.7, re-aims each time the
    /// previous approach time has passed, and gives up if the target dies.
    /// </summary>
    IEnumerator<float> HealCheckC(float _time)
    {
        float check_time = _time;
        float var_time = 0;
        bool end = false;

        while (!end && m_HealCheck && m_State.Equals(UnitState.Heal))
        {
            var_time += Time.deltaTime;

            if (m_HealUnit != null)
            {
                if (m_HealUnit.m_State != UnitState.Death && m_HealUnit.m_HP > 0)
                {
                    if (Func.Instance.DistanceX(m_Tf.position, m_HealUnit.m_Tf.position) < 0.7f)
                    {
                        if (m_MoveInfo != null)
                        {
                            m_MoveInfo.end = true;
                        }

                        _corFade = Timing.RunCoroutine(HealCoolTimeC());

                        m_HealCheck = false;

                        GameMgr.Instance._SfxMgr.PlaySfx(152);
                        m_SpineAni.AnimationState.SetAnimation(0, Defines.heal, false);
                        m_HealUnit.SetHP((int)m_AtkBuf);
                        m_HealUnit.m_HealEffect.EffectActive();

                        m_State = UnitState.Reload;
                    }
                    else
                    {
                        // The target may keep moving, so once the planned time has passed, a new
                        // double-speed approach to the target's current x is started.
                        if (var_time > check_time)
                        {
                            var_time = 0;

                            m_SpineAni.skeleton.flipX = m_Tf.position.x > m_HealUnit.m_Tf.position.x ? true : false;

                            float time = Func.Instance.Abs(m_HealUnit.m_Tf.position.x - m_Tf.position.x);
                            time = time / (m_MoveSpeed * m_Buff.GetSpdValue()) * 0.5f;

                            check_time = time;

                            m_SpineAni.AnimationState.SetAnimation(0, Defines.walk, true);
                            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(m_HealUnit.m_Tf.position.x, 0), time, ref _corMove);
                        }

                    }

                    yield return 0;
                }
                else
                {
                    // The target is gone, so the cooldown is started and the state set to Attack,
                    // then CompleteEvent picks the next action through RangeOutAlarm.
                    end = true;

                    _corFade = Timing.RunCoroutine(HealCoolTimeC());

                    m_HealCheck = false;

                    m_State = UnitState.Attack;

                    CompleteEvent();
                }
            }

        }
    }

    /// <summary>
    /// Pill cooldown: 30 seconds after a throw, m_PillReady is set again.
    /// </summary>
    IEnumerator<float> PillCoolTimeC()
    {
        yield return Timing.WaitForSeconds(30);

        m_PillReady = true;
    }

    /// <summary>
    /// An enemy entering range becomes the target only if none is held, and AttackSet runs either
    /// way.
    /// </summary>
    public override void RangeAlarm(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            if (m_Enemy == null)
            {
                m_Enemy = _unit;
            }
            AttackSet();
        }
    }

    /// <summary>
    /// Returns the unit to its card. After the base handling, it stops the loop, cooldown and move
    /// coroutines and puts the object back in the pool.
    /// </summary>
    public override void GetUnitCard()
    {
        base.GetUnitCard();

        Timing.KillCoroutines(_corBuff);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corMove);

        GameMgr.Instance._PoolMgr.Pool_MedicMouse.AddObj(gameObject);
    }

    /// <summary>
    /// Applies damage (negative) or healing (positive) and clamps HP to max. A dead unit, or one at
    /// 0 HP, ignores further calls.
    /// </summary>
    public override void SetHP(int value)
    {
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            if (value < 0)
            {
                m_UnitDmg.ActiveDmg(value * -1);
                if (m_HP > 0)
                {
                    HitBlink(ColorType.Red, 1);
                }
            }
            else
            {
                if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
                {
                    m_UnitHeal.ActiveDmg(value);
                }
                else
                {
                    // HealDbuff turns any heal into 0, so HP stays the same while the HP bar still
                    // refreshes.
                    value = 0;
                }
            }
            m_HP += value;

            // For example, HP 40 of 50 healed by 15 reaches 55 and is clamped to 50.
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }

            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);

            // At 0 HP the unit enters Death, leaves the friendly list so it is no longer a heal or
            // wander-count candidate, stops its coroutines and runs UnitDeathC.
            if (m_HP <= 0)
            {
                GameMgr.Instance._BuildingMgr.GraveyardCheck();

                m_HP = 0;

                m_State = UnitState.Death;

                if (m_MoveInfo != null)
                {
                    m_MoveInfo.end = true;
                }

                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corHandle);

                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corBuff);
                Timing.KillCoroutines(_corFade);
                Timing.KillCoroutines(_corMove);

                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);

                Timing.KillCoroutines(_corPill);

                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Death sequence: Gravekeeper gold, buffs cleared, colliders off, an animation chosen by the
    /// killer's kind, then a return to the pool and a population refund of the card's PopCost.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
        }

        m_Buff.AllBuffOff();

        GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(104, 107));

        // Turning off both colliders stops further hits and range events during the death
        // animation.
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        m_SpineAni.timeScale = 0;

        // Most killers cause a 0.5-second fade with a death effect. An Enemy7 killer instead
        // shrinks the unit and moves it along an arc to its own position.
        if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
        {
            Func.Instance.cocos2d.T_FadeOut(0.5f, 0, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);

            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            Func.Instance.cocos2d.FadeOut(0.4f, 0, ref m_SpineAni);

            GameObject Obj_sp = m_SpineAni.gameObject;

            Vector3 _scale = Obj_sp.transform.localScale;
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

            // Arc control points sit at one third and two thirds of the x gap, 0.4 above and 0.4
            // below the end point, which is 0.15 above the killer.
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);

            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref _corMove);

            yield return Timing.WaitForSeconds(0.6f);

            // The scale saved before the shrink is restored, so the pooled object comes back at
            // normal size.
            Obj_sp.transform.localScale = _scale;
        }

        GameMgr.Instance._PoolMgr.Pool_MedicMouse.AddObj(gameObject);

        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
    }

    #region 애니메이션 이벤트
    /// <summary>
    /// Runs on every Spine animation start, but acts only in Attack. Both the pill and the attack
    /// animation start there, and it launches AttackCheckC if there is a target or a ready pill.
    /// </summary>
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy != null || m_PillReady)
            {
                _corHandle = Timing.RunCoroutine(AttackCheckC());
            }
        }
    }

    /// <summary>
    /// After the range lists are refreshed, this picks the next step by state. With no target it
    /// prefers an enemy in attack range (attack), then one in sight range (walk to it), then going
    /// home. States other than Attack, Walk and Idle always go home.
    /// </summary>
    public override void RangeOutAlarm()
    {
        m_AttackRange.RangeOutCheck();
        if (m_State.Equals(UnitState.Attack))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
                else
                {
                    BackMoveSet();
                }
            }
            else
            {
                AttackSet();
            }
        }
        else if (m_State.Equals(UnitState.Walk))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
                else
                {
                    BackMoveSet();
                }
            }
            else
            {
                // A Walk that still has a target goes home instead of continuing.
                BackMoveSet();
            }
        }
        else if (m_State.Equals(UnitState.Idle))
        {
            if (m_Enemy == null)
            {
                if (SearchList(m_AttackRange.List_AttackUnit, true))
                {
                    AttackSet();
                }
                else if (SearchList(m_AttackRange.List_RangeUnit, true))
                {
                    MoveSet(m_Enemy);
                }
            }
            else
            {
                AttackSet();
            }
        }
        else
        {
            BackMoveSet();
        }
    }

    /// <summary>
    /// Passes straight to the GameUnit implementation.
    /// </summary>
    public override void AttackCheck()
    {
        base.AttackCheck();
    }

    /// <summary>
    /// Carries out the action of the animation that just started: a pill after 2 seconds, or a
    /// normal attack after m_AtkDelay.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.PlagueDoctor) && m_PillReady)
        {
            yield return Timing.WaitForSeconds(2f);

            if (!GameMgr.Instance._EventMgr.m_GameOver)
            {
                // The pill spawns at the medic, with its direction taken from which side of x = 0
                // the medic is on. The throw also re-opens healing and starts the 30-second
                // cooldown.
                PillEffect _pill = GameMgr.Instance._PoolMgr.Pool_Pill.GetNextObj().GetComponent<PillEffect>();
                _pill.ActivePillEffect(m_Tf.position, m_Tf.position.x > 0);
                m_PillReady = false;
                m_HealReady = true;
                m_HealCheck = false;

                _corPill = Timing.RunCoroutine(PillCoolTimeC());
            }
        }
        else
        {
            if (m_Enemy != null)
            {
                m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
            }

            GameMgr.Instance._SfxMgr.PlaySfx(152);

            yield return Timing.WaitForSeconds(m_AtkDelay);

            AttackCheck();
        }
    }

    /// <summary>
    /// Runs on each Spine animation complete. From Idle it tries a wander when the nearby side has
    /// no alarm, then, unless dead, re-evaluates through RangeOutAlarm. If the wander starts, the
    /// state is FreeMove by then and RangeOutAlarm takes its final BackMoveSet branch.
    /// </summary>
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            if (m_Tf.position.x > 0)
            {
                if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
                {
                    FreeMove();
                }
            }
            else
            {
                if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
                {
                    FreeMove();
                }
            }
        }

        if (!m_State.Equals(UnitState.Death))
        {
            RangeOutAlarm();
        }
    }
    #endregion

    #region 코루틴
    /// <summary>
    /// The heal cooldown: 1 second after a heal, march start or lost target, healing can be chosen
    /// again.
    /// </summary>
    IEnumerator<float> HealCoolTimeC()
    {
        yield return Timing.WaitForSeconds(1);
        m_HealReady = true;
    }
    #endregion

    #region 사용자 정의 함수
    /// <summary>
    /// This takes the first unit with HP above 0 and stores it in m_Enemy. It
    /// returns false for an empty list or when Enemy is false.
    /// </summary>
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Stops the coroutines held in these handles when the object is destroyed, so they do not keep
    /// running against it.
    /// </summary>
    private void OnDestroy()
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
