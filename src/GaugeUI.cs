/*
 * Shows a fill gauge with a seconds label that appears for three seconds per touch. A single MEC
 * coroutine handle is killed first by every show, hide or game-over call, so only one timer ever
 * runs.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class GaugeUI : MonoBehaviour
{
    [SerializeField] public Image Img_Gauge;
    [SerializeField] public Image Img_GaugeFrame;
    [SerializeField] public Text Txt_Time;
    
    [HideInInspector] public bool m_TocuhLock;
    private CoroutineHandle m_CorHandle;
    [HideInInspector] public bool m_Init = true; //초기화 확인

    void Start()
    {
        // Setting m_Init false before Start skips the reset and leaves the object's active state
        // and fill as they are.
        if (m_Init)
        {
            InitGauge();
        }
    }

    public void InitGauge()
    {
        gameObject.SetActive(false);
        Img_Gauge.fillAmount = 0f;
        Transform _tf = Img_GaugeFrame.transform;
        _tf.localPosition = new Vector3(_tf.localPosition.x, _tf.localPosition.y, 0);
        _tf.localScale = new Vector3(_tf.localScale.x, _tf.localScale.y, 1f);
    }

    public void GaugeUpdate(float per, float time)
    {
        Img_Gauge.fillAmount = per;
        // Times from 0 to 199 take their text from Defines.Arr_Int at the truncated second (12.7
        // uses entry 12); any other value prints the truncated number.
        if (time <= 199f && time >= 0f)
            Txt_Time.text = Defines.Arr_Int[(int) time] + "s";
        else
            Txt_Time.text = ((int) time) + "s";
    }

    public void TouchOn()
    {
        // While m_TocuhLock is set, touches are ignored; otherwise restarting the coroutine makes
        // repeated touches extend the three seconds.
        if (!m_TocuhLock)
        {
            Timing.KillCoroutines(m_CorHandle);
            m_CorHandle = Timing.RunCoroutine(TouchOnC());
        }
    }

    IEnumerator<float> TouchOnC()
    {
        gameObject.SetActive(true);
        yield return Timing.WaitForSeconds(3f);
        gameObject.SetActive(false);
    }

    public void TouchOff()
    {
        Timing.KillCoroutines(m_CorHandle);
        gameObject.SetActive(false);
    }

    public void GameOverSet()
    {
        Timing.KillCoroutines(m_CorHandle);
        gameObject.SetActive(false);
        Img_Gauge.fillAmount = 0;
    }
}
