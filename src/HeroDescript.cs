/*
 * Shows a detail panel for one leader by copying texts from per-leader Text arrays into shared
 * panel fields, and draws that leader's progress from the saved score and level. SetLeader
 * rebuilds everything for one index, and Start and LanguageUpdate re-run it with the stored
 * m_Index to copy the texts again. HeroSelectBtn switches only to an unlocked leader and keeps
 * ChoiceLeader and this panel on the same index.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroDescript : MonoBehaviour
{
    public ChoiceLeader m_ChoiceLeader;

    public Text Txt_LeaderTitle;
    public Text Txt_CoolTime;
    public Text Txt_PassiveName;
    public Text Txt_PassiveCoolTime;
    public Text Txt_PassiveDescript;
    public Text Txt_ActiveName;
    public Text Txt_ActiveDescript;
    public Text Txt_LeaderInfo;
    public Text Txt_GaugeValue;
    public Image Img_Gauge;
    public Image[] Img_UnlockCards;

    public GameObject[] Obj_PassiveIcons;
    public GameObject[] Obj_ActiveIcons;

    public Text[] Txt_LeaderName;
    public Text[] Txt_LeaderActiveCoolTime;
    public Text[] Txt_LeaderPassive;
    public Text[] Txt_LeaderPassiveDescript;
    public Text[] Txt_LeaderPassiveCoolTime;
    public Text[] Txt_LeaderActiveName;
    public Text[] Txt_LeaderActiveDescript;
    public Text[] Txt_LeaderInfoDescript;

    /// <summary>
    /// Index of the shown leader; every per-leader array and the saved Score and Level_Hero lists
    /// are read at it.
    /// </summary>
    [HideInInspector]
    public int m_Index;

    MEC.CoroutineHandle _corhandle;
    private void Start()
    {
        LanguageUpdate();
    }
    public void LanguageUpdate()
    {
        SetLeader(m_Index);
    }
    public void SetLeader(int index)
    {
        m_Index = index;
        MEC.Timing.KillCoroutines(_corhandle);
        // Obj_ActiveIcons is indexed with the same i as Obj_PassiveIcons, so both arrays need the
        // same length.
        for (int i = 0; i < Obj_PassiveIcons.Length; i++)
        {
            Obj_PassiveIcons[i].SetActive(false);
            Obj_ActiveIcons[i].SetActive(false);
        }
        Obj_PassiveIcons[index].SetActive(true);
        Obj_ActiveIcons[index].SetActive(true);
        Txt_LeaderTitle.text = Txt_LeaderName[index].text;
        Txt_CoolTime.text = Txt_LeaderActiveCoolTime[index].text;

        Txt_PassiveName.text = Txt_LeaderPassive[index].text;
        Txt_PassiveDescript.text = Txt_LeaderPassiveDescript[index].text;
        Txt_PassiveCoolTime.text = Txt_LeaderPassiveCoolTime[index].text;
        Txt_ActiveName.text = Txt_LeaderActiveName[index].text;
        Txt_ActiveDescript.text = Txt_LeaderActiveDescript[index].text;
        Txt_LeaderInfo.text = Txt_LeaderInfoDescript[index].text;
        int CurScore = SaveData.Instance.m_SaveData.Score[index];
        int CurLevel = SaveData.Instance.m_SaveData.Level_Hero[index];
        // Level picks the gauge target and how many of the three unlock images stay enabled: level
        // 0 measures against 300 with all three, level 1 against 600 with the first off, higher
        // levels against 900 with the first two off and the third off too once score reaches 900.
        // For example score 450 at level 1 gives fillAmount 0.75 and "[ 450 / 600 ]".
        if (CurLevel == 0)
        {
            Img_UnlockCards[0].enabled = true;
            Img_UnlockCards[1].enabled = true;
            Img_UnlockCards[2].enabled = true;
            Img_Gauge.fillAmount = (float)CurScore / 300;
            Txt_GaugeValue.text = "[ " + CurScore + " / 300 ]";
        }
        else if (CurLevel == 1)
        {
            Img_UnlockCards[0].enabled = false;
            Img_UnlockCards[1].enabled = true;
            Img_UnlockCards[2].enabled = true;
            Img_Gauge.fillAmount = (float)CurScore / 600;
            Txt_GaugeValue.text = "[ " + CurScore + " / 600 ]";
        }
        else
        {
            if (CurScore < 900)
            {
                Img_UnlockCards[0].enabled = false;
                Img_UnlockCards[1].enabled = false;
                Img_UnlockCards[2].enabled = true;
            }
            else
            {
                Img_UnlockCards[0].enabled = false;
                Img_UnlockCards[1].enabled = false;
                Img_UnlockCards[2].enabled = false;
            }
            Img_Gauge.fillAmount = (float)CurScore / 900;
            Txt_GaugeValue.text = "[ " + CurScore + " / 900 ]";
        }
    }
    public void HeroSelectBtn(int index)
    {
        Mgr.Instance._SfxMgr.PlaySfx(Sfx_Infor.title_btn);
        // The click sound plays every time, but the switch only happens for a different index of
        // at most 3 whose box in ChoiceLeader is not showing its lock object.
        if (index != m_Index && index <= 3)
        {
            if (!m_ChoiceLeader.m_LeaderBox[index].Obj_Lock.activeSelf)
            {
                m_Index = index;
                m_ChoiceLeader.SetLeader(index);
                SetLeader(index);
            }
        }
    }
}
