/*
 * Holds prefab references for building UI and registers itself as GameMgr.Instance._BuildUIMgr in
 * Awake, caching its transform.
 */
using UnityEngine;

public class BuildUIMgr : MonoBehaviour {
    [HideInInspector]
    public Transform Tf;
    public BuildUI pf_BuildUI;
    public BuildInfoUI pf_BuildInfo;
    public RepairUI pf_RepairUI;
    public StoneUI pf_CatapultUI;
    public WallUI pf_WallUI;

    private void Awake()
    {
        Tf = transform;
        GameMgr.Instance._BuildUIMgr = this;
    }

   
}
