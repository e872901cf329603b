/*
 * Runs a looping day/night cycle that fades a shared torch colour's alpha and pushes it, with a
 * night flag, to every listed Torch each frame. It also places pooled water-storm objects that go
 * back to their pool after three seconds. Awake registers it on GameMgr and starts the cycle
 * coroutine. GameOverSet stops both the cycle and any storm returns still waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class EnvMgr : MonoBehaviour
{
    public LeafEffect m_LeafEffect;

    public FogSystem m_FogSystem;

    public MemoryPool Pool_WaterStorm;

    [HideInInspector]
    public float m_FullTime;
    public Color Col_Torch;
    private float m_ColHigh = 0.15f;

    [SerializeField]
    public List<Torch> List_Torch = new List<Torch>();

    [SerializeField]
    public Rain m_Rain;
    CoroutineHandle _corhandle;
    /// <summary>
    /// Ring of handles for storm-return coroutines; the index wraps at 20, so the 21st storm
    /// overwrites the first slot's handle.
    /// </summary>
    CoroutineHandle[] _corWaterOff = new CoroutineHandle[20];
    int m_WaterStormIndex;

    /// <summary>
    /// Elapsed seconds in the current half-cycle; starting at 30 of 60 begins the first day
    /// halfway, with alpha 0.15 - 0.5 * 0.15 = 0.075.
    /// </summary>
    float var_time = 30;
    private void Awake()
    {
        GameMgr.Instance._EnvMgr = this;
        _corhandle = Timing.RunCoroutine(SunEffectC());
    }
    public void ActiveWaterStorm(Vector3 pos)
    {
        GameObject obj = Pool_WaterStorm.GetNextObj();
        obj.transform.position = pos;
        if (m_WaterStormIndex >= 20)
        {
            m_WaterStormIndex = 0;
        }
        _corWaterOff[m_WaterStormIndex++] = Timing.RunCoroutine(WaterStormOffC(obj));
    }
    IEnumerator<float> WaterStormOffC(GameObject obj)
    {
        yield return Timing.WaitForSeconds(3f);
        obj.SetActive(false);
        Pool_WaterStorm.AddObj(obj);
    }

    public void RainActive()
    {
        m_Rain.ActiveRain();
    }
    IEnumerator<float> SunEffectC()
    {
        m_FullTime = 60f;
        bool night = false;
        float per = 0f;
        while (true)
        {
            per = var_time / m_FullTime;

            // Torches receive the alpha computed on the previous pass, because Col_Torch is only
            // updated further down.
            ListTorchSet(night, Col_Torch);
            if (!night)
            {
                // Day fades alpha from 0.15 down to 0; the night branch below raises it from 0
                // back to 0.15.
                Col_Torch.a = m_ColHigh - (per * m_ColHigh);
                var_time += Time.deltaTime;
                if (var_time >= m_FullTime)
                {
                    night = true;
                    // Carries the overshoot into the next half so the cycle does not drift.
                    var_time = var_time - m_FullTime;
                }
            }
            else
            {
                Col_Torch.a = (per * m_ColHigh);
                var_time += Time.deltaTime;
                if (var_time >= m_FullTime)
                {
                    night = false;
                    var_time = var_time - m_FullTime;
                }
            }
            yield return 0f;
        }
    }
    public void ListTorchSet(bool night, Color value)
    {
        for (int i = 0; i < List_Torch.Count; i++)
        {
            List_Torch[i].SetLight(night, value);
        }
    }

    public void GameOverSet()
    {
        for (int i = 0; i < _corWaterOff.Length; i++)
        {
            Timing.KillCoroutines(_corWaterOff[i]);
        }
        Timing.KillCoroutines(_corhandle);

        m_LeafEffect.GameOverSet();
    }
}
