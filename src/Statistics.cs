/*
 * Opening the panel shows the newest entry of SaveData's List_GameRecord, and PageBtn steps
 * through the list one entry at a time. Each change goes through RecordSet, which rebuilds the
 * text, card and advisor widgets from the chosen GameRecord. The only state is m_RecordIndex,
 * which is -1 when no runs are saved; RecordSet shows that as an empty page. Card data comes from
 * TitleDic's card lists and leader names from TitleMgr's hero panel, both reached through the Mgr
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title-scene records panel: one saved run at a time (leader, wave, score, play time, date,
/// cards, buildings, advisors) with page buttons, plus the achievement grid of Statis_Ach.
/// </summary>
public class Statistics : MonoBehaviour
{
    public GameObject Obj_Statistics;
    public Text Txt_Record;
    public Text Txt_Building;
    public Text Txt_Page;
    public Card[] m_Card;
    public AdvisorIcon[] m_AdvisorIcon;

    /// <summary>
    /// Index into List_GameRecord of the run on show; the newest run is Count - 1.
    /// </summary>
    int m_RecordIndex;

    private void Awake()
    {
        Mgr.Instance._statistics = this;
    }

    private void Update()
    {
        // Escape closes the panel only while it is open, so the close sound does not play while
        // the panel is hidden.
        if (Input.GetKeyDown(KeyCode.Escape) && Obj_Statistics.activeSelf)
        {
            CloseBtn();
        }
    }

    /// <summary>
    /// Opens on the latest run.
    /// </summary>
    public void StatisticsOpen()
    {
        Obj_Statistics.SetActive(true);
        // With no saved runs this is -1, which RecordSet turns into the empty "0 / 0" page.
        m_RecordIndex = SaveData.Instance.m_SaveData.List_GameRecord.Count - 1;
        RecordSet();
        // _statis_Ach is set only by Statis_Ach.Awake, so it is null when the scene has no
        // achievement grid; then only the run record is drawn.
        if (Mgr.Instance._statis_Ach != null)
        {
            Mgr.Instance._statis_Ach.AchSet();
        }
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGalleryON);
    }

    public void CloseBtn()
    {
        Obj_Statistics.SetActive(false);
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGalleryOFF);
    }

    /// <summary>
    /// -1 shows the older run, 1 the newer one.
    /// </summary>
    public void PageBtn(int dir)
    {
        int count = SaveData.Instance.m_SaveData.List_GameRecord.Count;
        // Clamped to both ends. With 3 runs at index 2, dir 1 gives 2 again and the method returns
        // below. With no runs the upper bound is -1, and RecordSet's own range check still shows
        // the empty page whatever index results.
        int index = Mathf.Clamp(m_RecordIndex + dir, 0, count - 1);
        // Returning here keeps the page sound from playing when the button is pressed at either
        // end.
        if (index == m_RecordIndex) return;
        m_RecordIndex = index;
        RecordSet();
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_OpenGallery);
    }

    void RecordSet()
    {
        List<GameRecord> records = SaveData.Instance.m_SaveData.List_GameRecord;
        // An out-of-range index gives null, and each section below handles null by showing an
        // empty text or hiding the widget.
        GameRecord gr = (m_RecordIndex >= 0 && m_RecordIndex < records.Count) ? records[m_RecordIndex] : null;
        // The page number is 1-based: index 0 of 5 runs shows "1 / 5".
        Txt_Page.text = gr == null ? "0 / 0" : (m_RecordIndex + 1) + " / " + records.Count;

        if (gr == null)
        {
            Txt_Record.text = "-";
            Txt_Building.text = string.Empty;
        }
        else
        {
            // PlayTime is truncated to whole seconds; for example, 125.7 becomes 125 and is shown
            // as "2:05".
            int sec = (int)gr.PlayTime;
            Txt_Record.text = LeaderName(gr.PlayerNum) + (gr.Clear ? " (Clear)" : string.Empty)
                + "\nWave " + gr.WaveNum
                + "\nScore " + gr.Score
                + "\nTime " + (sec / 60) + ":" + (sec % 60).ToString("00")
                + "\nGold " + gr.Gold
                + "\nPop " + gr.CurPop + "/" + gr.MaxPop
                + "\n" + gr.Year + "." + gr.Month.ToString("00") + "." + gr.Day.ToString("00")
                + " " + gr.Hour.ToString("00") + ":" + gr.Minute.ToString("00");

            string build = string.Empty;
            for (int i = 0; i < gr.List_Building.Count; i++)
            {
                BuildRecord br = gr.List_Building[i];
                build += br.Name + " Lv." + br.Level + " (" + br.Gold + "G)\n";
            }
            Txt_Building.text = build;
        }

        // When _titledic is null, the loop leaves found false, so every card slot is hidden.
        TitleDic dic = Mgr.Instance._titledic;
        for (int i = 0; i < m_Card.Length; i++)
        {
            CardInfo info = new CardInfo();
            bool found = false;
            bool upgrade = false;
            // Card slot i shows the i-th card record; slots past the record's card count are
            // hidden.
            if (gr != null && dic != null && i < gr.List_Card.Count)
            {
                CardRecord cr = gr.List_Card[i];
                upgrade = cr.ATT_Upgrade;
                // ATT_Upgrade picks the upgraded or the base card table, and ATT_Index indexes
                // into it. An index outside that table hides the slot rather than throwing.
                List<CardInfo> list = upgrade ? dic.List_CardUpDB : dic.List_CardDB;
                if (cr.ATT_Index >= 0 && cr.ATT_Index < list.Count)
                {
                    info = list[cr.ATT_Index];
                    found = true;
                }
            }
            // Every slot's active state is set on each redraw, so a slot filled on an earlier page
            // is hidden when this page has no card for it.
            m_Card[i].gameObject.SetActive(found);
            if (found)
            {
                m_Card[i].SetInfo_ForStatis(info, upgrade);
            }
        }

        for (int i = 0; i < m_AdvisorIcon.Length; i++)
        {
            if (gr != null && i < gr.List_Advisor.Count)
            {
                // The record stores advisors as ints, which are cast to Advisor here; slots past
                // the record's advisor count are deactivated in the else branch.
                m_AdvisorIcon[i].StatisIconSet((Advisor)gr.List_Advisor[i]);
            }
            else
            {
                m_AdvisorIcon[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The leader's name as the title's hero panel shows it, else the enum name.
    /// </summary>
    string LeaderName(int num)
    {
        TitleMgr title = Mgr.Instance._TitleMgr;
        // Falls back to the enum name when the title manager, its hero panel or a name text for
        // num is missing; for example, num 2 with no panel gives "Builder".
        if (title != null && title.m_HeroDescript != null && num >= 0 && num < title.m_HeroDescript.Txt_LeaderName.Length)
        {
            return title.m_HeroDescript.Txt_LeaderName[num].text;
        }
        return ((LeaderKind)num).ToString();
    }
}
