/*
 * Runs a press-and-hold repair for one damaged building or wall. Init binds the UI to its target
 * and takes a build effect and a hidden hammer effect from the building manager's pools.
 * PointerDown refuses to start while an active, living enemy or zombie stands between x = 0 and
 * the target on the target's side. Otherwise it raises the effects and starts ButtonDownC through
 * MEC Timing; that coroutine fills the gauge each frame and, once full, repeats the same check
 * before repairing and hiding the UI. m_ButtonDown is the flag shared by the pointer handlers and
 * the coroutine, and PointerUp or GameOverSet stop the run.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepairUI : MonoBehaviour
{
    [SerializeField]
    public GaugeUI m_GaugeUI;

    [SerializeField]
    Text Txt_Time;

    /// <summary>
    /// Init sets one of these two targets, and the other methods branch on whichever is non-null.
    /// </summary>
    [HideInInspector]
    public Building m_Building;

    [HideInInspector]
    public Wall m_Wall;

    /// <summary>
    /// Handle of the running ButtonDownC, kept so it can be killed on release, restart or game
    /// over.
    /// </summary>
    CoroutineHandle m_Corhandle;
    /// <summary>
    /// True only while a hold is in progress; ButtonDownC loops on it, and clearing it ends the
    /// coroutine after its current step.
    /// </summary>
    bool m_ButtonDown;
    BuildEffect m_BuildEffect;
    HammerEft m_HammerEffect;
    Transform Tf;

    /// <summary>
    /// Seconds left for the countdown text, restarted at the top of each ButtonDownC.
    /// </summary>
    float m_Time;

    private void Awake()
    {
        Tf = transform;
        m_ButtonDown = false;
        m_GaugeUI.m_Init = false;
    }
    public void Init(Building _building)
    {
        if (Tf == null)
        {
            Tf = transform;
        }
        m_Building = _building;
        GameObject tmp = GameMgr.Instance._BuildingMgr.Pool_BuildEffect.GetNextObj(new Vector3(Tf.position.x, Tf.position.y, 0),
                                new Vector3(1, 1, 1));
        m_BuildEffect = tmp.GetComponent<BuildEffect>();
        m_BuildEffect.RepairActive(GameMgr.Instance._BuildingMgr.ReturnBuildSize(m_Building.m_CardInfo));
        GameObject tmp1 = GameMgr.Instance._BuildingMgr.Pool_HammerEffect.GetNextObj(new Vector3(m_Building.m_Tf.position.x, m_Building.m_Tf.position.y, 0),
                                new Vector3(1, 1, 1));
        m_HammerEffect = tmp1.GetComponent<HammerEft>();
        m_HammerEffect.gameObject.SetActive(false);
        m_HammerEffect.m_PoolCheck = true;
    }
    public void Init(Wall _wall)
    {
        if (Tf == null)
        {
            Tf = transform;
        }
        m_Wall = _wall;
        GameObject tmp = GameMgr.Instance._BuildingMgr.Pool_BuildEffect.GetNextObj(new Vector3(_wall.m_Tf.position.x, _wall.m_Tf.position.y, 0),
                                new Vector3(1, 1, 1));
        m_BuildEffect = tmp.GetComponent<BuildEffect>();
        m_BuildEffect.RepairActive(3);

        GameObject tmp1 = GameMgr.Instance._BuildingMgr.Pool_HammerEffect.GetNextObj(new Vector3(_wall.m_Tf.position.x, _wall.m_Tf.position.y, 0),
                                new Vector3(1, 1, 1));
        m_HammerEffect = tmp1.GetComponent<HammerEft>();
        m_HammerEffect.gameObject.SetActive(false);
        m_HammerEffect.m_PoolCheck = true;
    }
    public void RepairBtn()
    {
        if (m_Building != null)
        {
            gameObject.SetActive(false);
        }
    }
    IEnumerator<float> ButtonDownC()
    {
        // The Repairman advisor halves the displayed time and, below, doubles the fill rate, so
        // both stay in step.
        m_Time = GameMgr.Instance._BuildingMgr.m_RepairTime;

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Repairman))
            m_Time *= 0.5f;

        while (m_ButtonDown)
        {
            if (m_GaugeUI.Img_Gauge.fillAmount < 1.0f)
            {
                // If the UI was hidden mid-hold, the hold is released, which resets the gauge and
                // kills this coroutine.
                if (!gameObject.activeSelf)
                {
                     PointerUp();
                }
                m_Time -= Time.deltaTime;
                // The cast truncates the remaining time, so 2.9 seconds left shows as "2s".
                Txt_Time.text = (int)m_Time + "s";

                // The gauge gains 0.33 per second, so it fills in about 3.03 seconds, or about
                // 1.52 seconds with the Repairman advisor.
                if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Repairman))
                    m_GaugeUI.Img_Gauge.fillAmount += (Time.deltaTime * 0.33f) * 2f;
                else
                    m_GaugeUI.Img_Gauge.fillAmount += Time.deltaTime * 0.33f;
           
                // MEC treats a yield of 0 as waiting for the next frame.
                yield return 0;
            }
            else
            {
                // A building is located through the master wall of its first ground tile, so
                // List_GroundTile must not be empty.
                Transform t;
                if (m_Building != null)
                {
                    t = m_Building.List_GroundTile[0].m_MasterWall.m_Tf;
                }
                else
                {
                    t = m_Wall.m_Tf;
                }

                // Stays true once any blocker is found, so the alarm is raised at most once per
                // pass across both lists.
                bool alarmcheck = false;

                // Target at x=5: an enemy at x=3 blocks it (5 > 3), one at x=7 is beyond the
                // target, and one at x=-3 is on the other side. A target at exactly 0 takes the
                // negative-side branch, where a target at x=-5 is blocked by an enemy at x=-3.
                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Enemy[i].obj.activeSelf && GameMgr.Instance._WaveMgr.List_Enemy[i].m_State != UnitState.Death)
                    {
                        if (t.position.x > 0)
                        {
                            if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x > 0 && !alarmcheck)
                            {
                                if (t.position.x > GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                    alarmcheck = true;
                                }
                            }
                        }
                        else
                        {
                            if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x < 0 && !alarmcheck)
                            {
                                if (t.position.x < GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                    alarmcheck = true;
                                }
                            }
                        }
                    }
                }
                // Zombies go through the same side test as enemies.
                for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; i++)
                {
                    if (GameMgr.Instance._WaveMgr.List_Zombie[i].obj.activeSelf && GameMgr.Instance._WaveMgr.List_Zombie[i].m_State != UnitState.Death)
                    {
                        if (t.position.x > 0)
                        {
                            if (GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x > 0 && !alarmcheck)
                            {
                                if (t.position.x > GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                    alarmcheck = true;
                                }
                            }
                        }
                        else
                        {
                            if (GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x < 0 && !alarmcheck)
                            {
                                if (t.position.x < GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                                {
                                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                    alarmcheck = true;
                                }
                            }
                        }
                    }
                }

                // Repair completes only if the button is still held and nothing blocks it; a wall
                // is restored to its UI's maximum HP.
                if (m_ButtonDown && !alarmcheck)
                {
                    GameMgr.Instance._SfxMgr.PlaySfx(49);
                    m_GaugeUI.gameObject.SetActive(false);
                    if (m_Building != null)
                    {
                        m_Building.BuildRepair();
                    }
                    if(m_Wall != null)
                    {
                        m_Wall.WallRepair(m_Wall.m_WallUI.m_MaxHP);
                    }

                    // Clearing m_ButtonDown ends the loop. BoneDown(true) marks a finished repair,
                    // whereas PointerUp passes false for a cancelled one, and resetting fillAmount
                    // makes the next hold start empty.
                    gameObject.SetActive(false);
                    m_ButtonDown = false;
                    m_BuildEffect.BoneDown(true);
                    m_HammerEffect.HammerOff();
                    m_GaugeUI.Img_Gauge.fillAmount = 0;
                }

                // A blocker found after the gauge filled cancels the hold, and the progress is
                // lost.
                if (alarmcheck)
                {
                        PointerUp();
                }
            }
        }
    }

    public void PointerDown()
    {
        // Input is ignored once the game is over; otherwise tutorial step 3 is exited with this
        // object.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            GameMgr.Instance._TutorialMgr.STutoExit(3, gameObject);
            Transform t;
            if (m_Building != null)
            {
                t = m_Building.List_GroundTile[0].m_MasterWall.m_Tf;
            }
            else
            {
                t = m_Wall.m_Tf;
            }

            // This is the same blocker test as in ButtonDownC, but it returns at the first hit, so
            // the gauge and effects are never shown.
            for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Enemy.Count; i++)
            {
                if (GameMgr.Instance._WaveMgr.List_Enemy[i].obj.activeSelf && GameMgr.Instance._WaveMgr.List_Enemy[i].m_State != UnitState.Death)
                {
                    if (t.position.x > 0)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x > 0)
                        {
                            if (t.position.x > GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                            {
                                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x < 0)
                        {
                            if (t.position.x < GameMgr.Instance._WaveMgr.List_Enemy[i].m_Tf.position.x)
                            {
                                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                return;
                            }
                        }
                    }
                }
            }
            for (int i = 0; i < GameMgr.Instance._WaveMgr.List_Zombie.Count; i++)
            {
                if (GameMgr.Instance._WaveMgr.List_Zombie[i].obj.activeSelf && GameMgr.Instance._WaveMgr.List_Zombie[i].m_State != UnitState.Death)
                {
                    if (t.position.x > 0)
                    {
                        if (GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x > 0)
                        {
                            if (t.position.x > GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                            {
                                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x < 0)
                        {
                            if (t.position.x < GameMgr.Instance._WaveMgr.List_Zombie[i].m_Tf.position.x)
                            {
                                GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Repair);
                                return;
                            }
                        }
                    }
                }
            }


            // The flag must be set before the coroutine starts, because its loop reads it on the
            // first step.
            m_ButtonDown = true;
            m_GaugeUI.gameObject.SetActive(true);
            RepairUp();
            // Any earlier run is killed first, so only one coroutine ever fills the gauge.
            if (m_Corhandle.IsValid)
            {
                Timing.KillCoroutines(m_Corhandle);
                m_Corhandle = Timing.RunCoroutine(ButtonDownC());
            }
            else
            {
                m_Corhandle = Timing.RunCoroutine(ButtonDownC());
            }
        }
    }
    public void PointerUp()
    {
        m_ButtonDown = false;
        m_GaugeUI.Img_Gauge.fillAmount = 0;
        Timing.KillCoroutines(m_Corhandle);
        m_GaugeUI.gameObject.SetActive(false);
        m_BuildEffect.BoneDown(false);
        m_HammerEffect.HammerOff();
    }
    public void RepairUp()
    {
        m_BuildEffect.BoneUp();
        if (m_Wall != null)
        {
            m_HammerEffect.HammerActive(3);
        }
        else if (m_Building != null)
        {
            m_HammerEffect.HammerActive(m_Building.m_CardInfo.Effect_ValueD);
        }
    }
    public void GameOverSet()
    {
        m_GaugeUI.GameOverSet();
        Timing.KillCoroutines(m_Corhandle);
        this.gameObject.SetActive(false);
    }
}
