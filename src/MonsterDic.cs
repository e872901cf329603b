/*
 * Drives the monster dictionary panel. Awake registers the panel in Mgr, copies the first 29
 * enemies into a list, sets each box's lock from save data, and shows page one. MonsterDicBtn
 * opens the panel, hides the adviser dictionary and reads the current language. MonsterBoxClick
 * then fills the right page from that language's sheet. m_CurIndex holds the monster on display
 * and is reset to -1 on opening, so the next click always redraws.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterDic : MonoBehaviour
{
    /// <summary>
    /// When true, every box is shown unlocked regardless of save data.
    /// </summary>
    public bool m_UnLock;
    public GameObject Obj_MonsterDic, Obj_RightPage;
    public Enemy_DB3 m_EnemyDB;

    public MonsterBoxUI[] m_MonsterBox;
    public GameObject[] Obj_RightBox;
    public Text Txt_Name, Txt_Skill, Txt_Descript, Txt_Atk, Txt_HP, Txt_Gold;

    /// <summary>
    /// Set only in MonsterDicBtn; MonsterBoxClick reads it to choose the language sheet.
    /// </summary>
    private int m_LanIdx;
    private List<EnemyInfo> list_EnemyInfo = new List<EnemyInfo>();

    private int m_CurIndex = -1;

    private void Awake()
    {
        Mgr.Instance._mondic = this;

        MakeEnemyDBList();

        PageBtn(1);
    }

    public void PageBtn(int num)
    {
        for(int i = 0; i < m_MonsterBox.Length; i++)
        {
            m_MonsterBox[i].gameObject.SetActive(false);
        }

        // Pages are 1-based with 12 boxes each; page 2 shows boxes 12 to 23, cut short by the box
        // count.
        for(int i = (num-1) * 12; i < m_MonsterBox.Length && i < (num * 12); i++)
        {
            m_MonsterBox[i].gameObject.SetActive(true);
        }
    }

    public void MonsterDicBtn()
    {
        Mgr.Instance._Adviserdic.Obj_AdviserDic.SetActive(false);
        m_LanIdx = SaveData.Instance.m_SaveData.LanguageIndex;
        m_CurIndex = -1;
        for (int i = 0; i < m_MonsterBox.Length; i++)
        {
            m_MonsterBox[i].Obj_Outline.SetActive(false);
            
        }

        Obj_MonsterDic.SetActive(true);
        Obj_RightPage.SetActive(false);
    }

    public void MonsterBoxClick(int index)
    {
        // index is a zero-based sheet row, since MonsterBoxUI passes m_UnitKind - 1; clicking the
        // monster already shown does nothing.
        if(m_CurIndex != index)
        {
            Obj_RightPage.SetActive(true);
            m_CurIndex = index;
            // Every right box and outline is cleared; the clicked box turns its own back on
            // afterwards.
            for (int i = 0; i < Obj_RightBox.Length; i++)
            {
                Obj_RightBox[i].SetActive(false);
            }

            for (int i = 0; i < m_MonsterBox.Length; i++)
            {
                m_MonsterBox[i].Obj_Outline.SetActive(false);
            }

            Txt_Name.text = m_EnemyDB.sheets[m_LanIdx].list[index].Name;

            Txt_Skill.text = m_EnemyDB.sheets[m_LanIdx].list[index].Skill;

            Txt_Descript.text = m_EnemyDB.sheets[m_LanIdx].list[index].Description;

            Txt_Atk.text = m_EnemyDB.sheets[m_LanIdx].list[index].AttackDamage.ToString();
            Txt_HP.text = m_EnemyDB.sheets[m_LanIdx].list[index].HitPoint.ToString();
            Txt_Gold.text = m_EnemyDB.sheets[m_LanIdx].list[index].Reward.ToString();



        }
    }

    public void MakeEnemyDBList()
    {
        // 일단 적 정보를 리스트에 넣는다
        for(int i = 0; i < 29; i++)
        {
            // EnemyInfo is filled field by field on an unassigned local, so it is a struct and
            // each Add stores its own copy; rows come from sheet 0 whatever the language.
            EnemyInfo _EnemyInfo;
            _EnemyInfo.Name = m_EnemyDB.sheets[0].list[i].Name;

            _EnemyInfo.HP = m_EnemyDB.sheets[0].list[i].HitPoint;
            _EnemyInfo.Atk = m_EnemyDB.sheets[0].list[i].AttackDamage;
            _EnemyInfo.Gold = m_EnemyDB.sheets[0].list[i].Reward;

            _EnemyInfo.Skill = m_EnemyDB.sheets[0].list[i].Skill;
            _EnemyInfo.Descript = m_EnemyDB.sheets[0].list[i].Description;
            _EnemyInfo.MoveSpeed = m_EnemyDB.sheets[0].list[i].MovementSpeed;

            list_EnemyInfo.Add(_EnemyInfo);
        }

        // 몬스터 도감 박스 UI 설정
        for(int i = 0; i < m_MonsterBox.Length; i++)
        {
            if(!m_UnLock)
            {
                // m_UnitKind is 1-based, so kind 1 reads EnemyLock[0]; a true flag locks the box.
                if(SaveData.Instance.m_SaveData.EnemyLock[m_MonsterBox[i].m_UnitKind-1])
                {
                    m_MonsterBox[i].SetLock(true);
                }
                else
                {
                    m_MonsterBox[i].SetLock(false);
                }
            }
            else
            {
                m_MonsterBox[i].SetLock(false);
            }
        }
    }
}
