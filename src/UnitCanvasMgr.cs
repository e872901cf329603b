/*
 * Registers this canvas with GameMgr at Awake and caches its transform in Tf.
 */
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class UnitCanvasMgr : MonoBehaviour
{
    public EnemyHP Pf_Enemy6HP;

    [HideInInspector]
    public Transform Tf;

    void Awake()
    {
        Tf = transform;
        GameMgr.Instance._UCanvsMgr = this;
    }
}
