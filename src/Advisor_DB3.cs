/*
 * Advisor table as a ScriptableObject, kept as named sheets of rows. Collector and AdviserDic both
 * get it in the title scene, and Type uses the CardType numbering 1 to 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class Advisor_DB3 : ScriptableObject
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
        public int Index;
        public int Type;
        public int Rarity;
        public string Name;
        public string Description;
        public int EffectValueA;
        public int EffectValueB;
    }
}
