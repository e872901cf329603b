/*
 * Unity asset of wave data as named sheets, each a list of Param rows. Every field is public and
 * the nested classes are [Serializable], so Unity saves them in the asset and shows them in the
 * Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave_DB4 : ScriptableObject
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
        /// The six spawn slots, A to F, share one shape: an enemy int, a count, a direction int and
        /// a float time. Elite is a single flag for the whole row.
        /// </summary>
        public int SpawnA_Enemy;
        public int SpawnA_Num;
        public int SpawnA_Direction;
        public float SpawnA_Time;
        public int SpawnB_Enemy;
        public int SpawnB_Num;
        public int SpawnB_Direction;
        public float SpawnB_Time;
        public int SpawnC_Enemy;
        public int SpawnC_Num;
        public int SpawnC_Direction;
        public float SpawnC_Time;
        public int SpawnD_Enemy;
        public int SpawnD_Num;
        public int SpawnD_Direction;
        public float SpawnD_Time;
        public int SpawnE_Enemy;
        public int SpawnE_Num;
        public int SpawnE_Direction;
        public float SpawnE_Time;
        public int SpawnF_Enemy;
        public int SpawnF_Num;
        public int SpawnF_Direction;
        public float SpawnF_Time;
        public bool Elite;
    }
}
