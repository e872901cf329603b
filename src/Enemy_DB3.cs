using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy rows grouped into named sheets; each Param holds one enemy's stats, reward, description
/// and skill.
/// </summary>
public class Enemy_DB3 : ScriptableObject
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
        public string Name;
        public int AttackDamage;
        public int HitPoint;
        public float MovementSpeed;
        public int Reward;
        public string Description;
        public string Skill;
    }
}
