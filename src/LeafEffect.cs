/*
 * Scatters pooled seeds between the outer walls and switches the leaf objects, optionally flipping
 * them back after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class LeafEffect : MonoBehaviour
{
    public MemoryPool Pool_Seed;
    public GameObject[] Obj_Leaf;
    CoroutineHandle _corhandle;
    CoroutineHandle _corhandle2;
    int m_SeedNum;

    public void MakeSeed(float time,int num)
    {
        // Bounds lie 2 units inside the last and first walls in the wall list. With walls at x 0
        // and 20, for example, seeds land between 2 and 18.
        float Threshold_Right =  GameMgr.Instance._BuildingMgr.List_Wall[(GameMgr.Instance._BuildingMgr.List_Wall.Count - 1)].m_Tf.position.x - 2f;
        float Threshold_Left =GameMgr.Instance._BuildingMgr.List_Wall[0].m_Tf.position.x + 2f;

        for (int ii = 0; ii < num; ii++)
        {
            float x = Random.Range(Threshold_Left,Threshold_Right);

            SeedSrc s_rc = Pool_Seed.GetNextObj().GetComponent<SeedSrc>();
            s_rc.MakeSeed(x);
        }
    }



    /// <summary>
    /// A time of 0 means no later flip. Otherwise, after time + 5 s every leaf is toggled; for
    /// example, value true with time 10 hides the leaves 15 s later.
    /// </summary>
    public void LeafEffectActive(bool value,float time)
    {
        // Cancels any pending flip, so only the latest call's timer applies.
        Timing.KillCoroutines(_corhandle);

        for(int ii = 0; ii < Obj_Leaf.Length; ii++)
        {
            Obj_Leaf[ii].SetActive(value);
        }

        if(time != 0f)
        {
            _corhandle = Timing.RunCoroutine(EffectC(time)); 
        }
        
    }

    IEnumerator<float> EffectC(float time)
    {
        yield return Timing.WaitForSeconds(time + 5f);

        for(int ii = 0; ii < Obj_Leaf.Length; ii++)
        {
            // Inverts each leaf's current state rather than restoring a saved one.
            Obj_Leaf[ii].SetActive(!Obj_Leaf[ii].activeSelf);
        }
        
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corhandle2);
    }
}
