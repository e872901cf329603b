/*
 * Card table as a ScriptableObject: named sheets whose rows hold a card's index, category, rarity,
 * texts, costs, effect values and tooltip. The title scene gives it to TitleDic, and Type holds
 * CardType numbers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Card_DB8 : ScriptableObject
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
        public int Illustration;
        public int Cost;
        public string Effect;
        public int EffectType;
        public int EffectValueA;
        public int EffectValueB;
        public int EffectValueC;
        public int EffectValueD;
        public int Price;
        public int PopCost;
        public string Tooltip;
    }
}
