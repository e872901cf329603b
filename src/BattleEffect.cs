/*
 * Holds one death-effect pool reference assigned in the Inspector.
 */
using UnityEngine;

public class BattleEffect : MonoBehaviour
{
    [SerializeField] MemoryPool Pool_DeathEffect;
}
