/*
 * Builds an adviser encyclopedia page from the Advisor_DB3 sheet for the saved language. Awake
 * sorts entries into five category lists. CategoryBtn and PageBtn fill a fixed set of icons with
 * one page of a category, and RightPageSet shows the clicked adviser's name and description.
 * Descriptions pass through ColorSetting, which replaces bracketed placeholders with the adviser's
 * effect values wrapped in color tags. The adviser index, category and page are shared state
 * between these calls, and m_PageNum is reset to -1 whenever a page must be redrawn even if its
 * number is unchanged.
 */
using MEC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class AdviserDic : MonoBehaviour
{
    public Advisor_DB3 m_AdvisorDB;
    [SerializeField]
    private GameObject Obj_RightPage;
    public GameObject Obj_AdviserDic;
    public Text Txt_AdName, Txt_AdDescript;
    public Image Img_AdSelect;

    public AdviserDicIcon[] m_AdIcons;
    public PageBtn[] m_PageBtn;

    /// <summary>
    /// m_AdIndex picks the entry in the all-advisers list that RightPageSet shows and ValueCheck
    /// reads; m_PageNum is -1 while no page is drawn.
    /// </summary>
    private int m_AdIndex, m_CategoryIndex, m_PageNum;
    private Color32 col_Yellow = new Color32(255, 200, 50, 255);
    private Color col_White = new Color(1, 1, 1, 1);

    /// <summary>
    /// Index 0 holds every adviser; indexes 1 to 4 hold advisers by their Type value.
    /// </summary>
    private List<Advisor_DB3.Param>[] List_TypeAdviser = new List<Advisor_DB3.Param>[5];

    private void Awake()
    {
        Mgr.Instance._Adviserdic = this;
        int TempLanIdx = SaveData.Instance.m_SaveData.LanguageIndex;

        // 타입 별로 리스트공간 생성
        for(int i = 0; i < 5; i++)
        {
            List_TypeAdviser[i] = new List<Advisor_DB3.Param>();
        }

        // Reads exactly the first 56 rows, so the sheet needs at least that many, and each Type
        // must be 0 to 4 or the list lookup throws. Every row goes to list 0 as well as to its
        // Type's list.
        for (int i = 0; i < 56; i++)
        {
            List_TypeAdviser[m_AdvisorDB.sheets[TempLanIdx].list[i].Type].Add(m_AdvisorDB.sheets[TempLanIdx].list[i]);
            List_TypeAdviser[0].Add(m_AdvisorDB.sheets[TempLanIdx].list[i]);
        }
    }

    public void TabBtn()
    {
        // -1 forces the PageBtn(0) reached through CategoryBtn to redraw, since PageBtn ignores a
        // request for the page already shown.
        m_PageNum = -1;
        Mgr.Instance._mondic.Obj_MonsterDic.SetActive(false);
        Obj_AdviserDic.SetActive(true);
        Obj_RightPage.SetActive(false);
        CategoryBtn(0);
    }
    public void CategoryBtn(int num)
    {
        m_CategoryIndex = num;
        m_PageNum = -1;
        PageBtn(0);
    }

    public void PageBtn(int num)
    {
        if(m_PageNum != num)
        {
            Mgr.Instance._SfxMgr.PlaySfx(9);
            m_PageNum = num;
            m_PageBtn[num].Txt_Num.color = col_Yellow;
            for(int i = 0; i < m_PageBtn.Length; i++)
            {
                if(i != num)
                {
                    m_PageBtn[i].Txt_Num.color = col_White;
                }
            }

            for(int i = 0; i < m_PageBtn.Length; i++)
            {
                m_PageBtn[i].gameObject.SetActive(false);
            }

            // Shows Count / icons + 1 page buttons, capped by the buttons available; with 20
            // advisers and 8 icons that is 20 / 8 + 1 = 3.
            for(int i = 0; i < m_PageBtn.Length && i < List_TypeAdviser[m_CategoryIndex].Count / m_AdIcons.Length + 1; i++)
            {
                m_PageBtn[i].gameObject.SetActive(true);
            }

            for(int i = 0; i < m_AdIcons.Length; i++)
            {
                m_AdIcons[i].gameObject.SetActive(false);
            }

            // Fills the slice from num * icons up to the next page or the end of the list. With 8
            // icons, page 1 and 11 advisers, indexes 8 to 10 go to slots 0 to 2 via i % icons, and
            // the remaining slots stay hidden.
            for(int i = num * m_AdIcons.Length; i < List_TypeAdviser[m_CategoryIndex].Count && i - (m_AdIcons.Length * num) < m_AdIcons.Length; i++)
            {
                m_AdIcons[i % m_AdIcons.Length].SetInfo(List_TypeAdviser[m_CategoryIndex][i].Index);
            }
        }
        
    }

    public void RightPageSet(int num, Sprite spr)
    {
        if (!Obj_RightPage.activeSelf)
        {
            Obj_RightPage.SetActive(true);
        }
        Img_AdSelect.sprite = spr;
        m_AdIndex = num;
        // m_AdIndex is set before ColorSetting runs because ValueCheck reads it for the effect
        // values.
        Txt_AdName.text = List_TypeAdviser[0][m_AdIndex].Name;

        Txt_AdDescript.text = ColorSetting(List_TypeAdviser[0][m_AdIndex].Description, Defines.TextColor_Blue);

    }

    // 효과 수치 색 입히는 함수
    public string ColorSetting(string script, string _color)
    {
        // Copies the text character by character; at '[' it reads the next letter as the value key
        // and skips the whole placeholder. Example: with EffectValueA 15, "[A]%" becomes the color
        // tag + "15%" + the end tag.
        StringBuilder stbuilder = new StringBuilder();

        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals("["))
            {
                    
                // The '%' check puts the percent sign inside the colored span; i += 3 plus the
                // loop step skips the four characters "[A]%".
                if (script.Length > i +3 && script[i+3].ToString().Equals("%"))
                {
                    stbuilder.Append(_color + ValueCheck(script[i+1].ToString()) + "%" + Defines.TextColor_End);
                    i += 3;
                }
                else
                {
                    // Without '%', i += 2 plus the loop step skips "[A]", taking the closing
                    // bracket to sit two places after '['.
                    stbuilder.Append(_color + ValueCheck(script[i+1].ToString()) + Defines.TextColor_End);
                    i += 2;
                }

            }
            else
            {
                stbuilder.Append(script[i]);
                
            }
        }
        return stbuilder.ToString();
    }

    /// <summary>
    /// Maps "A" and "B" to the current adviser's two effect values; any other key yields 0.
    /// </summary>
    public int ValueCheck(string a)
    {
        if(a.Equals("A"))
        {
            return List_TypeAdviser[0][m_AdIndex].EffectValueA;
        }
        else if (a.Equals("B"))
        {
            return List_TypeAdviser[0][m_AdIndex].EffectValueB;
        }
        return 0;
    }
}
