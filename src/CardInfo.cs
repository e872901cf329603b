/*
 * Holds one card's data and turns its description templates into display text. Templates mark
 * values with a bracketed letter such as "[A]". ValueCheck maps the letters A to D to
 * Effect_ValueA through Effect_ValueD and every other letter to 0, and every formatter relies on
 * it. DescriptSetting replaces each placeholder with its number. The ColorSetting and
 * FloatColorSetting variants also wrap chosen placeholders in the Defines green tags, while the
 * ColorSave overloads keep chosen placeholders as bracketed text inside those tags. The four
 * tag-aware formatters copy "<...>" rich-text tags unchanged, and GetToolTipNum separately parses
 * a comma-led list of small integers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Debug = UnityEngine.Debug;
using System.Linq;
using System.Text;
/// <summary>
/// None of the methods writes to a field; each reads the fields of the copy it is called on.
/// </summary>
public struct CardInfo
{
    public Quaternion rot;
    public Vector3 pos;
    /// <summary>
    /// 카드 정보 담은 list index
    /// 카드 이미지 index
    /// </summary>
    public int Index;
    public CardType Type;
    public int Rarity;
    public string Name;
    public string Description;
    public string DescriptSave;
    public string DescriptUpgrade;
    public int ImageIndex;
    public int MouseCost;
    public string Effect;
    public int PopCost;
    public int Price;
    /// <summary>
    /// Effect_ValueA to Effect_ValueD are what ValueCheck returns for A to D. In FloatColorSetting
    /// and ColorSetting, a letter that is not the chosen index and whose value is 0 prints as the
    /// letter itself, because 0 also means "not a value letter".
    /// </summary>
    public int Effect_ValueA;
    public int Effect_ValueB;
    public int Effect_ValueC;
    public int Effect_ValueD;
    public int Effect_Type;
    /// <summary>
    /// Value shown for the Defines.Text_F placeholder. DescriptSetting and FloatColorSetting prefer
    /// it when it is nonzero, while the ColorSetting overloads prefer Effect_ValueC when C is at
    /// least 1.
    /// </summary>
    public float Effect_ValueF;
    /// <summary>
    /// Because CardInfo is a struct, copying it copies only this list reference, so the copies
    /// share one list.
    /// </summary>
    public List<int> List_Tooltip;
    public int Level;
    public bool Upgrade;
    /// <summary>
    /// Reads entries of one or two digits after a leading comma, so ",3,12" gives [3, 12]. A string
    /// that is empty, starts with '-' or does not start with a comma gives an empty list. A run of
    /// three or more digits is split into pieces, so ",123" gives 12 then 3. Any character other
    /// than a digit or a comma makes int.Parse throw a FormatException.
    /// </summary>
    public List<int> GetToolTipNum(string _str)
    {
        List<int> getList = new List<int>();
        if (_str.Length == 0 || _str[0] == '-')
        {
            return getList;
        }
        if (_str.Length != 0 && _str[0] == ',')
        {
            int value;
            for (int i = 1; i < _str.Length; i++)
            {
                value = 0;
                if (_str[i] != ',')
                {
                    // Two digits in a row form one number, and ++i consumes the second digit so
                    // the loop does not read it again.
                    if (i + 1 < _str.Length && _str[i + 1] != ',')
                    {
                        value = int.Parse(_str[i].ToString() + _str[++i].ToString());
                    }
                    else
                    {
                        value = int.Parse(_str[i].ToString());
                    }
                }
                // Commas leave value at 0 and are skipped here, which also drops entries written
                // as 0.
                if (value != 0)
                {
                    getList.Add(value);
                }
            }
        }
        return getList;
    }
    /// <summary>
    /// Copies Description, replacing each three-character placeholder "[X]" with its number; with
    /// Effect_ValueA = 5, "Deal [A]" becomes "Deal 5". Every '[' must have two more characters
    /// after it, or the indexing runs past the end and throws. A letter that ValueCheck does not
    /// know becomes 0.
    /// </summary>
    public string DescriptSetting()
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < this.Description.Length; i++)
        {
            if (Description[i].ToString().Equals("["))
            {
                if (Description[i + 1].ToString() != Defines.Text_F)
                {
                    str.Append(ValueCheck(Description[i + 1].ToString()).ToString());
                }
                else
                {
                    // The conditional mixes int and float, so the result is appended as a float in
                    // both cases.
                    str.Append(Effect_ValueF == 0 ? Effect_ValueC : Effect_ValueF);
                }
                // Skips the letter and the closing bracket, which assumes exactly one letter
                // between the brackets; "[AB]" prints A's value followed by "]".
                i += 2;
            }
            else
            {
                str.Append(Description[i]);
            }
        }
        return str.ToString();
    }
    /// <summary>
    /// Formats script around one placeholder letter, index. "[index]" becomes Effect_ValueF, or
    /// Effect_ValueC when F is 0, wrapped in the green tags, and other value letters just before
    /// ']' become their numbers. With index "C", C = 2, F = 0 and A = 3, "[A] and [C]" becomes "3
    /// and " followed by a green "2". Square brackets themselves are dropped.
    /// </summary>
    public string FloatColorSetting(string script, string index, TextColor _color)
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            // Copies a whole "<...>" tag unchanged so its letters are not read as placeholders.
            // The tag must be closed by '>', or the scan runs past the end and throws.
            if (script[i].ToString().Equals("<"))
            {
                int start = i;
                while (!script[start].ToString().Equals(">"))
                {
                    str.Append(script[start]);
                    start += 1;
                }
                str.Append(script[start]);
                i = start;
                continue;
            }
            if (script[i].ToString().Equals(index) && i + 1 < script.Length)
            {
                if (script[i + 1].ToString().Equals("]"))
                {
                    if (_color.Equals(TextColor.Green))
                    {
                        if (Effect_ValueF != 0)
                        {
                            str.Append(Defines.TextColor_Green + Effect_ValueF + Defines.TextColor_End);
                        }
                        else
                        {
                            str.Append(Defines.TextColor_Green + Effect_ValueC + Defines.TextColor_End);
                        }
                    }
                    // Also reached when _color is not Green, in which case the placeholder
                    // vanishes; the ']' that follows is dropped on the next pass.
                    continue;
                }
            }

            // For characters other than index and the brackets, a letter with a nonzero ValueCheck
            // value directly before ']' becomes that value, and anything else is copied.
            if (!script[i].ToString().Equals(index))
            {
                if (!script[i].ToString().Equals("["))
                {
                    if (!script[i].ToString().Equals("]"))
                    {
                        if (ValueCheck(script[i].ToString()) != 0)
                        {
                            if (i + 1 < script.Length && script[i + 1].ToString().Equals("]"))
                            {
                                str.Append(ValueCheck(script[i].ToString()));
                            }
                            else
                            {
                                str.Append(script[i]);
                            }
                        }
                        else
                        {
                            str.Append(script[i]);
                        }
                        continue;
                    }
                }
            }
            // The index letter outside a placeholder is copied. If it is the last character of
            // script, it matches no branch and is dropped, as '[' and ']' always are.
            if (script[i].ToString().Equals(index) && i + 1 < script.Length)
            {
                if (!script[i + 1].ToString().Equals("]"))
                {
                    str.Append(script[i]);
                    continue;
                }
            }

        }
        return str.ToString();
    }
    /// <summary>
    /// Works like FloatColorSetting, but the chosen placeholder shows ValueCheck of its own letter
    /// in green. A Defines.Text_F placeholder elsewhere shows Effect_ValueC, or Effect_ValueF when
    /// C is below 1. With C = 2 and F = 1.5 this method shows 2, where FloatColorSetting's
    /// placeholder would show 1.5.
    /// </summary>
    public string ColorSetting(string script, string index, TextColor _color)
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            // Copies the tag as in FloatColorSetting, with the same need for a closing '>'.
            if (script[i].ToString().Equals("<"))
            {
                int start = i;
                while (!script[start].ToString().Equals(">"))
                {
                    str.Append(script[start]);
                    start += 1;
                }
                str.Append(script[start]);
                i = start;
                continue;
            }

            // The chosen placeholder; when _color is not Green it prints nothing.
            if (i + 1 < script.Length && script[i].ToString().Equals(index) && script[i + 1].ToString().Equals("]"))
            {
                if (_color.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()) + Defines.TextColor_End);
                }
                continue;
            }
            if (!script[i].ToString().Equals(index))
            {
                if (!script[i].ToString().Equals("["))
                {
                    if (!script[i].ToString().Equals("]"))
                    {
                        // Among letters without a nonzero value, only a Text_F letter directly
                        // before ']' is replaced; every other such character is copied.
                        if (ValueCheck(script[i].ToString()) == 0)
                        {
                            if (script[i].ToString().Equals(Defines.Text_F) && i + 1 < script.Length && script[i + 1].ToString().Equals("]"))
                            {
                                if (Effect_ValueC < 1)
                                {
                                    str.Append(Effect_ValueF);
                                }
                                else
                                {
                                    str.Append(Effect_ValueC);
                                }
                            }
                            else
                            {
                                str.Append(script[i]);
                            }
                        }
                        else
                        {
                            // Value letters are replaced only directly before ']', so the same
                            // letter in plain text stays a letter.
                            if (i + 1 < script.Length && script[i + 1].ToString().Equals("]"))
                            {
                                str.Append(ValueCheck(script[i].ToString()));
                            }
                            else
                            {
                                str.Append(script[i]);
                            }
                        }
                        continue;
                    }
                }
            }
            if (script[i].ToString().Equals(index) && i + 1 < script.Length)
            {
                if (!script[i + 1].ToString().Equals("]"))
                {
                    str.Append(script[i]);
                    continue;
                }
            }
        }
        return str.ToString();
    }
    /// <summary>
    /// Substitutes no numbers. "[index1]" and "[index2]" are kept as bracketed text, wrapped in
    /// green tags when their color is Green, and other placeholders lose their brackets. With
    /// indices A and B, "[A] [C]" becomes "[A] C", with tags around "[A]" if its color is Green.
    /// </summary>
    public string ColorSave(string script, string index1, TextColor _color1, string index2, TextColor _color2)
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals("<"))
            {
                int start = i;
                while (!script[start].ToString().Equals(">"))
                {
                    str.Append(script[start]);
                    start += 1;
                }
                str.Append(script[start]);
                i = start;
                continue;
            }
            if (i + 1 < script.Length && script[i].ToString().Equals(index1) && script[i + 1].ToString().Equals("]"))
            {
                if (_color1.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + "[" + script[i].ToString() + "]" + Defines.TextColor_End);
                }
                else
                {
                    str.Append("[" + script[i].ToString() + "]");
                }
                continue;
            }

            if (i + 1 < script.Length && script[i].ToString().Equals(index2) && script[i + 1].ToString().Equals("]"))
            {
                if (_color2.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + "[" + script[i].ToString() + "]" + Defines.TextColor_End);
                }
                else
                {
                    str.Append("[" + script[i].ToString() + "]");
                }
                continue;
            }

            // Copies ordinary characters. Index2 also lands here when it is not before ']', while
            // index1, '[' and ']' go to the else branch.
            if (!script[i].ToString().Equals(index1) &&
                !script[i].ToString().Equals("[") &&
                !script[i].ToString().Equals("]"))
            {
                str.Append(script[i]);
                continue;
            }
            else
            {
                // Drops the brackets. An index1 letter not before ']' is copied, but index1 as the
                // final character of script is dropped.
                if (!script[i].ToString().Equals(index1) &&
                    !script[i].ToString().Equals(index2))
                {
                    continue;
                }
                else if (i + 1 < script.Length && !script[i + 1].ToString().Equals("]"))
                {
                    str.Append(script[i]);
                }
            }
        }
        return str.ToString();
    }
    /// <summary>
    /// Same as the two-index ColorSave with a third kept placeholder letter; any letter other than
    /// index1 that is not before ']' is copied by the general branch.
    /// </summary>
    public string ColorSave(string script, string index1, TextColor _color1, string index2, TextColor _color2, string index3, TextColor _color3)
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals("<"))
            {
                int start = i;
                while (!script[start].ToString().Equals(">"))
                {
                    str.Append(script[start]);
                    start += 1;
                }
                str.Append(script[start]);
                i = start;
                continue;
            }
            if (i + 1 < script.Length && script[i].ToString().Equals(index1) && script[i + 1].ToString().Equals("]"))
            {
                if (_color1.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + "[" + script[i].ToString() + "]" + Defines.TextColor_End);
                }
                else
                {
                    str.Append("[" + script[i].ToString() + "]");
                }
                continue;
            }

            if (i + 1 < script.Length && script[i].ToString().Equals(index2) && script[i + 1].ToString().Equals("]"))
            {
                if (_color2.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + "[" + script[i].ToString() + "]" + Defines.TextColor_End);
                }
                else
                {
                    str.Append("[" + script[i].ToString() + "]");

                }

                continue;
            }

            if (i + 1 < script.Length && script[i].ToString().Equals(index3) && script[i + 1].ToString().Equals("]"))
            {
                if (_color3.Equals(TextColor.Green))
                {
                    str.Append(Defines.TextColor_Green + "[" + script[i].ToString() + "]" + Defines.TextColor_End);
                }
                else
                {
                    str.Append("[" + script[i].ToString() + "]");
                }
                continue;
            }

            if (!script[i].ToString().Equals(index1) &&
                !script[i].ToString().Equals("[") &&
                !script[i].ToString().Equals("]"))
            {
                str.Append(script[i]);
                continue;
            }
            else
            {
                if (!script[i].ToString().Equals(index1) &&
                     !script[i].ToString().Equals(index2) &&
                     !script[i].ToString().Equals(index3))
                {
                    continue;
                }
                else if (i + 1 < script.Length && !script[i + 1].ToString().Equals("]") &&
                        !script[i + 1].ToString().Equals("]"))
                {
                    str.Append(script[i]);
                }
            }
        }
        return str.ToString();
    }
    /// <summary>
    /// Matches index1 and index2 as single characters anywhere outside tags, not only inside
    /// brackets. Each match becomes its value in green, or nothing when _color is not Green; a
    /// Text_F match shows Effect_ValueC, or Effect_ValueF when C is below 1. Every other letter
    /// with a nonzero ValueCheck value is replaced too, and all square brackets are dropped. With
    /// index1 "A", A = 4 and B = 7, "[A]/[B]" becomes a green "4" followed by "/7".
    /// </summary>
    public string ColorSetting(string script, string index1, string index2, TextColor _color)
    {
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < script.Length; i++)
        {
            if (script[i].ToString().Equals("<"))
            {
                int start = i;
                while (!script[start].ToString().Equals(">"))
                {
                    str.Append(script[start]);
                    start += 1;
                }
                str.Append(script[start]);
                i = start;
                continue;
            }
            else if (script[i].ToString().Equals(index1) || script[i].ToString().Equals(index2))
            {
                if (_color.Equals(TextColor.Green))
                {
                    if (script[i].ToString().Equals(Defines.Text_F))
                    {
                        if (Effect_ValueC < 1)
                        {
                            str.Append(Defines.TextColor_Green + Effect_ValueF + Defines.TextColor_End);
                        }
                        else
                        {
                            str.Append(Defines.TextColor_Green + Effect_ValueC + Defines.TextColor_End);
                        }
                    }
                    else
                    {
                        str.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()) + Defines.TextColor_End);
                    }
                }
                continue;
            }
            else if (!script[i].ToString().Equals(index2) && !script[i].ToString().Equals(index1) &&
                    !script[i].ToString().Equals("[") &&
                    !script[i].ToString().Equals("]"))
            {
                if (ValueCheck(script[i].ToString()) == 0)
                {
                    str.Append(script[i]);
                }
                else
                {
                    str.Append(ValueCheck(script[i].ToString()));
                }
            }
        }
        return str.ToString();
    }
    /// <summary>
    /// Case-sensitive lookup of the letters A to D. A lowercase letter or any other string gives 0,
    /// which is the same result as a field holding 0, and the formatters read it as "not a value
    /// letter".
    /// </summary>
    public int ValueCheck(string a)
    {
        if (a.Equals("A"))
        {
            return Effect_ValueA;
        }
        else if (a.Equals("B"))
        {
            return Effect_ValueB;
        }
        else if (a.Equals("C"))
        {
            return Effect_ValueC;
        }
        else if (a.Equals("D"))
        {
            return Effect_ValueD;
        }
        else
        {
            return 0;
        }
    }
}
