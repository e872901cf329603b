/*
 * Drives a pooled event NPC that arrives either through the city hall door (ShowEvent) or as a
 * running scout (ShowRecon), then offers its event through an NPCIcon and a line alarm for a
 * limited time. Both paths use NpcInit, a 20 second NPC_ExitC countdown that blinks the icon near
 * the end and updates an off-screen indicator, and EventEnd, which fades the NPC and returns it to
 * Pool_NPC. m_ScoutCheck tells the later steps which skeleton is shown. Only the door path starts
 * MoveC, which sends the NPC to random x targets between -1.5 and 1.5 until EventEnd stops it.
 */
using System;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class EventNPC : GameUnit
{
    public NPCIcon m_NPCIcon;
    public SkeletonAnimation m_ScoutAni;
    public MeshRenderer m_ScoutMesh;
    /// <summary>
    /// ShowEvent fills this from its float argument cast to int, so 2.9 becomes 2; ShowRecon passes
    /// its index straight in.
    /// </summary>
    [HideInInspector]
    public int m_EventIndex;
    LineAlarm m_LineAlarm;
    /// <summary>
    /// True on the scout path; MoveC and EventEndC pick m_ScoutAni over m_SpineAni by it.
    /// </summary>
    bool m_ScoutCheck;
    
    /// <summary>
    /// Builds the icon from the UI prefab only the first time and reuses it later; either way it is
    /// placed at the unit's local position and hidden until arrival.
    /// </summary>
    void NpcInit()
    {
        if(m_NPCIcon == null)
        {
            GameObject Obj = Instantiate(GameMgr.Instance._UnitUIMgr.pf_NPCIcon.gameObject, GameMgr.Instance._UnitUIMgr.Tf);
            m_NPCIcon = Obj.GetComponent<NPCIcon>();
            m_NPCIcon.m_Master = this;
            m_NPCIcon.SetPos(m_Tf.localPosition);
            m_NPCIcon.gameObject.SetActive(false);
        }
        else
        {
            m_NPCIcon.SetPos(m_Tf.localPosition);
            m_NPCIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The door opened here is closed by ShowUpC 2.2 s later, and the NPC starts fully transparent.
    /// </summary>
    public override void ShowEvent(float time)
    {
        m_ScoutAni.gameObject.SetActive(false);
        m_SpineAni.gameObject.SetActive(true);
        m_ScoutCheck = false;
        m_EventIndex = (int)time;
        GameMgr.Instance._BuildingMgr.m_CityHall.m_Animator.Play("CityHallDoorOpen");
        NpcInit();
        m_UnitIndex = UnitIndex.Citizen;
        m_SpineAni.skeleton.SetColor(Collector.Color_Transparent);
        m_MeshRender.enabled = true;
        m_SpineAni.AnimationState.SetAnimation(0, "idle", true);
        _corHandle = Timing.RunCoroutine(ShowUpC());
    }

    public void ShowRecon(int index)
    {
        m_ScoutAni.gameObject.SetActive(true);
        m_SpineAni.gameObject.SetActive(false);
        m_ScoutCheck = true;
        m_EventIndex = index;
        NpcInit();
        m_UnitIndex = UnitIndex.Citizen;
        m_ScoutAni.skeleton.SetColor(Collector.Color_Basic);
        m_ScoutMesh.enabled = true;
        m_ScoutAni.AnimationState.SetAnimation(0, "run", true);

        // Travel time is half a second per unit from x = 0, so 3 s from x = 6, and ReconAcitveC
        // waits the same time; the target x is 1 when the scout starts at x ≥ 0 and -1 otherwise.
        float time = Func.Instance.Abs(transform.position.x) * 0.5f;
        m_ScoutAni.skeleton.flipX = (m_Tf.position.x < 0f) ? false : true;

        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_ScoutAni.skeleton.FlipX ? 1f : -1f , m_Tf.position.y), time, ref obj);
        _corHandle = Timing.RunCoroutine(ReconAcitveC(time));
    }

    IEnumerator<float> ReconAcitveC(float time)
    {
        yield return Timing.WaitForSeconds(time);

        m_LineAlarm = GameMgr.Instance._AlarmMgr.MakeNPC_Alarm();
        m_ScoutAni.AnimationState.SetAnimation(0, "idle", true);
        m_NPCIcon.Tf.localPosition = new Vector3(m_Tf.localPosition.x * 100f, m_NPCIcon.Tf.localPosition.y, 0f);
        m_NPCIcon.gameObject.SetActive(true);
        GameMgr.Instance._TutorialMgr.STutoActiveCheck(4, m_NPCIcon.gameObject);
        GameMgr.Instance._SfxMgr.PlaySfx(73);
        // The scout gets the same countdown but no MoveC, so it stays idle where it stopped.
        _corDeath = Timing.RunCoroutine(NPC_ExitC(20f));
    }

    /// <summary>
    /// Fade-in starts at 0.7 s, the door closes at 2.2 s, countdown, alarm and wandering start at
    /// 4.2 s, and the icon and sound follow at 5.2 s.
    /// </summary>
    IEnumerator<float> ShowUpC()
    {
        yield return Timing.WaitForSeconds(0.7f);
        _corFade = Func.Instance.cocos2d.FadeIn(1f, 1f, ref m_SpineAni);
        
        yield return Timing.WaitForSeconds(1.5f);
        GameMgr.Instance._BuildingMgr.m_CityHall.m_Animator.Play("CityHallDoorClose");
        yield return Timing.WaitForSeconds(2f);

        _corDeath = Timing.RunCoroutine(NPC_ExitC(20f));

        m_LineAlarm = GameMgr.Instance._AlarmMgr.MakeNPC_Alarm();
        _corMove = Timing.RunCoroutine(MoveC());
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._SfxMgr.PlaySfx(73);
        m_NPCIcon.gameObject.SetActive(true);
        GameMgr.Instance._TutorialMgr.STutoActiveCheck(4, m_NPCIcon.gameObject);
    }

    /// <summary>
    /// Each pass idles 0 to 0.8 s, picks a side with equal odds and a target x, then moves at one
    /// unit per second (from -0.5 to 1.0 takes 1.5 s); it restarts itself into _corMove so EventEnd
    /// always kills the current pass.
    /// </summary>
    IEnumerator<float> MoveC()
    {
       
        if (!m_ScoutCheck)
            m_SpineAni.AnimationState.SetAnimation(0, "idle", true);
        else
            m_ScoutAni.AnimationState.SetAnimation(0, "idle", true);

        yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0f, 0.8f));

        if (!m_ScoutCheck)
            m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        else
            m_ScoutAni.AnimationState.SetAnimation(0, "run", true);

        bool right = (UnityEngine.Random.Range(0, 2) == 0) ? true : false;
        
        float xpos = 0f;
        if (right)
            xpos = UnityEngine.Random.Range(0f, 1.5f);
        else
            xpos = UnityEngine.Random.Range(-1.5f, 0f);

        if(!m_ScoutCheck)
            m_SpineAni.skeleton.flipX = (xpos > m_Tf.position.x) ? false : true;
        else
            m_ScoutAni.skeleton.flipX = (xpos > m_Tf.position.x) ? false : true;

        float time = Func.Instance.Abs(m_Tf.position.x - xpos);
        Vector2 pos = new Vector2(xpos, m_Tf.position.y);
        _corFreeFunc = Func.Instance.cocos2d.MoveByLocal(
            new Vector2(xpos, m_Tf.position.y) , time ,ref obj);

        m_NPCIcon.PosMove(time, pos);
        yield return Timing.WaitForSeconds(time);
        _corMove = Timing.RunCoroutine(MoveC());
    }

    IEnumerator<float> NPC_ExitC(float time)
    {
        float var_time = 0f;
        bool _blink = false;
        // Counts frame time instead of one long wait so the indicators update every frame;
        // progress is var_time / time, e.g. 0.5 after 10 of 20 s.
        while(var_time < time)
        {
            yield return 0f;
            var_time += Timing.DeltaTime;
            // The _blink flag fires Blink(5) once, on the first frame past time - 5 s, which is 15
            // s for the 20 s countdowns.
            if(!_blink && var_time > (time - 5f))
            {
                _blink = true;
                m_NPCIcon.Blink(5);
            }
            
            if (GameMgr.Instance._ScreenScroll.InCameraCheck(m_Tf.position.x) == TreasureAultCase.Left)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.AlarmUpdate(var_time / time, 4, m_Tf.position.x);
            }

            else if (GameMgr.Instance._ScreenScroll.InCameraCheck(m_Tf.position.x) == TreasureAultCase.Right)
            {
                GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.AlarmUpdate(var_time / time, 4, m_Tf.position.x);
            }
            else
            {
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Left.gameObject.SetActive(false);
                }
                if (GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.activeSelf)
                {
                    GameMgr.Instance._RewardUI.m_TreasureAlarm_Right.gameObject.SetActive(false);
                }
            } // ui표시 check
        }
        EventEnd();
    }

    /// <summary>
    /// Public so the event can end early as well as from the countdown; it stops wandering, the
    /// move tween and the countdown before EventEndC takes over _corFreeFunc.
    /// </summary>
    public void EventEnd()
    {
        GameMgr.Instance._SfxMgr.PlaySfx(75);
        m_LineAlarm.AlarmClose();
        if (m_NPCIcon.gameObject.activeSelf) m_NPCIcon.gameObject.SetActive(false);
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corFreeFunc);
        Timing.KillCoroutines(_corDeath);

        _corFreeFunc = Timing.RunCoroutine(EventEndC());
    }

    IEnumerator<float> EventEndC()
    {
        if (!m_ScoutCheck)
            _corFade = Func.Instance.cocos2d.FadeOut(1f, 0f, ref m_SpineAni);
        else
            _corFade = Func.Instance.cocos2d.FadeOut(1f, 0f, ref m_ScoutAni);
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._PoolMgr.List_NPC.Remove(this);
        GameMgr.Instance._PoolMgr.Pool_NPC.AddObj(obj);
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
