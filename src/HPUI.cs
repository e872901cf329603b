/*
 * Keeps a unit's HP, clamps each change to the range 0..max, scales a bar sprite's x to the
 * remaining fraction, and reports whether the unit is still alive. OnCheck shows the gauge and
 * hides it two seconds later. InitHP runs before SetHP so that m_MaxHP is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class HPUI : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer Spr_GaugeBack;
    [SerializeField]
    private SpriteRenderer Spr_GaugeBar;
    private CoroutineHandle m_Corhandle;
    /// <summary>
    /// Bar x scale at full HP, set to 1 by InitHP.
    /// </summary>
    private float m_MaxGauge;

    [SerializeField]
    public float m_HP;
    [HideInInspector]
    public float m_MaxHP;

    public void InitHP(int value)
    {
        m_HP = m_MaxHP = value;
        m_MaxGauge = 1.0f;
    }

    /// <summary>
    /// With a max of 100 and HP of 30, a value of -50 gives -20, which is clamped to 0; the bar
    /// scale is 0 and the method returns false.
    /// </summary>
    public bool SetHP(int value)
    {
        m_HP += value;
        if (m_HP > m_MaxHP)
        {
            m_HP = m_MaxHP;
        }
        else if (m_HP < 0)
        {
            m_HP = 0;
        }

        // The bar x scale is m_MaxGauge * HP / max, so 30 out of 100 gives 0.3.
        Spr_GaugeBar.transform.localScale = new Vector2((m_MaxGauge * (m_HP / m_MaxHP)), Spr_GaugeBar.transform.localScale.y);

        if (m_HP > 0)
        {
            return true;
        }
        else
        {
            // 죽었어.
            return false;
        }
    }

    public bool SetHP(float value)
    {
        m_HP += value;
        if (m_HP > m_MaxHP)
        {
            m_HP = m_MaxHP;
        }
        else if (m_HP < 0.0f)
        {
            m_HP = 0.0f;
        }

        Spr_GaugeBar.transform.localScale = new Vector2((m_MaxGauge * (m_HP / m_MaxHP)), Spr_GaugeBar.transform.localScale.y);

        if (m_HP > 0.0f)
        {
            return true;
        }
        else
        {
            // 죽었어.
            return false;
        }
    }

    public void OnCheck()
    {
        Spr_GaugeBack.gameObject.SetActive(true);
        // Killing the earlier hide timer keeps the gauge visible for a full two seconds after the
        // latest call.
        Timing.KillCoroutines(m_Corhandle);
        m_Corhandle = Timing.RunCoroutine(ActiveCheckC());
    }

    IEnumerator<float> ActiveCheckC()
    {
        yield return Timing.WaitForSeconds(2.0f);
        Spr_GaugeBack.gameObject.SetActive(false);
    }
}
