/*
 * Registers itself and its cached transform with GameMgr, holding an NPC icon prefab.
 */
using UnityEngine;
public class UnitUIMgr : MonoBehaviour
{
    public NPCIcon pf_NPCIcon;
    [HideInInspector]
    public Transform Tf;

    private void Awake()
    {
        Tf = transform;
        GameMgr.Instance._UnitUIMgr = this;
    }
}
