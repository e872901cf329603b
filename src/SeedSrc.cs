/*
 * Animates a falling seed the player can tap to draw a card. MakeSeed places the seed above the
 * screen and starts SeedMoveC, which waits a random delay and then swings the seed down in six
 * left-right cycles, using separate move and rotate coroutines. A tap while time runs, or
 * destruction, kills all three handles, and a tap also returns the object to the seed pool.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class SeedSrc : MonoBehaviour
{
    Transform Tf;
    GameObject Obj;
    private CoroutineHandle _corMove;
    private CoroutineHandle _corRotate;
    private CoroutineHandle _corhandle;

    private void OnMouseDown()
    {
        if (Time.timeScale != 0)
        {
            GameMgr.Instance._CurDeck.DrawCard_CorCheck(1);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corRotate);
            Timing.KillCoroutines(_corhandle);
            GameMgr.Instance._EnvMgr.m_LeafEffect.Pool_Seed.AddObj(Obj);
        }
    }

    public void MakeSeed(float x)
    {
        // The transform and object are cached on first use, so later pooled reuse keeps them.
        if (Tf == null)
        {
            Obj = gameObject;
            Tf = transform;
        }

        Tf.position = new Vector3(x, 10, -3);

        _corhandle = Timing.RunCoroutine(SeedMoveC());
    }

    IEnumerator<float> SeedMoveC()
    {
        // A random start between 1 and 20 seconds staggers seeds released together.
        yield return Timing.WaitForSeconds(Random.Range(1f, 20f));
        float _time = 0;
        for (int i = 0; i < 6; i++)
        {
            _time = Random.Range(2f, 3f);
            _corMove = Func.Instance.cocos2d.BezierMove(_time, Tf.position,
                new Vector3(Tf.position.x, Tf.position.y - 1.5f, Tf.position.z),
                new Vector3(Tf.position.x - 2, Tf.position.y - 1.5f, Tf.position.z), ref Obj);
            _corRotate = Func.Instance.cocos2d.RotationBy(_time, new Vector3(0, 0, 90), ref Obj);
            yield return Timing.WaitForSeconds(_time);
            _time = Random.Range(2f, 3f);
            // Each leg's tweens are killed before the next starts, so two moves never act on the
            // object at once.
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corRotate);
            _corRotate = Func.Instance.cocos2d.RotationBy(_time, new Vector3(0, 0, 0), ref Obj);
            _corMove = Func.Instance.cocos2d.BezierMove(_time, Tf.position,
                new Vector3(Tf.position.x, Tf.position.y - 1.5f, Tf.position.z),
                new Vector3(Tf.position.x + 3, Tf.position.y - 1.5f, Tf.position.z), ref Obj);
            yield return Timing.WaitForSeconds(_time);
            Timing.KillCoroutines(_corMove);
            Timing.KillCoroutines(_corRotate);
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corRotate);
        Timing.KillCoroutines(_corhandle);
    }
}
