/*
 * Moves a pooled mining effect to a screen point converted into world space at z −2, then returns
 * it to the pool 0.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
public class MiningEffect : BEffect
{
    Transform Tf;

    public override void EffectActive(Vector3 pos)
    {
        if(Tf == null)
        {
            Tf = transform;
        }

        // pos is in screen coordinates, converted through the main camera.
        Vector3 vec_pos = Camera.main.ScreenToWorldPoint(pos);
        Tf.position = new Vector3(vec_pos.x, vec_pos.y, -2f);
        Timing.RunCoroutine(EffectOffC());
    }

    IEnumerator<float> EffectOffC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        GameMgr.Instance._BEffectMgr.Pool_MiningEffect.AddObj(gameObject);
    }
}
