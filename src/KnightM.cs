/*
 * Drives a player knight unit through its life: spawning from the pool, idling and wandering,
 * answering wall orders, chasing and attacking enemies, being stunned or knocked back, and dying
 * or being returned. Behaviour is a state machine on m_State, and each movement runs as a MEC
 * coroutine kept in _corFreeFunc or _corHandle. Almost every transition kills both handles before
 * starting new work, so only one movement runs at a time. Spine animation events drive the loop:
 * the Complete event calls CompleteEvent, which re-evaluates targets through RangeOutAlarm. The
 * Start event of an attack animation runs AttackCheckC, which lands the hit after a delay that
 * depends on the level. Pos_Save is the shared home point that wandering, orders and returns all
 * measure against.
 */
using MEC;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KnightM : GameUnit
{

    [HideInInspector]
    public int m_ID;

    [Header("-----------STAT----------")]
    [SerializeField]
    private float MoveSpeed;
    /// <summary>
    /// Seconds from the start of an attack animation to the hit, one field per level (0, 1 and 2).
    /// AttackCheckC reads them.
    /// </summary>
    [SerializeField]
    private float m_AtkDelay1 = 0f;
    [SerializeField]
    private float m_AtkDelay2 = 0f;
    [SerializeField]
    private float m_AtkDelay3 = 0f;
    /// <summary>
    /// Runs each time a pooled knight is shown, so every per-spawn field is reset here rather than
    /// left over from an earlier life.
    /// </summary>
    public override void ShowEvent(float time)
    {
        base.ShowEvent(time);

        // Clears any target left from the object's previous use.
        m_Enemy = null;
        m_MoveSpeed = MoveSpeed == 0 ? 1f : MoveSpeed;


         // With the Dancer advisor, speed is scaled by (1 + per-value). For example, MoveSpeed 2
         // and a per-value of 0.2 give 2.4.
         if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
        {
            m_MoveSpeed *= 1f + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer);
        }

        m_Index = UnitKind.Knight;
        m_Box2d.enabled = true;
        m_AttackRange.AttackRangeSet(this);

        // The spawn point becomes the home position. FreeMove picks its side by the sign of its x,
        // and BackMoveSetC walks back to it.
        Pos_Save = m_Tf.position;
        m_Buff.BuffInit(this);

        // Level 0, 1 and 2 map to skins level1, level2 and level3, each with its own spawn sound.
        if (m_Level == 0)
        {
            m_SpineAni.skeleton.SetSkin("level1");
            GameMgr.Instance._SfxMgr.PlaySfx(124);
        }
        else if(m_Level == 1)
        {
            m_SpineAni.skeleton.SetSkin("level2");
            GameMgr.Instance._SfxMgr.PlaySfx(181);
        }
        else if(m_Level == 2)
        {
            // Spawning a level-2 knight clears save flag 21 and, when Steam is enabled, unlocks
            // Steam achievement 21. Steam failures are caught and logged so the spawn still
            // completes.
            if(SaveData.Instance.m_SaveData.AchievmentLock[21] == true)
			{
                SaveData.Instance.m_SaveData.AchievmentLock[21] = false;
            }
            if (SteamManager.m_SteamEnable)
            {
                try
                {
                    if (SteamAchievements.Instance.IsAchComplete(21) == false)
                    {
                        SteamAchievements.Instance.UnLockAch(21);
                    }
                }
                catch(System.Exception)
                {
                    Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(21) - Steam Connect Error");
                }
            }
            m_SpineAni.skeleton.SetSkin("level3");
            GameMgr.Instance._SfxMgr.PlaySfx(153);
        }

        // Alpha is set to zero first so the one-second FadeIn starts from fully transparent.
        m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 0f));
        m_MeshRender.enabled = true;
        Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        m_SpineAni.timeScale = 1f;

        m_State = UnitState.Idle;
        // Level 0 uses the level1 animation set. Levels 1 and 2 share the "level2,3" set
        // everywhere in this class, except for the attack animations.
        if (m_Level == 0)
            m_SpineAni.AnimationState.SetAnimation(0, "level1_idle", true);
        else
            m_SpineAni.AnimationState.SetAnimation(0, "level2,3_idle", true);


        // The guard makes the Spine handlers attach once per object. A reused object would
        // otherwise call StartEvent and CompleteEvent once per extra subscription for each
        // animation event.
        if (!m_DelegateCheck)
        {
            m_DelegateCheck = true;
            m_SpineAni.AnimationState.Start += delegate (TrackEntry trackEntry)
            {
                StartEvent();
            };
            m_SpineAni.AnimationState.Complete += delegate (TrackEntry trackEntry)
            {
                CompleteEvent();
            };
        }
        m_UnitHeal.m_Time = 1f;
        // Acts only because the state was set to Idle just above.
        FreeMove();
    }


    /// <summary>
    /// A new stun is ignored while one is running or the unit is dead. The handle goes into
    /// _corStun so that death, ReturnCard and OnDestroy can kill it.
    /// </summary>
    public override void StunSet(float time, GameUnit _unit)
    {
        if (!StunCheck && m_State != UnitState.Death)
        {
            _corStun = Timing.RunCoroutine(StunSetC(time, _unit));
        }
    }
    /// <summary>
    /// Saves the state, halts movement, reacts to the kind of source, then holds the unit in Push
    /// for the stun time. After that it restores the state and picks the next action.
    /// </summary>
    IEnumerator<float> StunSetC(float time,GameUnit _unit)
    {
        // This state is restored after the stun. FreeMove is saved as Idle because its coroutine
        // is killed rather than paused.
        UnitState _saveState = m_State;
        StunCheck = true;
        // Height before any knockback arc, so the unit can be snapped back to the ground
        // afterwards.
        float ypos = m_Tf.position.y;
        // Attack, Walk and Order coroutines are paused so the non-knockback path can resume them
        // later.
        if (m_State == UnitState.Attack || m_State == UnitState.Walk || m_State == UnitState.Order)
        {
            Timing.PauseCoroutines(_corHandle);
            Timing.PauseCoroutines(_corFreeFunc);
        }
        else if (m_State == UnitState.FreeMove)
        {
            Timing.KillCoroutines(_corFreeFunc);
            _saveState = UnitState.Idle;
        }
        // Ends any tween in progress so the unit does not keep sliding while stunned.
        if (m_MoveInfo != null) m_MoveInfo.end = true;
        if (m_BezInfo != null) m_BezInfo.end = true;

        // Enemy9 or a null source shows the stun effect. Enemy8 poisons and blinks green instead.
        // BigRat, LizardGeneral and WeaselKing knock the knight back in an arc.
        if (_unit != null && _unit.m_Index == UnitKind.Enemy9)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        }
        else if (_unit == null)
        {
            GameMgr.Instance._BEffectMgr.ActiveStunEffect(new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
        }
        else if(_unit.m_Index == UnitKind.Enemy8)
        {
            HitBlink(ColorType.Green, 3);
            m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
        }
        else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral)
        {
            // Temp is the knockback size: about 0.4–0.6 for BigRat and 0.9–1.1 for LizardGeneral.
            // The arc's middle point is Temp to the side and Temp up, and it ends 2×Temp to the
            // side at the same height. For example, with Temp 0.5 and the source on the right, it
            // goes through (x−0.5, y+0.5) and ends at (x−1, y).
            float Temp = 0f;
            Temp = Random.Range(-0.1f, 0.1f);
            if(_unit.m_Index == UnitKind.BigRat)  Temp += 0.5f;
            else Temp += 1f;
            // The knight is always pushed away from the source: a source to the right sends it
            // left.
            if (_unit.m_Tf.position.x > m_Tf.position.x)
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time,m_Tf.position,new Vector3(m_Tf.position.x - Temp, m_Tf.position.y + Temp, m_Tf.position.z),
                    new Vector3(m_Tf.position.x - Temp*2f, m_Tf.position.y, m_Tf.position.z),ref obj);

            }
            else
            {
                m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + Temp, m_Tf.position.y + Temp, m_Tf.position.z),
                    new Vector3(m_Tf.position.x + Temp*2f, m_Tf.position.y, m_Tf.position.z),ref obj);
            }
            // The knight is moved out of reach, so its current target is dropped from the attack
            // list and cleared.
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        else if (_unit.m_Index == UnitKind.WeaselKing)
        {
            // A rushing WeaselKing pushes farther: the side offset is 1.3–1.7, the height is a
            // fixed 0.8, and the landing is 2.6–3.4 away. An attacking one uses the BigRat
            // numbers. In any other state there is no arc, but the target is still cleared.
            if(_unit.m_State == UnitState.Rush)
            {
                float Temp = 0f;
                Temp = Random.Range(-0.2f, 0.2f);
                Temp += 1.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - Temp, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - Temp * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);

                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + Temp, m_Tf.position.y + 0.8f, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + Temp * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            else if(_unit.m_State == UnitState.Attack)
            {
                float Temp = 0f;
                Temp = Random.Range(-0.1f, 0.1f);
                Temp += 0.5f;
                if (_unit.m_Tf.position.x > m_Tf.position.x)
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - Temp, m_Tf.position.y + Temp, m_Tf.position.z),
                        new Vector3(m_Tf.position.x - Temp * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);

                }
                else
                {
                    m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + Temp, m_Tf.position.y + Temp, m_Tf.position.z),
                        new Vector3(m_Tf.position.x + Temp * 2f, m_Tf.position.y, m_Tf.position.z), ref obj);
                }
            }
            if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
            {
                m_AttackRange.List_AttackUnit.Remove(m_Enemy);
            }
            m_Enemy = null;
        }
        // Push makes FightMove and FreeMove skip starting a move. timeScale 0 freezes the
        // animation for the stun.
        m_State = UnitState.Push;
        m_SpineAni.timeScale = 0;
        yield return Timing.WaitForSeconds(time);
        // Recovery happens only if the unit was not killed during the wait and is still active.
        if (m_State != UnitState.Death && gameObject.activeSelf)
        {
            m_SpineAni.timeScale = 1;
            m_State = _saveState;
            StunCheck = false;
            // After a knockback, the paused coroutines are killed instead of resumed because the
            // position has changed, and y is snapped back. If an Order or Setback buff is still
            // on, FightMove is issued again toward m_Wall, keeping the setback flag. Otherwise
            // CompleteEvent picks the next action.
            if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
            {
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                if (m_BezInfo != null) m_BezInfo.end = true;
                m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
                if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
                {
                    FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
                }
                else
                {
                    CompleteEvent();
                }
            }
            else
            {
                // Without knockback, a restored Attack state resumes the paused coroutines.
                // Otherwise a pending Order or Setback buff re-issues the move, or CompleteEvent
                // decides.
                if (m_State == UnitState.Attack)
                {
                    Timing.ResumeCoroutines(_corFreeFunc);
                    Timing.ResumeCoroutines(_corHandle);
                }
                else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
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
    /// Sends the knight to stand beside _wall. Pos_Save is recomputed there. An Order or Setback
    /// buff marks the move, so a stunned knight (Push) only records the order, and StunSetC starts
    /// it later.
    /// </summary>
    public override void FightMove(Wall _wall,bool setback)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            // The RushLeader attack bonus applies only when the wall actually changes, so
            // repeating an order to the same wall does not reapply it.
            if(m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
            {
                m_Buff.BuffSet(BuffIdx.AtkUp, GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
                m_HealEffect.PowerEffectActive();
            }
            m_Wall = _wall;
            Pos_Save = MakePosSave();
            // A normal order replaces both buffs. The Order buff's value is the signed x distance
            // still to cover. A setback replaces only the Setback buff.
            if(!setback)
            {
                m_Buff.BuffOff(BuffIdx.Order);
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
            }
            else
            {
                m_Buff.BuffOff(BuffIdx.Setback);
                m_Buff.BuffSet(BuffIdx.Setback, 0f, 99f);
            }
            if (!m_State.Equals(UnitState.Push))
            {
                m_State = UnitState.Order;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FightMoveC());
            }
        }
    }    

    /// <summary>
    /// The target x is the wall's x pushed 1.4 farther from x = 0, with ±0.2 jitter. A wall at 5
    /// gives 6.2–6.6, and a wall at −5 gives −6.6 to −6.2. y and z come from the old Pos_Save.
    /// m_Wall must be set.
    /// </summary>
    Vector3 MakePosSave()
    {
        float Temp = Random.Range(-0.2f, 0.2f);
        return new Vector3(m_Wall.m_Tf.position.x + Temp + (m_Wall.m_Tf.position.x > 0 ? 1.4f :-1.4f), Pos_Save.y, Pos_Save.z);
    }
    /// <summary>
    /// Runs toward Pos_Save. Duration = distance / (speed × buff speed); for example, 3 units at
    /// speed 1.5 and buff 1 take 2 seconds. The coroutine polls each frame until the tween ends,
    /// including when other code ends it. It then clears the order buffs, faces outward and becomes
    /// Idle.
    /// </summary>
    IEnumerator<float> FightMoveC()
    {
        m_SpineAni.timeScale = 1f;
        if (m_Level == 0)
            m_SpineAni.AnimationState.SetAnimation(0, "level1_run", true);
        else
            m_SpineAni.AnimationState.SetAnimation(0, "level2,3_run", true);
        m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0f ? false : true;
        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), time, ref obj);
        while (m_MoveInfo != null && m_MoveInfo.end == false)
        {
            yield return 0f;
        }
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // Faces away from the centre: a positive x is unflipped (facing right), and a negative x
        // is flipped.
        m_SpineAni.skeleton.flipX = Pos_Save.x > 0f ? false : true;
        if (m_Level == 0)
            m_SpineAni.AnimationState.SetAnimation(0, "level1_idle", true);
        else
            m_SpineAni.AnimationState.SetAnimation(0, "level2,3_idle", true);
        m_State = UnitState.Idle;
    }

    //==============================================================================================
    public override void FreeMove()
    {
        if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (Pos_Save.x > 0 && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
            else if (Pos_Save.x < 0 && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
            {
                m_State = UnitState.FreeMove;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corFreeFunc);
                _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
            }
        }
    }
    /// <summary>
    /// Waits 0.5–2.5 seconds, or 2–4.5 seconds once 50 or more own units exist. It then walks to
    /// GetRandMovePos for the computed time and starts itself again.
    /// </summary>
    IEnumerator<float> FreeMoveC()
    {
        m_SpineAni.timeScale = 1f;
        if (m_Level == 0)
            m_SpineAni.AnimationState.SetAnimation(0, "level1_idle", true);
        else
            m_SpineAni.AnimationState.SetAnimation(0, "level2,3_idle", true);
        if (GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
        else
        {
            yield return Timing.WaitForSeconds(Random.Range(2.0f, 4.5f));
        }

        float xpos = GetRandMovePos();
        if (m_Level == 0)
            m_SpineAni.AnimationState.SetAnimation(0, "level1_run", true);
        else
            m_SpineAni.AnimationState.SetAnimation(0, "level2,3_run", true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        // This waits the computed travel time rather than polling the tween, so the next idle
        // pause starts on schedule.
        yield return Timing.WaitForSeconds(time);
        // Each round is a new coroutine whose handle replaces _corFreeFunc. Killing _corFreeFunc
        // therefore always stops the current link of the chain.
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());

    }
    //==============================================================================================
    public override void MoveReCall()
    {
        if (!m_State.Equals(UnitState.Death) && StunCheck == false && m_MoveInfo != null)
        {
            if(m_State == UnitState.FreeMove || m_State == UnitState.Walk || m_State == UnitState.Order)
            {
                if (m_MoveInfo.end == false)
                {
                    if(m_MoveInfo.posXY == 3)
                    {
                        float SPD = m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo.Speed = new Vector2 (SPD / m_MoveInfo.time, m_MoveInfo.Speed.y);
                    }
                    else if(m_MoveInfo.posXY == 1)
                    {
                        m_MoveInfo.end = true;
                        float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
                        time /= m_MoveSpeed * m_Buff.GetSpdValue();
                        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Walks endlessly in the facing direction at speed × buff speed, negated when flipped. It is
    /// ignored while an order is running.
    /// </summary>
    public override void MoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk; 
            if (m_Level == 0)
                m_SpineAni.AnimationState.SetAnimation(0, "level1_run", true);
            else
                m_SpineAni.AnimationState.SetAnimation(0, "level2,3_run", true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
        }

    }
    /// <summary>
    /// Chases _unit, unless the knight is more than Defines.TeamRange in x from its wall. In that
    /// case it returns home instead, which keeps it near the wall it guards.
    /// </summary>
    public override void MoveSet(GameUnit _unit)
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if(m_Wall != null)
            {
                if(Func.Instance.DistanceX(m_Tf.position.x,m_Wall.m_Tf.position.x) > Defines.TeamRange)
                {
                    BackMoveSet();
                    return;
                }
            }
            
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_SpineAni.timeScale = 1;
            m_State = UnitState.Walk;
            // Faces toward the target before the velocity sign is taken from flipX on the next
            // line.
            m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
            if (m_Level == 0)
                m_SpineAni.AnimationState.SetAnimation(0, "level1_run", true);
            else
                m_SpineAni.AnimationState.SetAnimation(0, "level2,3_run", true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue(), 0), 1f, ref obj);
            if (m_Wall != null) m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
        }

    }
    /// <summary>
    /// Ignored during an order. Otherwise it replaces all movement with the walk home, held in
    /// _corHandle.
    /// </summary>
    public override void BackMoveSet()
    {
        if (!m_State.Equals(UnitState.Order))
        {
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            _corHandle = Timing.RunCoroutine(BackMoveSetC());
        }

    }
    /// <summary>
    /// If the assigned wall is under repair, the knight switches to the nearest wall, but only if
    /// that wall is on the same side. For example, 4 × 6 &gt; 0 switches, while 4 × −3 &lt; 0 keeps
    /// the old wall. It then walks to Pos_Save and goes Idle. A knight already exactly at
    /// Pos_Save.x goes Idle at once.
    /// </summary>
    IEnumerator<float> BackMoveSetC()
    {
        
        if (Pos_Save.x != m_Tf.position.x)
        {

            if (m_Wall != null && m_Wall.m_Repair == true)
            {
                Wall tempWall1 = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
                if (tempWall1 != null)
                {
                    if (tempWall1.m_Tf.position.x * m_Wall.m_Tf.position.x > 0)
                    {
                        m_Wall = tempWall1;
                        Pos_Save = MakePosSave();
                    }
                }
            }
            m_SpineAni.timeScale = 1;
            m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0f ? true : false;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= m_MoveSpeed * m_Buff.GetSpdValue();
            m_State = UnitState.Walk;
            if (m_Level == 0)
                m_SpineAni.AnimationState.SetAnimation(0, "level1_run", true);
            else
                m_SpineAni.AnimationState.SetAnimation(0, "level2,3_run", true);
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
            yield return Timing.WaitForSeconds(time);
            IdleSet(0f);

        }
        else IdleSet(0f);
    }
    
    /// <summary>
    /// Stops every movement and order buff, faces outward from x = 0 based on the current position,
    /// and plays the idle loop.
    /// </summary>
    public override void IdleSet(float time)
    {
        if (!m_State.Equals(UnitState.Death))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            m_SpineAni.timeScale = 1;
            m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;
            if (m_MoveInfo != null) m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);
            m_State = UnitState.Idle;
            if(m_Level == 0)
                m_SpineAni.AnimationState.SetAnimation(0, "level1_idle", true);
            else
                m_SpineAni.AnimationState.SetAnimation(0, "level2,3_idle", true);
        }
    }
    /// <summary>
    /// During an order, the knight breaks off to attack only if m_Enemy is ahead in its facing
    /// direction; outside an order it always attacks. The attack loop then runs on Spine events:
    /// each Complete leads back here through CompleteEvent and RangeOutAlarm. Setting the animation
    /// again starts a new entry, whose Start event runs AttackCheckC.
    /// </summary>
    public override void AttackSet()
    {
        bool OrderCheck = false;
        if (m_State.Equals(UnitState.Order))
        {
            if (m_SpineAni.skeleton.flipX == false)
            {
                if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
                {
                    OrderCheck = true;
                }
            }
            if (m_SpineAni.skeleton.flipX == true)
            {
                if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
                {
                    OrderCheck = true;
                }
            }
        }
        if (OrderCheck || !m_State.Equals(UnitState.Order))
        {
            m_Buff.BuffOff(BuffIdx.Order);
            m_Buff.BuffOff(BuffIdx.Setback);
            if(m_MoveInfo != null)m_MoveInfo.end = true;
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corFreeFunc);

            m_State = UnitState.Attack;
            if (m_Level == 0)
                m_SpineAni.AnimationState.SetAnimation(0, "level1_attack", true);
            else if(m_Level == 1)
                m_SpineAni.AnimationState.SetAnimation(0, "level2_attack", true);
            else if(m_Level == 2)
                m_SpineAni.AnimationState.SetAnimation(0, "level3_attack", true);

            // m_Alarm flips on each call, so the wall's enemy alarm is closed on every second
            // attack start.
            m_Alarm = !m_Alarm;
            if (!m_Alarm && m_Wall != null && m_Enemy != null) m_Wall.m_WallUI.CloseEnemyAlarm(m_Enemy, this);

        }
    }
    //==============================================================================================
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
    //==============================================================================================
    public override void GetUnitCard()
    {
        base.GetUnitCard();
        GameMgr.Instance._PoolMgr.Pool_Knight.AddObj(this.gameObject);
    }
    /// <summary>
    /// A negative value is damage shown by m_UnitDmg. A positive value is a heal, which becomes 0
    /// under HealDbuff. HP is capped at m_MaxHP. For example, HP 10 of 20 plus 15 ends at 20, and
    /// HP 10 minus 12 reaches −2, is set to 0, and the unit dies.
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
                    m_UnitHeal.ActiveDmg(value);
                else value = 0;
            }
            m_HP += value;
            if (m_MaxHP < m_HP)
            {
                m_HP = m_MaxHP;
            }
            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
            if (m_HP <= 0)
            {
                // On death the unit leaves List_OurUnit and all its action coroutines are killed.
                // The death sequence then runs under _corDeath.
                GameMgr.Instance._BuildingMgr.GraveyardCheck();
                m_HP = 0;
                m_State = UnitState.Death;
                if (m_MoveInfo != null) m_MoveInfo.end = true;
                GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
                Timing.KillCoroutines(_corFreeFunc);
                Timing.KillCoroutines(_corHandle);
                Timing.KillCoroutines(_corStun);
                Timing.KillCoroutines(_corBlink);
                _corDeath = Timing.RunCoroutine(UnitDeathC());
            }
        }
    }

    /// <summary>
    /// Pays the Gravekeeper gold, clears buffs, freezes the animation, plays the death sound for
    /// the level and disables both colliders so no more hits or range events arrive. It then plays
    /// one of two exits and returns the object to the pool. Population drops by the card's PopCost.
    /// m_KilledUnit must be set.
    /// </summary>
    IEnumerator<float> UnitDeathC()
    {
        if(GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
        {
            GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper),GameMgr.Instance._GoldUI.Pos_CityHall,GoldType.Except);
        }

        m_Buff.AllBuffOff();
        m_SpineAni.timeScale = 0f;
        if (m_Level == 0)
            GameMgr.Instance._SfxMgr.PlaySfx(182);
        else if (m_Level == 1)
            GameMgr.Instance._SfxMgr.PlaySfx(183);
        else if (m_Level == 2)
            GameMgr.Instance._SfxMgr.PlaySfx(184);
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;
        if (m_KilledUnit.m_Index.Equals(UnitKind.Enemy7) == false)
        {
            Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
            GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
            yield return Timing.WaitForSeconds(0.6f);
        }
        else
        {
            // When the killer is Enemy7, the knight shrinks, fades and follows a curve to a point
            // 0.15 above the killer.
            GameObject Obj_Sp = m_SpineAni.gameObject;
            Vector3 _scale = Obj_Sp.transform.localScale;
            // z is set 0.001 past the killer's z, the same offset used by the path points.
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_KilledUnit.m_Tf.position.z + 0.001f);
            
            Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
            Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_Sp);
            // The first control point is a third of the way along and 0.4 above the end height;
            // the second is two thirds along and 0.4 below. This makes an S-shaped path. For
            // example, length.x 1.5 puts them at x + 0.5 and x + 0.99.
            Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;

            Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f, m_KilledUnit.m_Tf.position.z + 0.001f);
            Vector3 p1 = new Vector3(m_Tf.position.x + length.x * 0.33f, p3.y + 0.4f, p3.z);
            Vector3 p2 = new Vector3(m_Tf.position.x + length.x * 0.66f, p3.y - 0.4f, p3.z);
            Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
            yield return Timing.WaitForSeconds(0.6f);
            // The sprite scale is restored after the animation because the pooled object will be
            // shown again.
            Obj_Sp.transform.localScale = _scale;
        }
        GameMgr.Instance._PoolMgr.Pool_Knight.AddObj(this.gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
        if (m_Slot != null) m_Slot.m_SlotOver = true;
    }
    /// <summary>
    /// Removes the knight at once, with no death sound, effect or gold. The population refund uses
    /// List_CardDB entry 136, not m_CardIndex.
    /// </summary>
    public void ReturnCard()
    {
        Log_Controller.Log("연습생 : 리턴카드");
        m_State = UnitState.Death;
        if (m_MoveInfo != null) m_MoveInfo.end = true;
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corStun);
        m_Buff.AllBuffOff();
        GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
        m_SpineAni.timeScale = 1f;
        m_Box2d.enabled = false;
        m_AttackRange.m_BoxCollider.enabled = false;

        Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
        GameMgr.Instance._PoolMgr.Pool_Knight.AddObj(this.gameObject);
        GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[136].PopCost);
    }
    //==============================================================================================
    public void StartEvent()
    {
        if (m_State.Equals(UnitState.Attack) && m_Enemy != null)
        {
            _corHandle =  Timing.RunCoroutine(AttackCheckC());
        }
    }
    //==============================================================================================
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
    }
    /// <summary>
    /// Level 0 uses the base single-target hit. Levels 1 and 2 cleave. First, range units that pass
    /// KnightBoxCheck move into the attack list; i-- keeps the index right after each RemoveAt.
    /// Then up to five attack-list units are hit. With no one to hit and no target, CompleteEvent
    /// decides what to do next.
    /// </summary>
    public override void AttackCheck()
    {
        if (m_State == UnitState.Death) return;
        if (m_UnitIndex == UnitIndex.Team)
        {
            m_AttackRange.RangeOutCheck();
            if (m_State == UnitState.Attack)
            {
                if (m_Level >= 1)
                {
                    for(int i = 0; i < m_AttackRange.List_RangeUnit.Count; i++)
                    {
                        if (m_AttackRange.KnightBoxCheck(m_AttackRange.List_RangeUnit[i]))
                        {
                            m_AttackRange.List_AttackUnit.Add(m_AttackRange.List_RangeUnit[i]);
                            m_AttackRange.List_RangeUnit.RemoveAt(i--);
                        }
                    }
                    if (m_AttackRange.List_AttackUnit.Count != 0)
                    {
                        int n = 0;
                        // The cap is min(count, 5), and n always equals i, so the first temp
                        // entries are hit. For example, seven units in range means the first five
                        // are hit.
                        int temp = m_AttackRange.List_AttackUnit.Count < 6 ? m_AttackRange.List_AttackUnit.Count : 5;
                        for (int i = 0; i < temp; i++)
                        {
                            if(n < m_AttackRange.List_AttackUnit.Count)
                            {
                                m_AttackRange.List_AttackUnit[n++].BeAttacked(this);
                            }
                        }
                    }
                    else if(m_Enemy == null) 
                    {
                        CompleteEvent();
                    }
                }
                else base.AttackCheck();
            }

        }
    }

    /// <summary>
    /// Faces the target, waits the level's delay so the hit lands partway into the swing, plays the
    /// hit sound and applies damage.
    /// </summary>
    IEnumerator<float> AttackCheckC()
    {
        if (m_Enemy != null)
        {
            m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
        }
        if (m_Level == 0)
        {
            yield return Timing.WaitForSeconds(m_AtkDelay1);
            GameMgr.Instance._SfxMgr.PlaySfx(261);
        }
        else if (m_Level == 1)
        {
            yield return Timing.WaitForSeconds(m_AtkDelay2);
            GameMgr.Instance._SfxMgr.PlaySfx(261);
        }
        else if (m_Level == 2)
        {
            yield return Timing.WaitForSeconds(m_AtkDelay3);
            GameMgr.Instance._SfxMgr.PlaySfx(261);
        }
        AttackCheck();
    }
    //==============================================================================================
    public override void CompleteEvent()
    {
        if (m_State.Equals(UnitState.Idle))
        {
            if (m_Tf.position.x > 0f)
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
        if (!m_State.Equals(UnitState.Death)) RangeOutAlarm();
    }
    //==============================================================================================
    public bool SearchList(List<GameUnit> _list, bool Enemy)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // This takes the first entry with HP above zero and stores it in m_Enemy as a
            // side effect. With Enemy false it never matches.
            if (_list[i].m_HP > 0 && Enemy)
            {
                m_Enemy = _list[i];
                return true;
            }
        }
        return false;
    }
    //==============================================================================================
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corStun);
    }

}
