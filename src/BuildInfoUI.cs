/*
 * Shows a building's info panel. BuildInfoInit binds a building, places the panel and hides it.
 * BuildInfoUpdate refreshes the title and description from the building's card info after
 * ValueUpdate recomputes Effect_ValueA. When m_CheckTime differs from m_CheckTimeBackUp, the
 * description is rendered with the current check time by briefly writing it into the card info and
 * restoring the original afterwards. TouchOn and TouchOff show and hide the panel, while
 * BuildDestroy and BuildRepair toggle the red state label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildInfoUI : MonoBehaviour
{
    public Text Txt_Title;
    public Text Txt_Enable;
    public Text Txt_Descript;

    private Transform Tf;

    [HideInInspector]
    public int m_Level;
    [HideInInspector]
    public Building m_Building;

    /// <summary>
    /// Sets world x first, then overrides local y to -205, so the panel follows the given x while
    /// keeping a fixed height inside its parent.
    /// </summary>
    public void BuildInfoInit(Building _building, float x)                  
    {
        m_Building = _building;
        m_Level = 1;
        m_Building.m_CardInfo.Level = m_Level;
        if (Tf == null) Tf = transform;

        Txt_Enable.enabled = false;
        Tf.position = new Vector3(x, Tf.position.y, 0);
        Tf.localPosition = new Vector3(Tf.localPosition.x, -205, 0);
        BuildInfoUpdate();
        gameObject.SetActive(false);
    }

    public void BuildInfoUpdate()
    {
        // The card info's Level is overwritten from m_Level on every refresh.
        m_Building.m_CardInfo.Level = m_Level;
        Txt_Title.text = m_Building.m_CardInfo.Name;
        ValueUpdate();

        if (m_Building.m_BuildIndex == 39)
        {
            if (m_Building.m_CheckTimeBackUp == m_Building.m_CheckTime)
            {
                Txt_Descript.text = m_Building.m_CardInfo.DescriptSetting();
            }
            else
            {
                // Index 39 swaps in the float value; other buildings use the integer value, so a
                // check time of 7.9 shows as 7. The stored value is put back right after
                // formatting, so later reads of the shared card info see the original.
                float nums = m_Building.m_CardInfo.Effect_ValueF;
                m_Building.m_CardInfo.Effect_ValueF = m_Building.m_CheckTime;
                Txt_Descript.text = m_Building.m_CardInfo.FloatColorSetting(m_Building.m_CardInfo.Description, "F", TextColor.Green);
                m_Building.m_CardInfo.Effect_ValueF = nums;
            }
        }
        else
        {
            if (m_Building.m_CheckTimeBackUp == m_Building.m_CheckTime)
            {
                Txt_Descript.text = m_Building.m_CardInfo.DescriptSetting().Replace("\\n", "\n");
            }
            else
            {
                int nums = m_Building.m_CardInfo.Effect_ValueC;                                                //Effect_ValueC = time
                m_Building.m_CardInfo.Effect_ValueC = (int)m_Building.m_CheckTime;
                Txt_Descript.text = m_Building.m_CardInfo.ColorSetting(m_Building.m_CardInfo.Description, "C", TextColor.Green).Replace("\\n", "\n");
                m_Building.m_CardInfo.Effect_ValueC = nums;
            }
        }
    }

    /// <summary>
    /// Rebuilds Effect_ValueA from the base or upgraded card database each time instead of
    /// adjusting the current value, so repeated calls do not compound.
    /// </summary>
    public void ValueUpdate()
    {
        if (m_Building.m_CardInfo.Index == 17)      // 곡식창고
        {
            if (m_Building.m_CardInfo.Upgrade)
            {
                // With no granary in the list the multiplier is 1; otherwise it comes from
                // GetListValue, so a base of 5 and a value of 3 give 15.
                int _count = GameMgr.Instance._BuildingMgr.List_Granary.Count == 0 ? 1 : GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Granary);
                m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardUpDB[17].Effect_ValueA * _count;
            }
            else
            {
                int _count = GameMgr.Instance._BuildingMgr.List_Granary.Count == 0 ? 1 : GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Granary);
                m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardDB[17].Effect_ValueA * _count;
            }
        }

        if (m_Building.m_CardInfo.Index == 14 || m_Building.m_CardInfo.Index == 39 || m_Building.m_CardInfo.Index == 118 || m_Building.m_CardInfo.Index == 119)
        {
            // With the Tactician advisor these four indices get twice the database value.
            if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Tactician))
            {
                if (m_Building.m_CardInfo.Upgrade)
                {
                    m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardUpDB[m_Building.m_CardInfo.Index].Effect_ValueA * 2;
                }
                else
                {
                    m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardDB[m_Building.m_CardInfo.Index].Effect_ValueA * 2;
                }
            }
            else
            {
                if (m_Building.m_CardInfo.Upgrade)
                {
                    m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardUpDB[m_Building.m_CardInfo.Index].Effect_ValueA;
                }
                else
                {
                    m_Building.m_CardInfo.Effect_ValueA = GameMgr.Instance._DeckMgr.List_CardDB[m_Building.m_CardInfo.Index].Effect_ValueA;
                }
            }
        }
    }

    public void BuildDestroy()
    {
        Txt_Enable.enabled = true;
        Txt_Enable.color = Collector.m_Col_Red;
    }

    public void BuildRepair()
    {
        Txt_Enable.enabled = false;
    }

    public void TouchOn()
    {
        // Opens only when it is hidden, no attack or MingingCheck mode is active, and UI
        // interaction is enabled.
        if (!gameObject.activeSelf && !GameMgr.Instance._CursorMgr.AttackCheck() && !GameMgr.Instance._CursorMgr.MingingCheck() && GameMgr.Instance.UI_Interaction)
        {
            gameObject.SetActive(true);
        }
    }

    public void TouchOff()
    {
        gameObject.SetActive(false);
    }
}
