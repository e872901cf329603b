/*
 * Pooled spider egg laid by Enemy_D_Spider. EggActive places it beside the mother and starts
 * EggActiveC, which idles for 5 s, plays the hatch animation, spawns a D_SpiderBaby into the
 * mother's wave list unless the game is over, and returns the egg to Pool_SpiderEgg.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using MEC;

public class SpiderEgg : MonoBehaviour
{
    public SkeletonAnimation m_SpineAni;

    private Transform Tf;
	/// <summary>
	/// Shared by all eggs and raised by 0.001 per egg, so each new egg sits at a slightly different
	/// z from earlier ones.
	/// </summary>
	private static float m_zpos;

    private Enemy_D_Spider m_Mother;

    public void EggActive(Vector3 pos, bool right, Enemy_D_Spider _spider)
    {
        if (Tf == null)
        {
            Tf = transform;
        }
        m_Mother = _spider;

        // x is 0.83 toward the facing side plus up to 0.3 of random jitter; y is fixed at ground
        // height -1.545.
        Tf.position = new Vector3(pos.x + (right ? 0.83f : -0.83f) + Random.Range(-0.3f, 0.3f), -1.545f, m_zpos);
        Timing.RunCoroutine(EggActiveC());
        m_zpos += 0.001f;
	}

    private IEnumerator<float> EggActiveC()
    {
        m_SpineAni.AnimationState.SetAnimation(0, "idle", true);

        yield return Timing.WaitForSeconds(5);

        m_SpineAni.AnimationState.SetAnimation(0, "spawn", false);

        yield return Timing.WaitForSeconds(1.1f);

		if (!GameMgr.Instance._EventMgr.m_GameOver)
		{
			// The baby appears about 6.1 s after activation, and the egg stays 0.9 s more before
			// pooling.
			m_Mother.List_SpiderWave.Add(GameMgr.Instance._WaveMgr.MakeMummy(UnitKind.D_SpiderBaby, Tf.position.x, m_Mother.m_WaveNum));
			yield return Timing.WaitForSeconds(0.9f);
			GameMgr.Instance._PoolMgr.Pool_SpiderEgg.AddObj(gameObject);
		}
        else
        {
            GameMgr.Instance._PoolMgr.Pool_SpiderEgg.AddObj(gameObject);
        }
    }
}
