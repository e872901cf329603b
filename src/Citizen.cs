/*
 * Controls a pooled citizen unit that wanders between the walls. ShowEvent resets its skin, stats
 * and collider and hooks the Spine start and complete events once. FreeMove then starts
 * _FreeMoveC, which idles, picks a random x inside the walls, walks there and restarts itself. An
 * enemy touching the citizen sends it running toward x = 0 through CitizenRun. CitizenUse fades it
 * out, and SetHP can kill it. The run, use and death paths each remove it from List_Citizen and
 * return it to Pool_Citizen. Running moves and fades are stopped by setting the end flag on
 * m_MoveInfo or m_SpineInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Citizen : GameUnit
{

    public override void ShowEvent(float time)
    {
        m_UnitIndex = UnitIndex.Citizen;
        base.ShowEvent(time);
        // Only the Basic and Desert themes change the skin; any other theme keeps whatever skin is
        // already set.
        if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Basic)
        {
            m_SpineAni.skeleton.SetSkin("basic_basic");
        }
        else if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Desert)
        {
            m_SpineAni.skeleton.SetSkin("desert_basic");
        }
        m_SpineAni.skeleton.SetColor(Collector.Color_Transparent);
        m_MeshRender.enabled = true;
        m_SpineInfo = Func.Instance.cocos2d.T_FadeIn(0.5f, 1f, ref m_SpineAni);
        m_State = UnitState.Idle;
        // A single hit point, so any negative SetHP call kills the citizen.
        m_MaxHP = m_HP = 1;
        m_Box2d.enabled = true;
        m_Buff.BuffInit(this);
        m_MoveSpeed = 1f;

        // Pooled citizens run ShowEvent many times; the flag keeps the Spine handlers from being
        // added again on each reuse.
        if (m_DelegateCheck == false)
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

        FreeMove();
    }

    public override void FreeMove()
    {
        // Wandering starts only from Idle. ShowEvent sets Idle just before calling this, so each
        // reuse begins a fresh wander loop.
        if (m_State == UnitState.Idle && m_State.Equals(UnitState.FreeMove) == false)
        {
            m_State = UnitState.FreeMove;
            if (m_MoveInfo != null) { m_MoveInfo.end = true; }
            Timing.KillCoroutines(_corHandle);
            Timing.KillCoroutines(_corMove);
            _corHandle = Timing.RunCoroutine(_FreeMoveC());
        }
    }

    IEnumerator<float> _FreeMoveC()
    {
        m_SpineAni.timeScale = 1f;
        m_SpineAni.AnimationState.SetAnimation(0, Defines.idle, true);
        // With fewer than 20 citizens, each pause is random between 0.5 and 2.5 s; at 20 or more
        // it is a fixed 3.5 s.
        if (GameMgr.Instance._PoolMgr.List_Citizen.Count < 20)
        {
            yield return Timing.WaitForSeconds(Random.Range(0.5f, 2.5f));
        }
        else
        {
            yield return Timing.WaitForSeconds(3.5f);
        }
        bool right = Random.Range(0, 2) == 0 ? true : false;
        float xpos = 0f;

        if (GameMgr.Instance._BuildingMgr.List_Wall.Count != 0)
        {
            // Targets a random x between 0 and 1 unit inside the last wall on the right, or
            // between 1 unit inside the first wall and 0 on the left. Walls at -9 and 9 give 0 to
            // 8 or -8 to 0. With no walls, the range is -4 to 4.
            if (right == true)
            {
                xpos = Random.Range(0f, GameMgr.Instance._BuildingMgr.List_Wall[GameMgr.Instance._BuildingMgr.List_Wall.Count - 1].m_Tf.position.x - 1f);
            }
            else
            {
                xpos = Random.Range(1f + GameMgr.Instance._BuildingMgr.List_Wall[0].m_Tf.position.x, 0f);
            }
        }
        else
        {
            xpos = Random.Range(-4f, 4f);
        }
        // The target is saved so MoveReCall can rebuild the same walk after the speed buff
        // changes.
        Pos_Save = new Vector3(xpos, m_Tf.position.y);

        m_SpineAni.AnimationState.SetAnimation(0, Defines.run, true);
        m_SpineAni.skeleton.flipX = xpos > m_Tf.position.x ? false : true;
        // Walk time is distance divided by buffed speed; 6 units at speed 1 with a 1.5 speed value
        // takes 4 s.
        float time = Func.Instance.Abs(xpos - m_Tf.position.x);
        time /= m_MoveSpeed * m_Buff.GetSpdValue();
        m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(new Vector2(xpos, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        // Each pass starts the next pass and stores its handle in _corHandle, so killing
        // _corHandle stops the loop.
        _corHandle = Timing.RunCoroutine(_FreeMoveC());
    }
    public override void MoveReCall()
    {
        // Replaces an unfinished wander move with a new one to the same saved target, timed from
        // the current position and the current speed buff.
        if (m_State.Equals(UnitState.FreeMove) == true && m_MoveInfo != null && m_MoveInfo.end == false)
        {
            m_MoveInfo.end = true;
            float time = Func.Instance.Abs(Pos_Save.x - m_Tf.position.x);
            time /= m_MoveSpeed * m_Buff.GetSpdValue();
            m_MoveInfo = Func.Instance.cocos2d.T_MoveByPosX(Pos_Save, time, ref obj);
        }
    }

    public void CitizenRun()
    {
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        _corHandle = Timing.RunCoroutine(_CitizenRunC());
    }

    IEnumerator<float> _CitizenRunC()
    {
        if (m_SpineInfo != null) { m_SpineInfo.end = true; }
        m_SpineAni.skeleton.SetColor(Collector.Color_Basic);
        if (m_MoveInfo != null) { m_MoveInfo.end = true; }
        m_SpineAni.AnimationState.SetAnimation(0, "run_fear", true);
        // Runs to x = 0 at 2 units per second; from x = -10 this takes 5 s. The citizen faces left
        // when it starts right of 0.
        float time = Func.Instance.Abs(m_Tf.position.x) * 0.5f;
        m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? true : false;
        m_MoveInfo = Func.Instance.cocos2d.T_MoveBy(new Vector2(0f, m_Tf.position.y), time, ref obj);
        yield return Timing.WaitForSeconds(time);
        GameMgr.Instance._PoolMgr.List_Citizen.Remove(this);
        GameMgr.Instance._PoolMgr.Pool_Citizen.AddObj(obj);
    }

    public void CitizenUse()
    {
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
        _corHandle = Timing.RunCoroutine(_CitizenUseC());
    }
    IEnumerator<float> _CitizenUseC()
    {
        m_Buff.AllBuffOff();
        // The collider goes off first so no enemy can trigger CitizenRun during the 0.5 s fade.
        m_Box2d.enabled = false;
        if (m_SpineInfo != null) { m_SpineInfo.end = true; }
        if (m_MoveInfo != null) { m_MoveInfo.end = true; }
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corHandle);
        m_SpineInfo = Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
        yield return Timing.WaitForSeconds(0.5f);
        m_MeshRender.enabled = false;
        m_SpineAni.skeleton.SetColor(Collector.Color_Transparent);
        GameMgr.Instance._PoolMgr.List_Citizen.Remove(this);
        GameMgr.Instance._PoolMgr.Pool_Citizen.AddObj(obj);
    }
    public override void SetHP(int value)
    {
        // Dead or zero-HP citizens ignore further changes; heals are clamped to m_MaxHP.
        if (!m_State.Equals(UnitState.Death) && m_HP > 0)
        {
            m_HP += value;
            if (m_MaxHP < m_HP) { m_HP = m_MaxHP; }
            if (m_HP <= 0)
            {
                m_HP = 0;
                m_State = UnitState.Death;
                m_Buff.AllBuffOff();
                Timing.KillCoroutines(_corHandle);
                if (m_MoveInfo != null)
                    m_MoveInfo.end = true;
                if (m_SpineInfo != null)
                    m_SpineInfo.end = true;
                _corHandle = Timing.RunCoroutine(_UnitDeathC());
            }
        }
    }
    IEnumerator<float> _UnitDeathC()
    {
        m_Box2d.enabled = false;
        // The citizen leaves the active list at once but is pooled only after 0.6 s, so the 0.5 s
        // fade can finish.
        GameMgr.Instance._PoolMgr.List_Citizen.Remove(this);
        m_SpineInfo = Func.Instance.cocos2d.T_FadeOut(0.5f, 0f, ref m_SpineAni);
        GameMgr.Instance._BEffectMgr.AcitveDeathEffect(m_Tf.position);
        yield return Timing.WaitForSeconds(0.6f);
        GameMgr.Instance._PoolMgr.Pool_Citizen.AddObj(obj);
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit enemy = collision.gameObject.GetComponent<GameUnit>();
        if (enemy == null) { return; }
        if (enemy.m_UnitIndex == UnitIndex.Enemy)
        {
            CitizenRun();
        }
    }
    public void StartEvent()
    {

    }
    public void CitizenWin()
    {
        if (m_MoveInfo != null) { m_MoveInfo.end = true; }
        Timing.KillCoroutines(_corHandle);
        // rand 0 plays "dance", 1 plays "dance2" and 2 plays "dance3".
        int rand = Random.Range(0, 3);
        m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? true : false;
        if (rand  == 0)
        {
            m_SpineAni.AnimationState.SetAnimation(0, "dance", true);
        }
        else
        {
            m_SpineAni.AnimationState.SetAnimation(0, "dance" + (rand + 1), true);
        }
    }
    public override void UnitStop()
    {
        // Disables the collider and kills every coroutine handle the unit holds, which leaves it
        // frozen in place.
        m_Box2d.enabled = false;
        Timing.KillCoroutines(_corBlink);
        Timing.KillCoroutines(_corDeath);
        Timing.KillCoroutines(_corFade);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corHandle);
        Timing.KillCoroutines(_corMove);
    }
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
