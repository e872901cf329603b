/*
 * Unity asset holding one serialized list of Level1Data entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TitleModule
{
    public class Level1 : ScriptableObject
    {
        public List<Level1Data> dataArray = new List<Level1Data>();
    }
}
