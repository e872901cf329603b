/*
 * Runs one pooled friendly unit as a state machine on m_State, driven by its Spine animation
 * events and by calls from the range, wall and wave systems. ShowEvent resets the unit on each
 * spawn and hooks the animation Start and Complete events. Start in Attack state schedules a hit
 * through AttackCheckC. Complete calls CompleteEvent, which either starts idle wandering or runs
 * RangeOutAlarm to choose between attacking, approaching and walking home. Pos_Save holds the home
 * point beside the assigned wall, and movement runs as tweens in m_MoveInfo plus coroutines in
 * _corHandle and _corFreeFunc, which are killed before new ones start. SetHP applies damage and
 * healing, and on death UnitDeathC plays the exit and returns the object to Pool_Duck.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine;
using Spine.Unity;

public class Duck : GameUnit
{
  [Header("-----------STAT----------")]
  [SerializeField]
  private float MoveSpeed;
  [SerializeField]
  private float m_AtkDelay;
    
  /// <summary>
  /// Runs on every spawn from the pool, so it must fully reset targeting, speed, skin, animation
  /// and state.
  /// </summary>
  public override void ShowEvent(float time)
  {
    base.ShowEvent(time);

    if (SaveData.Instance.m_SaveData.AchievmentLock[22])
    {
      SaveData.Instance.m_SaveData.AchievmentLock[22] = false;
    }

    // Steam failures are only logged, so the spawn continues when the Steam connection is down.
    if (SteamManager.m_SteamEnable)
    {
      try
      {
        if (!SteamAchievements.Instance.IsAchComplete(22))
        {
          SteamAchievements.Instance.UnLockAch(22);
        }
      }
      catch (Exception)
      {
        Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(22) - Steam Connect Error");
      }
    }

    m_Enemy = null;

    // Example: MoveSpeed 2 with a Dancer value of 0.25 gives 2 * 1.25 = 2.5; MoveSpeed 0 starts
    // from 1 instead.
    m_MoveSpeed = this.MoveSpeed == 0 ? 1f : this.MoveSpeed;
    if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Dancer))
    {
        m_MoveSpeed *= (1 + GameMgr.Instance._AdvisorUI.GetPerValueA(Advisor.Dancer));
    }

    m_Index = UnitKind.Duck;

    m_Box2d.enabled = true;
    m_AttackRange.AttackRangeSet(this);
    // The spawn position becomes the first home point, and FreeMove reads its sign to pick the
    // side.
    Pos_Save = m_Tf.position;

    m_Buff.BuffInit(this);
    m_SpineAni.timeScale = 1f;
    if (m_Upgrade)
    {
      m_SpineAni.skeleton.SetSkin("elite");
    }
    else
    {
      m_SpineAni.skeleton.SetSkin("basic");
    }

    // Alpha is set to 0 first so the one-second fade starts from invisible.
    m_SpineAni.skeleton.SetColor(new Color(1, 1, 1, 0));
    m_MeshRender.enabled = true;
    GameMgr.Instance._SfxMgr.PlaySfx(327);
    Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni); // 1f : FadeTime

    m_State = UnitState.Idle;
    m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);

    // Pooled objects run ShowEvent again on reuse; without this guard each reuse would add another
    // handler and StartEvent and CompleteEvent would fire several times per animation event.
    if (!m_DelegateCheck)
    {
      m_DelegateCheck = true;
      m_SpineAni.AnimationState.Start += delegate (TrackEntry a) { StartEvent(); };
      m_SpineAni.AnimationState.Complete += delegate (TrackEntry a) { CompleteEvent(); };
    }
    m_UnitHeal.m_Time = 1f;

    // Takes effect only because the state was just set to Idle.
    FreeMove();
  }

  public override void StunSet(float time, GameUnit _unit)
  {
  }

  /// <summary>
  /// Stun or knockback coroutine: it pauses or ends current movement, reacts to the source kind,
  /// freezes the animation for time seconds in Push state, then restores the saved state and
  /// chooses how to resume.
  /// </summary>
  private IEnumerator<float> StunSetC(float time, GameUnit _unit)
  {
    StunCheck = true;

    // Only these states have coroutines to pause; they are resumed or killed after the wait.
    if (m_State.Equals(UnitState.Attack) || m_State.Equals(UnitState.Walk) || m_State.Equals(UnitState.Order))
    {
      Timing.PauseCoroutines(_corHandle);
      Timing.PauseCoroutines(_corFreeFunc);
    }

    // The saved state and height are restored later, because the knockback arcs move the unit off
    // its ground line.
    UnitState _saveState = m_State;
    float ypos = m_Tf.position.y;

    if (m_MoveInfo != null)
      m_MoveInfo.end = true;
    if (m_BezInfo != null)
      m_BezInfo.end = true;

    // A null source and Enemy9 both show the stun effect, while Enemy8 blinks green and applies
    // Poison instead of showing it.
    if (_unit != null && _unit.m_Index == UnitKind.Enemy9) // 유령
    {
      GameMgr.Instance._BEffectMgr.ActiveStunEffect(
          new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
    }
    else if (_unit == null) // 야만투사
    {
      GameMgr.Instance._BEffectMgr.ActiveStunEffect(
          new Vector3(0f, 0.05f, -2f), new Vector2(0.15f, 0.15f), time, this);
    }
    else if(_unit.m_Index == UnitKind.Enemy8) // 수호령
    {
      HitBlink(ColorType.Green, 3);
      m_Buff.BuffSet(BuffIdx.Poison, 1f, 1f);
    }
    else if (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.LizardGeneral || _unit.m_Index == UnitKind.D_LizardTwinA || _unit.m_Index == UnitKind.D_Spider) // 돌진
    {
      // Example: a roll of 0.05 against BigRat gives 0.55, so the arc peaks 0.55 up and lands 1.1
      // away; the other chargers use a base of 1.
      float length = UnityEngine.Random.Range(-0.1f, 0.1f) + (_unit.m_Index == UnitKind.BigRat ? 0.5f : 1f);
      // The arc always heads away from the side the source stands on.
      if (_unit.m_Tf.position.x > m_Tf.position.x)
        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position,
        new Vector3(m_Tf.position.x - length, m_Tf.position.y + length, m_Tf.position.z),
        new Vector3(m_Tf.position.x - (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
      else
        m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, 
        new Vector3(m_Tf.position.x + length, m_Tf.position.y + length, m_Tf.position.z),
        new Vector3(m_Tf.position.x + (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);

      // Dropping the current target here makes the unit search again after it lands.
      if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
      {
        m_AttackRange.List_AttackUnit.Remove(m_Enemy);
      }

      m_Enemy = null;
    }                                                                
    else if (_unit.m_Index == UnitKind.WeaselKing) // 족제비왕
    {
      // Rushing throws the unit 1.3 to 1.7 per half-arc with a fixed 0.8 peak, attacking throws it
      // 0.4 to 0.6; in other states it is not moved but still loses its target.
      if (_unit.m_State == UnitState.Rush)
      {
        float length = UnityEngine.Random.Range(-0.2f, 0.2f) + 1.5f;
        if (_unit.m_Tf.position.x > m_Tf.position.x)
          m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - length, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x - (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
        else
          m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + length, m_Tf.position.y + 0.8f, m_Tf.position.z), new Vector3(m_Tf.position.x + (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
      }
      else if (_unit.m_State == UnitState.Attack)
      {
        float length = UnityEngine.Random.Range(-0.1f, 0.1f) + 0.5f;
        if (_unit.m_Tf.position.x > m_Tf.position.x)
          m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x - length, m_Tf.position.y + length, m_Tf.position.z), new Vector3(m_Tf.position.x - (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
        else
          m_BezInfo = Func.Instance.cocos2d.T_BezierMove(time, m_Tf.position, new Vector3(m_Tf.position.x + length, m_Tf.position.y + length, m_Tf.position.z), new Vector3(m_Tf.position.x + (length * 2), m_Tf.position.y, m_Tf.position.z), ref obj);
      }

      if (m_AttackRange.List_AttackUnit.Contains(m_Enemy))
      {
        m_AttackRange.List_AttackUnit.Remove(m_Enemy);
      }

      m_Enemy = null;
    }

    // Push blocks FightMove from restarting movement and keeps FreeMove from acting while stunned.
    m_State = UnitState.Push;

    m_SpineAni.timeScale = 0f;
    yield return Timing.WaitForSeconds(time);
    // If the unit died or was pooled during the wait, nothing is restored.
    if (!m_State.Equals(UnitState.Death))
    {
      if (gameObject.activeSelf)
      {
         m_SpineAni.timeScale = 1f;

        m_State = _saveState;
        StunCheck = false;
        // After a charge the paused coroutines are stale, so they are killed, y is snapped back
        // and the unit either returns to an ordered post or re-evaluates; D_LizardTwinA and
        // D_Spider are not in this list and take the generic path below.
        if (_unit != null && (_unit.m_Index == UnitKind.BigRat || _unit.m_Index == UnitKind.WeaselKing || _unit.m_Index == UnitKind.LizardGeneral))
        {
          Timing.KillCoroutines(_corFreeFunc);
          Timing.KillCoroutines(_corHandle);
          if (m_BezInfo != null)
            m_BezInfo.end = true;
          m_Tf.position = new Vector3(m_Tf.position.x, ypos, m_Tf.position.z);
          if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
            FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
          else
            CompleteEvent();
        }
        else if (m_State.Equals(UnitState.Attack))
        {
          Timing.ResumeCoroutines(_corFreeFunc);
          Timing.ResumeCoroutines(_corHandle);
        }
        else if (m_Buff.BufCheck(BuffIdx.Setback) || m_Buff.BufCheck(BuffIdx.Order))
          FightMove(m_Wall, m_Buff.BufCheck(BuffIdx.Setback) ? true : false);
        else
          CompleteEvent();
      }
    }
  }

  /// <summary>
  /// Sends the unit to a post beside _wall: setback false records an Order buff, true a Setback
  /// buff, and movement starts unless the unit is stunned.
  /// </summary>
  public override void FightMove(Wall _wall, bool setback)
  {
    if (!m_State.Equals(UnitState.Death))
    {
      // The RushLeader attack buff is given only when the unit changes to a different wall.
      if(m_Wall != _wall && GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.RushLeader))
      {
        m_Buff.BuffSet(BuffIdx.AtkUp, 
          GameMgr.Instance._AdvisorUI.GetValueA(Advisor.RushLeader), 
          GameMgr.Instance._AdvisorUI.GetValueB(Advisor.RushLeader));
        m_HealEffect.PowerEffectActive();
      }

      m_Wall = _wall;
      Pos_Save = MakePosSave();

      if (!setback)
      {
        m_Buff.BuffOff(BuffIdx.Order);
        m_Buff.BuffOff(BuffIdx.Setback);
        // The Order buff stores the signed x offset to the post, for example post 3.5 and position
        // 1 give 2.5.
        m_Buff.BuffSet(BuffIdx.Order, Pos_Save.x - m_Tf.position.x, 99f);
      }
      else
      {
        m_Buff.BuffOff(BuffIdx.Setback);
        m_Buff.BuffSet(BuffIdx.Setback, 0, 99f);
      }              

      // While in Push only the buffs and Pos_Save change; StunSetC later sees the buff and calls
      // FightMove again.
      if (!m_State.Equals(UnitState.Push))
      {
        m_State = UnitState.Order;
  
        if (m_MoveInfo != null)
          m_MoveInfo.end = true;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corStun);
        _corFreeFunc = Timing.RunCoroutine(FightMoveC());
      }
    }
  }

  /// <summary>
  /// Home x is 1.4 outward from the wall, away from 0, plus up to 0.1 jitter, for example wall at
  /// -5 gives about -6.4; y and z keep their old values, and m_Wall must be set.
  /// </summary>
  Vector3 MakePosSave()
  {
    float value = UnityEngine.Random.Range(-0.1f, 0.1f);
    return new Vector3(m_Wall.m_Tf.position.x + value + (m_Wall.m_Tf.position.x > 0f ? 1.4f : -1.4f), Pos_Save.y, Pos_Save.z);
  }

  /// <summary>
  /// Runs to Pos_Save, then faces outward and idles; travel time is distance / (m_MoveSpeed * speed
  /// buff), so 3 units at 1.5 and 1 take 2 seconds.
  /// </summary>
  IEnumerator<float> FightMoveC()
  {
    m_SpineAni.timeScale = 1f;
    m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
    m_SpineAni.skeleton.flipX = Pos_Save.x - m_Tf.position.x > 0f ? false : true;
    // HP bar and buff icon offsets mirror with facing; flipX true means facing left.
    m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
    m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

    float gapWay = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
    gapWay /= (m_MoveSpeed * m_Buff.GetSpdValue());
    m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(Pos_Save.x, m_Tf.position.y), gapWay, ref obj);

    // Polls each frame until the tween reports end, which MoveReCall or a stun can also cause.
    while (m_MoveInfo != null && !m_MoveInfo.end)
    {
      yield return 0;
    }

    m_Buff.BuffOff(BuffIdx.Order);
    m_Buff.BuffOff(BuffIdx.Setback);
    m_SpineAni.skeleton.flipX = Pos_Save.x > 0f ? false : true;
    m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
    m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
    m_State = UnitState.Idle;
  }

  /// <summary>
  /// Starts wandering from Idle on the home side given by the sign of Pos_Save.x, unless that
  /// side's wave alarm is up; Pos_Save.x of exactly 0 matches neither branch.
  /// </summary>
  public override void FreeMove()
  {
    if (m_State.Equals(UnitState.Idle) && !m_State.Equals(UnitState.FreeMove) && !m_State.Equals(UnitState.Push))
    {
      m_Buff.BuffOff(BuffIdx.Order);
      m_Buff.BuffOff(BuffIdx.Setback);

      if (Pos_Save.x > 0f && !GameMgr.Instance._WaveMgr.RightAlarmCheck())
      {
        m_State = UnitState.FreeMove;

        if (m_MoveInfo != null)
          m_MoveInfo.end = true;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
      }
      else if (Pos_Save.x < 0f && !GameMgr.Instance._WaveMgr.LeftAlarmCheck())
      {
        m_State = UnitState.FreeMove;

        if (m_MoveInfo != null)
          m_MoveInfo.end = true;
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corFreeFunc);
        _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
      }
    }
  }

  /// <summary>
  /// Wander loop: it idles 0.5 to 2.5 s, or 2 to 4.5 s once 50 or more friendly units exist, runs
  /// to a random x, waits the travel time and starts itself again in _corFreeFunc, so killing that
  /// handle stops the loop.
  /// </summary>
  IEnumerator<float> FreeMoveC()
  {
    m_SpineAni.timeScale = 1f;
    m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
    if(GameMgr.Instance._PoolMgr.List_OurUnit.Count < 50)
      yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));
    else
      yield return Timing.WaitForSeconds(UnityEngine.Random.Range(2f, 4.5f));

    float xpos = GetRandMovePos();
    m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
    m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
    m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
    m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

    float gapWay = Func.Instance.Abs(xpos - m_Tf.position.x);
    gapWay /= (m_MoveSpeed * m_Buff.GetSpdValue());
    m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), gapWay, ref obj);
    yield return Timing.WaitForSeconds(gapWay);
    _corFreeFunc = Timing.RunCoroutine(FreeMoveC());
  }

  /// <summary>
  /// Refits the active tween to the current m_MoveSpeed and speed buff: for posXY 3 it rescales the
  /// x speed in place, and for posXY 1 it ends the tween and starts a new one to Pos_Save timed
  /// from the remaining distance.
  /// </summary>
  public override void MoveReCall()
  {
    if (!m_State.Equals(UnitState.Death) && !StunCheck && m_MoveInfo != null)
    {
      if (m_State.Equals(UnitState.FreeMove) || m_State.Equals(UnitState.Walk) || m_State.Equals(UnitState.Order))
      {
        if (!m_MoveInfo.end)
        {
          if (m_MoveInfo.posXY == 3)
          {
            float value = m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue());
            m_MoveInfo.Speed = new Vector2(value / m_MoveInfo.time, m_MoveInfo.Speed.y);
          }
          else if (m_MoveInfo.posXY == 1)
          {
            m_MoveInfo.end = true;
            float gapWay = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            gapWay /= (m_MoveSpeed * m_Buff.GetSpdValue());
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, gapWay, ref obj);
          }
        }
      }
    }
  }

  /// <summary>
  /// Walks forward along the current facing at speed units per step of the 1-second looping tween,
  /// without a target; Order state is left alone.
  /// </summary>
  public override void MoveSet()
  {
    if (!m_State.Equals(UnitState.Order))
    {
      m_Buff.BuffOff(BuffIdx.Order);
      m_Buff.BuffOff(BuffIdx.Setback);

      if (m_MoveInfo != null)
        m_MoveInfo.end = true;
      Timing.KillCoroutines(_corHandle);
      Timing.KillCoroutines(_corFreeFunc);
      m_State = UnitState.Walk;

      m_SpineAni.timeScale = 1f;
      m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
      m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1f, ref obj);
    }
  }

  /// <summary>
  /// Leash: past Defines.TeamRange from its wall the unit heads home instead of chasing.
  /// </summary>
  public override void MoveSet(GameUnit _unit)
  {
    if (!m_State.Equals(UnitState.Order))
    {
      if (m_Wall != null)
      {
        if (Func.Instance.DistanceX(m_Tf.position.x, m_Wall.m_Tf.position.x) > Defines.TeamRange)
        {
          BackMoveSet();
          return;
        }
      }

      m_Buff.BuffOff(BuffIdx.Order);
      m_Buff.BuffOff(BuffIdx.Setback);

      if (m_MoveInfo != null)
        m_MoveInfo.end = true;
      Timing.KillCoroutines(_corHandle);
      Timing.KillCoroutines(_corFreeFunc);
      m_State = UnitState.Walk;

      // Faces the unit, so flipX is set when the unit stands to the left.
      m_SpineAni.skeleton.flipX = m_Tf.position.x > _unit.m_Tf.position.x ? true : false;
      m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
      m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

      m_SpineAni.timeScale = 1f;
      m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
      m_MoveInfo = Func.Instance.cocos2d.T_MoveTo_Loop_PosX(new Vector2(m_SpineAni.skeleton.flipX ? (m_MoveSpeed * m_Buff.GetSpdValue()) * -1 : (m_MoveSpeed * m_Buff.GetSpdValue()), 0), 1f, ref obj);

      // The wall's alarm for this enemy is closed once a defender is chasing it.
      if (m_Wall != null)
        m_Wall.m_WallUI.CloseEnemyAlarm(_unit, this);
    }
  }

  /// <summary>
  /// Walks home through BackMoveSetC in _corHandle, unless the unit is under orders.
  /// </summary>
  public override void BackMoveSet()
  {
    if (!m_State.Equals(UnitState.Order))
    {
      if (m_MoveInfo != null)
        m_MoveInfo.end = true;
      Timing.KillCoroutines(_corHandle);
      Timing.KillCoroutines(_corFreeFunc);
      _corHandle = Timing.RunCoroutine(BackMoveSetC());
    }
  }

  IEnumerator<float> BackMoveSetC()
  {
    if (Pos_Save.x != m_Tf.position.x)
    {
      // While the wall is under repair the nearest wall is taken as home if it is on the same
      // side, since a positive x product means equal signs.
      if (m_Wall != null && m_Wall.m_Repair)
      {
        Wall _wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
        if (_wall != null)
        {
          if (_wall.m_Tf.position.x * m_Wall.m_Tf.position.x > 0f)
          {
            m_Wall = _wall;
            Pos_Save = MakePosSave();
          }
        }
      }

      m_SpineAni.skeleton.flipX = m_Tf.position.x - Pos_Save.x > 0f ? true : false;
      m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
      m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

      float gapWay = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
      gapWay /= (m_MoveSpeed * m_Buff.GetSpdValue());
      // State is Walk during the return, so RangeOutAlarm with a target calls BackMoveSet again.
      m_State = UnitState.Walk;

      m_SpineAni.timeScale = 1f;
      m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
      m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, gapWay, ref obj);
      yield return Timing.WaitForSeconds(gapWay);

      IdleSet(0f);
    }
    else
    {
      IdleSet(0f);
    }
  }

  /// <summary>
  /// Stops every movement and idles facing outward, right when x is above 0 and left otherwise.
  /// </summary>
  public override void IdleSet(float time)
  {
    if (!m_State.Equals(UnitState.Death))
    {
      m_Buff.BuffOff(BuffIdx.Order);
      m_Buff.BuffOff(BuffIdx.Setback);

      m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? false : true;
      m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
      m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

      if (m_MoveInfo != null)
        m_MoveInfo.end = true;
      Timing.KillCoroutines(_corHandle);
      Timing.KillCoroutines(_corFreeFunc);
      m_State = UnitState.Idle;
      
      m_SpineAni.timeScale = 1f;
      m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
    }
  }

  /// <summary>
  /// Under Order an enemy is attacked only when it is ahead in the facing direction; in every other
  /// state the attack starts at once.
  /// </summary>
  public override void AttackSet()
  {
    bool doCheck = false;
    if (m_State.Equals(UnitState.Order))
    {
      if (!m_SpineAni.skeleton.flipX)
      {
        if (m_Enemy.m_Tf.position.x > m_Tf.position.x)
          doCheck = true;
      }

      if (m_SpineAni.skeleton.flipX)
      {
        if (m_Enemy.m_Tf.position.x < m_Tf.position.x)
          doCheck = true;
      }
    }

    if (doCheck || !m_State.Equals(UnitState.Order))
    {
      m_Buff.BuffOff(BuffIdx.Order);
      m_Buff.BuffOff(BuffIdx.Setback);

      if (m_MoveInfo != null)
        m_MoveInfo.end = true;
      Timing.KillCoroutines(_corHandle);
      Timing.KillCoroutines(_corFreeFunc);
      m_State = UnitState.Attack;

      m_SpineAni.timeScale = 1f;
      m_SpineAni.AnimationState.SetAnimation(0, Defines.attack, false);

      // m_Alarm flips on each attack start, so the wall alarm is closed on every second one.
      m_Alarm = !m_Alarm;
      if (!m_Alarm && m_Wall != null && m_Enemy != null)
        m_Wall.m_WallUI.CloseEnemyAlarm(m_Enemy, this);
    }
  }

  /// <summary>
  /// Keeps an existing target; a new unit is only taken when none is set.
  /// </summary>
  public override void RangeAlarm(GameUnit _unit)
  {
    if (!m_State.Equals(UnitState.Death))
    {
      if (m_Enemy == null)
        m_Enemy = _unit;
      AttackSet();
    }
  }

  public override void GetUnitCard()
  {
    base.GetUnitCard();
    GameMgr.Instance._PoolMgr.Pool_Duck.AddObj(this.gameObject);
  }

  /// <summary>
  /// Negative values are damage and show numbers and a red blink; positive values are heals, zeroed
  /// under HealDbuff. Example: HP 10, max 20, heal 15 gives 25, clamped to 20, bar 1.0.
  /// </summary>
  public override void SetHP(int value)
  {
    if (!m_State.Equals(UnitState.Death) && m_HP > 0)
    {
      if (value < 0)
      {
        m_UnitDmg.ActiveDmg(value * -1);
        if (m_HP > 0)
          HitBlink(ColorType.Red, 1);
      }
      else
      {
        if (!m_Buff.BufCheck(BuffIdx.HealDbuff))
          m_UnitHeal.ActiveDmg(value);
        else
          value = 0;
      }

      m_HP += value;

      if (m_MaxHP < m_HP)
        m_HP = m_MaxHP;
      m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);

      // The m_HP > 0 guard above makes this death branch run once.
      if (m_HP <= 0)
      {
        GameMgr.Instance._BuildingMgr.GraveyardCheck();
        Timing.KillCoroutines(_corFreeFunc);
        m_HP = 0;
        m_State = UnitState.Death;

        if (m_MoveInfo != null)
          m_MoveInfo.end = true;
        GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corBlink);
        _corDeath = Timing.RunCoroutine(UnitDeathC());
      }
    }
  }

  /// <summary>
  /// Death sequence: it pays Gravekeeper gold, clears buffs, disables both colliders so no hits or
  /// range events arrive, plays an exit, returns to the pool and frees the card's PopCost.
  /// </summary>
  IEnumerator<float> UnitDeathC()
  {
    if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Gravekeeper))
    {
      GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._AdvisorUI.GetValueA(Advisor.Gravekeeper),
      GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Except);
    }

    m_Buff.AllBuffOff();

    GameMgr.Instance._SfxMgr.PlaySfx(326);
    m_Box2d.enabled = false;
    m_AttackRange.m_BoxCollider.enabled = false;

    m_SpineAni.timeScale = 0;
    // Killed by Enemy7, the unit shrinks to 0.1 scale and arcs into the killer over 0.5 s, with
    // control points at one third and two thirds of the x gap, 0.4 above and below.
    if (!m_KilledUnit.m_Index.Equals(UnitKind.Enemy7))
    {
      Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
      GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
      yield return Timing.WaitForSeconds(0.6f);
    }
    else
    {
      m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, (m_KilledUnit.m_Tf.position.z + 0.001f));
      Func.Instance.cocos2d.FadeOut(0.4f, 0f, ref m_SpineAni);
      GameObject Obj_sp = m_SpineAni.gameObject;
      Vector3 _scale = Obj_sp.transform.localScale;
      Func.Instance.cocos2d.ScaleTo(0.3f, new Vector2(0.1f, 0.1f), ref Obj_sp);

      Vector2 length = m_KilledUnit.m_Tf.position - m_Tf.position;
      Vector3 p3 = new Vector3(m_KilledUnit.m_Tf.position.x, m_KilledUnit.m_Tf.position.y + 0.15f,
        m_KilledUnit.m_Tf.position.z + 0.001f);
      Vector3 p1 = new Vector3(m_Tf.position.x + (length.x * 0.33f), p3.y + 0.4f, p3.z);
      Vector3 p2 = new Vector3(m_Tf.position.x + (length.x * 0.66f), p3.y - 0.4f, p3.z);
      Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, p1, p2, p3, 0, ref obj);
      
      yield return Timing.WaitForSeconds(0.6f);
      // The scale is restored so the pooled object spawns at normal size.
      Obj_sp.transform.localScale = _scale;
    }

    GameMgr.Instance._PoolMgr.Pool_Duck.AddObj(this.gameObject);
    GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);
  }

  /// <summary>
  /// Animation Start hook: only an attack with a target schedules the hit.
  /// </summary>
  public void StartEvent()
  {
    if (m_State.Equals(UnitState.Attack) && m_Enemy != null)
    {
      _corHandle = Timing.RunCoroutine(AttackCheckC());
    }
  }

  /// <summary>
  /// Re-evaluates after range changes, with lists refreshed by RangeOutCheck first: the attack list
  /// wins, then the approach list, otherwise walk home; Idle with nothing found stays put, and
  /// FreeMove, Order, Push and Death do nothing.
  /// </summary>
  public override void RangeOutAlarm()
  {
    m_AttackRange.RangeOutCheck();
    if (m_State.Equals(UnitState.Attack))
    {
      if (m_Enemy == null)
      {
        if (SearchList(m_AttackRange.List_AttackUnit, true))
          AttackSet();
        else if (SearchList(m_AttackRange.List_RangeUnit, true))
          MoveSet(m_Enemy);
        else
          BackMoveSet();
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
          AttackSet();
        else if (SearchList(m_AttackRange.List_RangeUnit, true))
          MoveSet(m_Enemy);
        else
          BackMoveSet();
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
          AttackSet();
        else if (SearchList(m_AttackRange.List_RangeUnit, true))
          MoveSet(m_Enemy);
      }
      else
      {
        AttackSet();
      }
    }
  }

  public override void AttackCheck()
  {
    base.AttackCheck();
  }

  /// <summary>
  /// Turns to the target, waits m_AtkDelay, plays sound 324 or 325 (the int upper bound is
  /// excluded), then resolves the hit.
  /// </summary>
  IEnumerator<float> AttackCheckC()
  {
    if (m_Enemy != null)
    {
      m_SpineAni.skeleton.flipX = m_Enemy.m_Tf.position.x > m_Tf.position.x ? false : true;
    }
    m_UnitHP.UpdatePosX(m_SpineAni.skeleton.flipX ? -0.45f : 0.126f);
    m_Buff.Tf.localPosition = new Vector3((m_SpineAni.skeleton.flipX ? -0.35f : 0.35f), m_Buff.Tf.localPosition.y, 0f);

    yield return Timing.WaitForSeconds(m_AtkDelay);
    GameMgr.Instance._SfxMgr.PlaySfx(UnityEngine.Random.Range(324, 326));
    AttackCheck();
  }

  /// <summary>
  /// Animation Complete hook; Spine fires it at the end of each loop, so an idle unit checks its
  /// side's wave alarm and its ranges once per idle cycle.
  /// </summary>
  public override void CompleteEvent()
  {
    if (m_State.Equals(UnitState.Idle))
    {
      if (m_Tf.position.x > 0f)
      {
        if (!GameMgr.Instance._WaveMgr.RightAlarmCheck())
          FreeMove();
      }
      else
      {
        if (!GameMgr.Instance._WaveMgr.LeftAlarmCheck())
          FreeMove();
      }
    }

    if (!m_State.Equals(UnitState.Death))
    {
      RangeOutAlarm();
    }
  }

  public bool SearchList(List<GameUnit> _list, bool Enemy)
  {
    for (int i = 0; i < _list.Count; i++)
    {
      // Takes the first listed unit with HP above 0. With Enemy false, nothing is ever
      // chosen.
      if (_list[i].m_HP > 0 && Enemy)
      {
        // The choice is written into m_Enemy, which AttackSet and MoveSet(m_Enemy) then read.
        m_Enemy = _list[i];
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Stops the MEC coroutines so none keep running against the destroyed object.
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
