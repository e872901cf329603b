/*
 * Floating damage number that adds up hits. Each ActiveDmg call adds to a running sum, restarts
 * the display and resets the hide timer. The sum clears only when m_Time passes without another
 * hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

public class UnitDmg : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private TextMeshPro Txt_Dmg;

    private CoroutineHandle _corhandle;
    private int m_Sum;

    /// <summary> 지속시간 </summary>
    [HideInInspector]
    public float m_Time = 0.5f;
    /// <summary> [Hide] 트랜스폼 </summary>
    [HideInInspector]
    public Transform Tf;

    public void Init(float x)
    {
        if (Tf == null)
            Tf = transform;

        Tf.localPosition = new Vector3(x, Tf.localPosition.y , 0);
    }
    /// <summary> 활성화 </summary>
    public void ActiveDmg(int value)
    {
        m_Sum += value;
        Timing.KillCoroutines(_corhandle);

        // Turning the object off and on again makes it show anew for every hit while it is already
        // visible.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        gameObject.SetActive(true);

        Txt_Dmg.text = m_Sum.ToString();
        // Size grows with the sum but stays between 3 and 5, so sums up to 60 give 3, a sum of 80
        // gives 4, and 100 or more give 5.
        Txt_Dmg.fontSize = Mathf.Clamp(m_Sum * 0.05f  , 3, 5);

        _corhandle = Timing.RunCoroutine(ActiveDmgC());

    }
    private IEnumerator<float> ActiveDmgC()
    {
        yield return Timing.WaitForSeconds(m_Time);
        m_Sum = 0;
        gameObject.SetActive(false);

    }
}
