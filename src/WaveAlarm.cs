/*
 * Drives one incoming-wave alarm icon. AlarmSet fills the title, resets the gauge and builds a
 * per-enemy count list for the hover panel from the wave's enemy indices. The caller then feeds
 * AlarmUpdate the remaining seconds and a progress fraction each tick, which rotates the pivot and
 * fills the gauge, hiding the alarm at full or at zero. Hovering shows the panel only while both
 * the wave manager's flag and this alarm's flag are set, and a click scrolls the screen toward
 * this alarm's side.
 */
using MEC;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WaveAlarm : MonoBehaviour
{
    [SerializeField]
    private bool m_Right;
    [SerializeField]
    public GameObject m_WaveInfo;
    [SerializeField]
    public GameObject Obj_IconEffect;
    [SerializeField]
    public Transform Tf_Pivot;
    [SerializeField]
    public Text Txt_WaveTitle, Txt_WaveInfo, Txt_WaveTime;
    [SerializeField]
    public Image Img_Gauge;
    [SerializeField]
    private Animator Ani_GaugeLine;
    [HideInInspector]
    public float m_ParentTime;

    private CoroutineHandle m_Corhandle;
    private bool m_AlarmInfo;
    private GameObject m_obj;
    private int m_Second;
    /// <summary>
    /// One count for each enemy value from 1 to 36.
    /// </summary>
    private int[] M_num = new int[36];

    public void AlarmSet(int waveIndex, bool elite, List<int> _list)
    {
        // Once the game is over the alarm is left unchanged.
        if (GameMgr.Instance._EventMgr.m_GameOver) return;

        m_AlarmInfo = true;
        Obj_IconEffect.SetActive(elite);
        Img_Gauge.fillAmount = 0;
        m_WaveInfo.SetActive(false);

        if (m_obj == null) m_obj = gameObject;
        Txt_WaveTitle.text = "WAVE " + waveIndex;
        // Shown until hovering writes m_Second into the time text.
        Txt_WaveTime.text = "30";

        // Counts are cleared first because the array is reused between waves.
        for (int i = 0; i < M_num.Length; ++i)
        {
            M_num[i] = 0;
        }

        // Each value v from 1 to 36 increments M_num[v-1], and other values are ignored. For the
        // list 3, 3, 7 this gives M_num[2] = 2 and M_num[6] = 1.
        for (int i = 0; i < _list.Count; ++i)
        {
            if (_list[i] == 1) ++M_num[0];
            else if (_list[i] == 2) ++M_num[1];
            else if (_list[i] == 3) ++M_num[2];
            else if (_list[i] == 4) ++M_num[3];
            else if (_list[i] == 5) ++M_num[4];
            else if (_list[i] == 6) ++M_num[5];
            else if (_list[i] == 7) ++M_num[6];
            else if (_list[i] == 8) ++M_num[7];
            else if (_list[i] == 9) ++M_num[8];
            else if (_list[i] == 10) ++M_num[9];
            else if (_list[i] == 11) ++M_num[10];
            else if (_list[i] == 12) ++M_num[11];
            else if (_list[i] == 13) ++M_num[12];
            else if (_list[i] == 14) ++M_num[13];
            else if (_list[i] == 15) ++M_num[14];
            else if (_list[i] == 16) ++M_num[15];
            else if (_list[i] == 17) ++M_num[16];
            else if (_list[i] == 18) ++M_num[17];
            else if (_list[i] == 19) ++M_num[18];
            else if (_list[i] == 20) ++M_num[19];
            else if (_list[i] == 21) ++M_num[20];
            else if (_list[i] == 22) ++M_num[21];
            else if (_list[i] == 23) ++M_num[22];
            else if (_list[i] == 24) ++M_num[23];
            else if (_list[i] == 25) ++M_num[24];
            else if (_list[i] == 26) ++M_num[25];
            else if (_list[i] == 27) ++M_num[26];
            else if (_list[i] == 28) ++M_num[27];
            else if (_list[i] == 29) ++M_num[28];
            else if (_list[i] == 30) ++M_num[29];
            else if (_list[i] == 31) ++M_num[30];
            else if (_list[i] == 32) ++M_num[31];
            else if (_list[i] == 33) ++M_num[32];
            else if (_list[i] == 34) ++M_num[33];
            else if (_list[i] == 35) ++M_num[34];
            else if (_list[i] == 36) ++M_num[35];
        }

        StringBuilder _sb = new StringBuilder(string.Empty);
        int _language = SaveData.Instance.m_SaveData.LanguageIndex;

        for (int i = 0; i < M_num.Length; ++i)
        {
            if (M_num[i] > 0)
            {
                // Entry i of the enemy sheet for the saved language supplies the name, giving one
                // line of name x count per enemy type present.
                _sb.Append(GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[_language].list[i].Name + " x " + M_num[i] + "\n");
            }
        }

        Txt_WaveInfo.text = _sb.ToString();
    }

    /// <summary>
    /// Requires AlarmSet to have run first, since m_obj is only assigned there. A per of 0.25 shows
    /// a quarter gauge with the pivot turned -90 degrees.
    /// </summary>
    public void AlarmUpdate(int second, float per)
    {
        if (per > 0)
        {
            if (!m_obj.activeSelf) m_obj.SetActive(true);
            m_Second = second;
            Tf_Pivot.localRotation = Quaternion.Euler(new Vector3(0, 0, -per * 360));
            Img_Gauge.fillAmount = per;

            // Unity clamps fillAmount to the range 0 to 1, so any per of 1 or more also ends the
            // alarm.
            if (Img_Gauge.fillAmount == 1)
            {
                AlarmOff();
            }
        }
        else
        {
            if (m_obj.activeSelf) AlarmOff();
        }
    }

    private void OnMouseEnter()
    {
        if (GameMgr.Instance._WaveMgr.m_AlarmInfo && m_AlarmInfo)
        {
            Txt_WaveTime.text = m_Second.ToString();
            m_WaveInfo.SetActive(true);
        }
    }

    /// <summary>
    /// Ignored while time is paused or during the tutorial action check; m_Right picks the scroll
    /// direction.
    /// </summary>
    private void OnMouseUp()
    {
        if (Time.timeScale != 0 && !GameMgr.Instance._TutorialMgr.m_STutoActCheck)
            GameMgr.Instance._ScreenScroll.AlarmMove(m_Right);
    }

    private void OnMouseOver()
    {
        if (GameMgr.Instance._WaveMgr.m_AlarmInfo && m_AlarmInfo)
        {
            Txt_WaveTime.text = m_Second.ToString();
        }
    }

    private void OnMouseExit()
    {
        if (GameMgr.Instance._WaveMgr.m_AlarmInfo && m_AlarmInfo)
        {
            m_WaveInfo.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing m_AlarmInfo stops the hover handlers from reopening the panel.
    /// </summary>
    public void AlarmOff()
    {
        m_AlarmInfo = false;
        Timing.KillCoroutines(m_Corhandle);
        gameObject.SetActive(false);
        m_WaveInfo.SetActive(false);
        Img_Gauge.fillAmount = 0f;
    }

    /// <summary>
    /// Hides the alarm without resetting the gauge or the info flag; AlarmSet resets both on its
    /// next use.
    /// </summary>
    public void GameOverSet()
    {
        Timing.KillCoroutines(m_Corhandle);
        m_WaveInfo.SetActive(false);
        gameObject.SetActive(false);
    }
}
