/*
 * Draws a unit's health bar by scaling Tf_HP along X. InitHP must run before UpdateHp, because it
 * caches the transform and the full-width scale.
 */
using UnityEngine;

public class UnitHP : MonoBehaviour
{
    public Transform Tf_Frame;
    public Transform Tf_HP;
    float m_MaxScale;
    float m_Xscale;
    [HideInInspector] public Transform Tf;


    public void InitHP()
    {
        if (Tf == null)
        {
            Tf = transform;
        }
        if (m_MaxScale == 0)
        {
            m_MaxScale = Tf_HP.localScale.x;
        }
        gameObject.SetActive(SaveData.Instance.m_SaveData.HPLook);
    }

    public void UpdatePosX(float x)
    {
        Tf.localPosition = new Vector3(x, Tf.localPosition.y, Tf.localPosition.z);
    }

    public void UpdateHp(float value)
    {
        // Value is a fraction of full health. For example, 0.5 with a full scale of 2 gives 1.
        // Results below zero clamp to 0, but values above 1 are not clamped.
        m_Xscale = value * m_MaxScale;
        if (m_Xscale < 0)
        {
            m_Xscale = 0f;
        }
        Tf_HP.localScale = new Vector3(m_Xscale, Tf_HP.localScale.y, 0);
    }
}
