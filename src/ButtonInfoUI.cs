/*
 * An advisor choice button: Awake caches its transform and 2D collider and enables the collider,
 * and InfoSet then fills the icon, title and description from the advisor database row at m_index.
 * The description is stored with markup in which a one-letter key, A or B, stands for EffectValueA
 * or EffectValueB. The ColorSetting overloads and DescriptSetting rewrite that markup, getting
 * each value through ValueCheck. Hovering shows the info panel, BoxOff disables the collider and
 * hides the panel, and AdvisorBtn notifies the reward UI and then grants the advisor whose enum
 * value equals m_index.
 */
using System; 
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class ButtonInfoUI : MonoBehaviour
{
    [SerializeField]
    public Image Img_Icon;
    [SerializeField]
    public GameObject Obj_ButtonInfo;
    [SerializeField]
    public Text Txt_Title;
    [SerializeField]
    public Text Txt_Descript;
    [HideInInspector]
    public BoxCollider2D m_BoxCol;
    [HideInInspector]
    public Transform Tf;
    [HideInInspector]
    public int m_index;
    string m_descript;

    void Awake()
    {
        Tf = transform;
        m_BoxCol = GetComponent<BoxCollider2D>();
        // The collider starts enabled, so the mouse callbacks can fire and BoxCheck reports true
        // until BoxOff runs.
        BoxOn();
    }

    /// <summary>
    /// m_index must be set before this call, because it selects both the sprite path and the
    /// database row.
    /// </summary>
    public void InfoSet()
    {
        Log_Controller.Log(m_index.ToString());
        Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Advisor/Adviser_" + m_index);
        // The title and description come from the sheet for the saved language, while ValueCheck
        // always reads its effect values from sheet 0.
        int dbIndex = SaveData.Instance.m_SaveData.LanguageIndex;
        Txt_Title.text = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[dbIndex].list[m_index].Name;
        // The raw text, markup included, is kept because DescriptSetting parses m_descript again
        // later; before InfoSet runs it is null.
        m_descript =  GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[dbIndex].list[m_index].Description;

        Txt_Descript.text = ColorSetting(m_descript, Defines.TextColor_Blue);
    }

    public void AdvisorBtn()
    {
        GameMgr.Instance._RewardUI.AdvisorBtn();
        // The cast assumes that the Advisor enum values line up with the database row indices.
        GameMgr.Instance._AdvisorUI.GetAdvisor((Advisor)m_index);
    }

    public void BoxOff()
    {
        // The panel is hidden here as well as the collider being disabled, so it does not stay
        // open after the button is switched off.
        m_BoxCol.enabled = false;
        Obj_ButtonInfo.SetActive(false);
    }
    public void BoxOn()
    {
        m_BoxCol.enabled = true;
    }
    public bool BoxCheck()
    {
        // Fetches the collider if Awake has not cached it yet.
        if (m_BoxCol == null)
        {
            m_BoxCol = GetComponent<BoxCollider2D>();
        }
        return m_BoxCol.enabled;
    }
    void OnMouseOver()
    {
        Obj_ButtonInfo.SetActive(true);
    }
    private void OnMouseExit()
    {
        Obj_ButtonInfo.SetActive(false);
    }
    /// <summary>
    /// Public counterparts of the mouse callbacks, with the same effect on the panel.
    /// </summary>
    public void PointerEnter()
    {
        Obj_ButtonInfo.SetActive(true);
    }
    public void PointerExit()
    {
        Obj_ButtonInfo.SetActive(false);
    }

    /// <summary>
    /// Replaces each bracketed key with its plain value; with EffectValueA = 20, "Gain [A]% gold"
    /// becomes "Gain 20% gold".
    /// </summary>
    public string DescriptSetting()
    {
        var splitScript = new StringBuilder();

        for (int i = 0; i < m_descript.Length; i++)
        {
            if (m_descript[i].ToString().Equals("["))
            {
                splitScript.Append(ValueCheck(m_descript[i + 1].ToString()).ToString());
                // The increment of 2 lands on "]", and the loop's own increment then steps past
                // it.
                i += 2;
            }
            else
            {
                splitScript.Append(m_descript[i]);
            }
        }
        return splitScript.ToString();
    }

    /// <summary>
    /// Like DescriptSetting, but it wraps each value in _color and the end tag; for "[B]%" with B =
    /// 5 it yields _color + "5%" + end tag.
    /// </summary>
    public string ColorSetting(string script, string _color)
    {
        var splitScript = new StringBuilder(); 

        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals("["))
            {                
                // The length check keeps the read of i + 3 inside the string; when "%" is present,
                // i += 3 also consumes it so it is not appended twice.
                if (script.Length > i + 3)
                {
                    if (script[i + 3].ToString().Equals("%"))
                    {
                        splitScript.Append(_color + ValueCheck(script[i + 1].ToString()).ToString() + "%" + Defines.TextColor_End);
                        i += 3;
                        continue;
                    }
                }
                splitScript.Append(_color + ValueCheck(script[i + 1].ToString()).ToString() + Defines.TextColor_End);
                i += 2;
            }
            else
            {
                splitScript.Append(script[i]);
            }
        }
        return splitScript.ToString();
    }    
    /// <summary>
    /// Here the key character itself marks a value, and "[", "]" and "%" are all dropped from the
    /// output. For "[A]%" with index "A", Blue and A = 10, the output is the blue tag + "10%" + end
    /// tag.
    /// </summary>
    public string ColorSetting(string script, string index ,TextColor _color)
    {
        var splitScript = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals(index))
            {
                // The Green branch never re-adds "%", and the literal "%" is skipped below, so a
                // percent sign after a green value is lost.
                if (_color.Equals(TextColor.Green))
                {
                    splitScript.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()).ToString() + Defines.TextColor_End);
                }
                else if (_color.Equals(TextColor.Blue))
                {
                    // Reading i + 2 assumes the key is followed by "]" and then possibly "%"; a
                    // key within two characters of the end is taken as having no "%".
                    if (i + 2 < script.Length && script[i + 2].ToString().Equals("%"))
                    {
                        splitScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()).ToString() + "%" + Defines.TextColor_End);
                    }
                    else
                    {
                        splitScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()).ToString() + Defines.TextColor_End);
                    }
                }
            }
            else if (!script[i].ToString().Equals(index))
            {
                if (!script[i].ToString().Equals("["))
                {
                    if (!script[i].ToString().Equals("]"))
                    {
                        if (!script[i].ToString().Equals("%"))
                        {                            
                            // Any other character that is A or B with a nonzero value is replaced
                            // by that plain, uncolored value. This includes capital A or B in
                            // ordinary text. Characters whose ValueCheck is 0 are copied
                            // unchanged.
                            if (ValueCheck(script[i].ToString()) == 0)
                            {
                                splitScript.Append(script[i]);
                            }
                            else
                            {
                                splitScript.Append(ValueCheck(script[i].ToString()).ToString());
                            }                            
                        }
                    }                     
                }
            }
        }
        return splitScript.ToString();
    }
    /// <summary>
    /// The same rules as the single-key overload, except that a character matching either index1 or
    /// index2 is colored.
    /// </summary>
    public string ColorSetting(string script,string index1 ,string index2 ,TextColor _color)
    {
        var splitScript = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals(index1) || script[i].ToString().Equals(index2))
            {
                if (_color.Equals(TextColor.Green))
                {
                    splitScript.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()).ToString() + Defines.TextColor_End);
                }
                else if (_color.Equals(TextColor.Blue))
                {
                    if (i + 2 < script.Length && script[i + 2].ToString().Equals("%"))
                    {
                        splitScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()).ToString() + "%" + Defines.TextColor_End);
                    }
                    else
                    {
                        splitScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()).ToString() + Defines.TextColor_End);
                    }
                }
            }
            else if (!script[i].ToString().Equals(index2))
            {
                if (!script[i].ToString().Equals(index1))
                {
                    if (!script[i].ToString().Equals("["))
                    {
                        if (!script[i].ToString().Equals("]"))
                        {
                            if (!script[i].ToString().Equals("%"))
                            {
                                if (ValueCheck(script[i].ToString()) == 0)
                                {
                                    splitScript.Append(script[i]);
                                }
                                else
                                {
                                    splitScript.Append(ValueCheck(script[i].ToString()).ToString());
                                }
                            }
                        }
                    }
                }
            }
        }
        return splitScript.ToString();
    }
    /// <summary>
    /// Returns EffectValueA or EffectValueB from sheet 0 at row m_index, and 0 for any other key.
    /// It uses GameMgr's advisor database when _AdvisorUI exists and falls back to the Mgr
    /// collector's database otherwise.
    /// </summary>
    public int ValueCheck(string key)
    {
        if (GameMgr.Instance._AdvisorUI != null)
        {
            if (key.Equals("A"))
            {
                return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_index].EffectValueA;
            }
            else if (key.Equals("B"))
            {
                return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_index].EffectValueB;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (key.Equals("A"))
            {
                return Mgr.Instance._collector.m_AdvisorDB.sheets[0].list[m_index].EffectValueA;
            }
            else if (key.Equals("B"))
            {
                return Mgr.Instance._collector.m_AdvisorDB.sheets[0].list[m_index].EffectValueB;
            }
            else
            {
                return 0;
            }
        }
    }
}
