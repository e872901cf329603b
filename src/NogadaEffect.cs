/*
 * Flies the effect along a one-second Bezier curve from the given point to the ground, spawns a
 * mineral where it lands, shows a lingering effect, then returns itself to the pool. The whole run
 * lasts Effect_ValueC + 2 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Spine.Unity;
public class NogadaEffect : BEffect
{
    [SerializeField] GameObject Obj_Trail;
    [SerializeField] GameObject Obj_MakeEffect;
    [SerializeField] GameObject Obj_KeepEffect;

    Vector3 cur_pos;
    GameObject Obj;

    public void EffectActive(Vector3 pos, CardInfo info)
    {
        if(Obj == null)
        {
            Obj = gameObject;
        }

        cur_pos = pos;
        gameObject.SetActive(true);
        Obj_MakeEffect.SetActive(false);
        Obj_Trail.SetActive(true);
        Timing.RunCoroutine(MoveC(info));
    }

    IEnumerator<float> MoveC(CardInfo info)
    {
        // The control points lie 2–5 units to each side of the start, and the landing point is
        // midway between them at y −1.36. For example, a start at x 0 with left −3 and right 4
        // lands at x 0.5.
        float left = cur_pos.x + Random.Range(-5f, -2f);
        float right = cur_pos.x + Random.Range(2f, 5f);

        Vector3 p1 = new Vector3(left, 1.5f, 0.0f);
        Vector3 p2 = new Vector3(right, 0, 0.0f);
        Vector3 p3 = new Vector3((left + right) * 0.5f, -1.36f, 0.0f);
        Func.Instance.cocos2d.BezierMove(1.0f, cur_pos, p1, p2, p3,ref Obj);

        // Matches the 1 s duration passed to BezierMove, so the mineral appears on arrival.
        yield return Timing.WaitForSeconds(1.0f);

        Obj_MakeEffect.SetActive(true);

        GameObject _mineral =  GameMgr.Instance._PoolMgr.Pool_Mineral.GetNextObj(new Vector3(p3.x,p3.y,-1.1f));
        // Effect_ValueC also sets how long the keep effect stays on below, plus 0.5 s.
        _mineral.GetComponent<Mineral>().MineralSet(info.Effect_ValueA,info.Effect_ValueC);
        yield return Timing.WaitForSeconds(0.5f);
        Obj_Trail.SetActive(false);

        Obj_KeepEffect.SetActive(true);

        yield return Timing.WaitForSeconds(info.Effect_ValueC + 0.5f);
        Obj_KeepEffect.SetActive(false);

        GameMgr.Instance._BEffectMgr.Pool_NogadaEffect.AddObj(gameObject);
    }
}
