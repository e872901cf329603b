/*
 * Holds the sprite renderers and effect objects that make up a building.
 */
using UnityEngine;

public class BuildingParts : MonoBehaviour
{
    public SpriteRenderer[] Spr_Parts;

    public GameObject[] Obj_Effect;
}
