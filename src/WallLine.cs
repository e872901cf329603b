/*
 * Marks a wall's x position: SetWallLine places the line there and starts a half-second move.
 * BreakWallLine stops that move, starts a second one, drops the line from the manager's list and,
 * after 0.5 s, returns it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MEC;

public class WallLine : MonoBehaviour
{
    [HideInInspector] public Transform Tf;
    GameObject obj;
    CoroutineHandle _corhandle;

    void Awake()
    {
        obj = gameObject;
        Tf = transform;
    }

    public void SetWallLine(float x)
    {
        Tf.position = new Vector3(x, Tf.position.y, 0);
        _corhandle = Func.Instance.cocos2d.MoveBy(new Vector2(x, -1.2f), 0.5f, ref obj);            
    }

    public void BreakWallLine()
    {
        Timing.RunCoroutine(BreakWallLineC());
    }

    IEnumerator<float> BreakWallLineC()
    {
        // Stops the placement move so the two moves don't overlap.
        Timing.KillCoroutines(_corhandle);
        Func.Instance.cocos2d.MoveBy(new Vector2(Tf.position.x, -2.3f), 0.5f, ref obj);
        GameMgr.Instance._WallMgr.List_WallLine.Remove(this);
        
        yield return Timing.WaitForSeconds(0.5f);

        GameMgr.Instance._WallMgr.Pool_WallLine.AddObj(obj);
    }
}
