/*
 * Registers a torch with the environment manager's List_Torch so SetLight can recolor its light
 * sprites while it is switched on.
 */
using System.Collections.Generic;
using UnityEngine;

public class Torch : MonoBehaviour
{
    [HideInInspector] public bool ActiveCheck;

    /// <summary>
    /// Sprites recolored by SetLight.
    /// </summary>
    public SpriteRenderer[] m_Light;

    void Start()
    {
        TorchOn();
    }

    /// <summary>
    /// The night flag is ignored. Only the colour is applied, and only while ActiveCheck is true.
    /// </summary>
    public void SetLight(bool night, Color value)
    {
        if (ActiveCheck)
        {
            for (int i = 0; i < m_Light.Length; i++)
            {
                m_Light[i].color =  value;
            }
        }
    }

    public void TorchOn()
    {
        ActiveCheck = true;
        GameMgr.Instance._EnvMgr.List_Torch.Add(this);
    }

    public void TorchOff()
    {
        ActiveCheck = false;
        GameMgr.Instance._EnvMgr.List_Torch.Remove(this);
    }
}
