/*
 * Base component for pooled effects; DeathEffect overrides its empty EffectActive.
 */
using UnityEngine;
using MEC;

public class BEffect : MonoBehaviour
{
    public virtual void EffectActive(Vector3 pos) { }
}
