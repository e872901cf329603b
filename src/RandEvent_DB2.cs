/*
 * Unity asset that holds event data as named sheets, each a list of Param rows. Every field is
 * public and the nested classes are [Serializable], so Unity saves them in the asset and shows
 * them in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandEvent_DB2 : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        /// <summary>
        /// Same button layout as FixEvent_DB3.Param, with Index, Type and Condition_ValueA added in
        /// front and only one disabled-button text at the end.
        /// </summary>
        public int Index;
        public int Type;
        public int Condition_ValueA;
        public int Illustration;
        public string Name;
        public string Script;
        public string Button1_Text;
        public int Button1_EffectValueA;
        public string Button2_Text;
        public int Button2_EffectValueA;
        public string Button3_Text;
        public int Button3_EffectValueA;
        public string Button4_Text;
        public int Button4_EffectValueA;
        public string Button5_Text;
        public int Button5_EffectValueA;
        public string Button6_Text;
        public int Button6_EffectValueA;
        public string Button7_Text;
        public int Button7_EffectValueA;
        public string Button8_Text;
        public int Button8_EffectValueA;
        public string Disabled_Button_TextA;
    }
}
