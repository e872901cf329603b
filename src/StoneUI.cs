/*
 * Runs a building's production cycle display. CoolTimeActive starts ObjActiveOnC, which adds
 * deltaTime to the building's m_SaveTime each frame until it reaches m_CheckTime minus
 * m_AdminTime; it then hides the gauge, shows the stone button and raises a building alarm.
 * Btn_StoneActive hides the stone and, after 0.2 seconds, shows the gauge and clears m_CorCheck so
 * that the same running loop counts again. While the building's m_CorCheck is true the loop waits,
 * and BuildingStop kills it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoneUI : MonoBehaviour
{
    [SerializeField]
    GameObject Obj_GaugeUI;

    [SerializeField]
    GameObject Obj_StoneUI;

    [SerializeField]
    public GaugeUI m_GaugeUI;

    [HideInInspector]
    public Building m_Building;

    [HideInInspector]
    public float m_AdminTime; //외부 강화 시간//건물파괴시 저장

    [HideInInspector]
    public float m_CheckTime; //생산주기(강화 시간 합)
                              //강화될경우 건물 생산주기 , 강화될경우 건물생산주기 -강화시간 >= 저장된시간 => 생산주기 끝

    private MEC.CoroutineHandle m_Corhandle;

    public void Btn_StoneActive()
    {
        GameMgr.Instance._AlarmMgr.AlarmDelete(m_Building);
        this.Obj_StoneUI.SetActive(false);
        MEC.Timing.RunCoroutine(Btn_StoneActiveC());
        GameMgr.Instance._SfxMgr.PlaySfx(51);
    }

    /// <summary>
    /// This does not restart ObjActiveOnC. It re-reads the cycle time and clears m_CorCheck so that
    /// the existing loop resumes.
    /// </summary>
    IEnumerator<float> Btn_StoneActiveC()
    {
        yield return MEC.Timing.WaitForSeconds(0.2f);

        m_CheckTime = m_Building.m_CheckTime;
        m_Building.m_CorCheck = false;
        m_GaugeUI.m_TocuhLock = false;
        this.m_GaugeUI.gameObject.SetActive(true);
    }

    public void BuildingStop()
    {
        // Kills the cycle loop, blocks gauge touches, and hides both the gauge and the stone.
        MEC.Timing.KillCoroutines(m_Corhandle);
        m_Building.m_CorCheck = true;
        m_GaugeUI.m_TocuhLock = true;
        this.m_GaugeUI.gameObject.SetActive(false);
        this.Obj_StoneUI.SetActive(false);
    }

    public void BuildRepair()
    {
        // Only shows the gauge and unlocks touch. It neither starts the loop nor changes
        // m_CorCheck.
        m_GaugeUI.m_TocuhLock = false;
        this.m_GaugeUI.gameObject.SetActive(true);
    }

    public void CoolTimeActive()
    {
        m_CheckTime = m_Building.m_CheckTime;
        m_Corhandle = MEC.Timing.RunCoroutine(ObjActiveOnC());
    }

    IEnumerator<float> ObjActiveOnC()
    {
        m_Building.m_SaveTime = 0;
        m_Building.m_CorCheck = false;
        while (true)
        {
            if (!(m_Building.m_CorCheck))
            {
                // The effective cycle is m_CheckTime − m_AdminTime. With 10 and 3, the cycle ends
                // after 7 seconds.
                if (m_CheckTime - m_AdminTime > m_Building.m_SaveTime)
                {
                    m_Building.m_SaveTime += Time.deltaTime;
                }

                else
                {
                    // The cycle completes only while the stone sprite is hidden. Otherwise the
                    // loop keeps waiting with the gauge full.
                    if (!m_Building.m_Stone.m_Spr.enabled)
                    {
                        m_GaugeUI.m_TocuhLock = true;
                        m_GaugeUI.gameObject.SetActive(false);

                        // m_AdminTime is reset so that the next cycle runs at full length.
                        m_AdminTime = 0;
                        m_Building.m_SaveTime = 0;
                        Obj_StoneUI.SetActive(true);

                        GameMgr.Instance._AlarmMgr.MakeBuildingAlarm(m_Building);
                        m_Building.m_CorCheck = true;
                    }
                }
                // Sends the fill fraction and the remaining time. With a cycle of 7 and 3.5 saved,
                // that gives 0.5 and 3.5.
                m_GaugeUI.GaugeUpdate(m_Building.m_SaveTime / (m_CheckTime - m_AdminTime), m_CheckTime - m_AdminTime - m_Building.m_SaveTime);
            }
            yield return 0f;
        }
    }

    public void GameOverSet()
    {
        BuildingStop();
        m_GaugeUI.GameOverSet();
        this.Obj_GaugeUI.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
