/*
 * Holds a Level1 asset and a coroutine that logs the first entry's Data every three real-time
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TitleModule;

public class GS_Mgr : MonoBehaviour {
    public Level1 m_Level1;

    private IEnumerator DataLog()
    {
        while (true)
        {
            // Needs at least one entry in dataArray. The wait uses unscaled time, so it is not
            // affected by Time.timeScale.
            Log_Controller.Log(m_Level1.dataArray[0].Data);
            yield return new WaitForSecondsRealtime(3);
        }
    }
}
