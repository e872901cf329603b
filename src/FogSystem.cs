/*
 * Routes fog requests to two Fog_Control slots: slot 0 for poison fog and slot 1 for the
 * sandstorm, which fades to alpha 0.4 while drifting 4 units per move loop.
 */
using UnityEngine;

public class FogSystem : MonoBehaviour
{
    public Fog_Control[] m_FogControl;

    public void PoisonFogSet(float alpha)
    {
        m_FogControl[0].ActiveFog(alpha,2f);
    }

    public void PoisonFogOff(float time)
    {
        m_FogControl[0].FogOff(time);
    }


    public void SandStormSet()
    {
        m_FogControl[1].ActiveFog(0.4f, 4f);
    }

    public void SandStormOff(float time)
    {
        m_FogControl[1].SandStormOff(time);
    }
}
