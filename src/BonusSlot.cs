/*
 * Runs a timed bonus slot. SlotSet fills the title, description, cost badge, illustration and
 * gauge colours from a card, then starts the SlotActiveC countdown on the MEC timing loop. Each
 * frame the countdown drains the gauge from full to empty, spins the particle holder and prints
 * the remaining seconds. When time runs out it fires the effect callback once, unless m_SlotOver
 * was raised or the game is over. It then removes itself from the slot manager's list, returns its
 * GameObject to the pool and asks the manager to relayout; GameOverSet stops the countdown early
 * instead.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BonusSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject Obj_Descript;
    [SerializeField]
    public Text Txt_Title;
    [SerializeField]
    public Text Txt_Descript;
    [SerializeField]
    private Text Txt_Time;
    [SerializeField]
    public Image Img_illuste;
    [SerializeField]
    private Image Img_Gauge;
    [SerializeField]
    private Image Img_PopIcon;
    [SerializeField]
    private Text Txt_PopNum;
    [SerializeField]
    private Transform Tf_GaugeParticle;
    [SerializeField]
    private Animator Ani_GaugeLine;
    [SerializeField]
    private ParticleSystem Pcs_GaugeLineParticle;
    [SerializeField]
    private ParticleSystem Pcs_RingParticle;

    [HideInInspector]
    public Transform Tf;
    [HideInInspector]
    public Card m_card;

    private CoroutineHandle m_Corhandle;

    /// <summary>
    /// Seconds elapsed in the current countdown, possibly sped up; compared against sum_time each
    /// frame.
    /// </summary>
    private float var_time;
    [HideInInspector]
    public StringBuilder m_strb = new StringBuilder();
    /// <summary>
    /// Countdown length in seconds. SlotActiveC takes it from the card's Effect_ValueC; a slot
    /// without a card keeps whatever value this already holds.
    /// </summary>
    [HideInInspector]
    public float sum_time;
    /// <summary>
    /// Raising this ends the countdown loop on its next frame and skips the effect callback, but
    /// the slot is still pooled.
    /// </summary>
    [HideInInspector]
    public bool m_SlotOver;

    /// <summary>
    /// Callback run when the countdown completes; it is cleared after running so a pooled slot does
    /// not fire it again on reuse.
    /// </summary>
    private EffectActive m_Effect;

    private void Awake()
    {
        SlotInit();
    }

    /// <summary>
    /// True when the card's index is in the fixed list below, and SlotActiveC then scales its timer
    /// by the admin value. It reads m_card without a null check, so a card must be set before
    /// calling it.
    /// </summary>
    public bool NoDongCheck()
    {
        if (m_card.m_Info.Index == 1
            || m_card.m_Info.Index == 4
            || m_card.m_Info.Index == 5
            || m_card.m_Info.Index == 6
            || m_card.m_Info.Index == 11
            || m_card.m_Info.Index == 34
            || m_card.m_Info.Index == 37
            || m_card.m_Info.Index == 97
            || m_card.m_Info.Index == 104
            || m_card.m_Info.Index == 121
            || m_card.m_Info.Index == 132
            || m_card.m_Info.Index == 145)
            return true;

        return false;
    }

    /// <summary>
    /// Resets per-use state before each SlotSet. The gauge goes back to full, which SlotActiveC's
    /// speed calculation relies on, and the StringBuilder is emptied so a reused slot does not
    /// append its new description to the old one.
    /// </summary>
    public void SlotInit()
    {
        Img_Gauge.fillAmount = 1;
        m_strb.Remove(0, m_strb.Length);
        m_SlotOver = false;

        if (Tf == null) Tf = transform;
    }

    public void SlotSet(Card _card)
    {
        SlotInit();

        m_card = _card;
        Txt_Title.text = m_card.m_Info.Name;

        m_strb.Append(m_card.m_Info.DescriptSetting());
        // The card text stores line breaks as a backslash followed by n; they become real newlines
        // here.
        Txt_Descript.text = m_strb.ToString().Replace("\\n", "\n");

        if (_card.m_Info.PopCost > 0)
        {
            Txt_PopNum.enabled = Img_PopIcon.enabled = true;
            Txt_PopNum.text = _card.m_Info.PopCost.ToString();
        }
        else
        {
            Txt_PopNum.enabled = Img_PopIcon.enabled = false;
        }

        Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_card.m_Info.ImageIndex);

        // The gauge and both particle systems share one colour chosen by card type; a type outside
        // these four keeps the colours from the previous use.
        if (m_card.m_Info.Type.Equals(CardType.Product))
        {
            Img_Gauge.color = Collector.m_Col_Green;
            Pcs_GaugeLineParticle.startColor = Collector.m_Col_Green;
            Pcs_RingParticle.startColor = Collector.m_Col_Green;
        }
        else if (m_card.m_Info.Type.Equals(CardType.Admin))
        {
            Img_Gauge.color = Collector.m_Col_SlotBlue;
            Pcs_GaugeLineParticle.startColor = Collector.m_Col_SlotBlue;
            Pcs_RingParticle.startColor = Collector.m_Col_SlotBlue;
        }
        else if (m_card.m_Info.Type.Equals(CardType.Build))
        {
            Img_Gauge.color = Collector.m_Col_Build;
            Pcs_GaugeLineParticle.startColor = Collector.m_Col_Build;
            Pcs_RingParticle.startColor = Collector.m_Col_Build;
        }
        else if (m_card.m_Info.Type.Equals(CardType.Army))
        {
            Img_Gauge.color = Collector.m_Col_Army;
            Pcs_GaugeLineParticle.startColor = Collector.m_Col_Army;
            Pcs_RingParticle.startColor = Collector.m_Col_Army;
        }

        // The handle is kept so GameOverSet can stop this countdown.
        m_Corhandle = Timing.RunCoroutine(SlotActiveC());
    }

    public void SlotSet(Card _card, EffectActive ef)
    {
        // The callback is added to any still attached, before SlotInit runs, and is invoked once
        // when the countdown ends.
        m_Effect += ef;
        SlotInit();
        
        if (_card != null)
        {
            m_card = _card;
            Txt_Title.text = m_card.m_Info.Name;

            m_strb.Append(m_card.m_Info.DescriptSetting());

            if (_card.m_Info.PopCost > 0)
            {
                Txt_PopNum.enabled = Img_PopIcon.enabled = true;
                Txt_PopNum.text = _card.m_Info.PopCost.ToString();
            }
            else
            {
                Txt_PopNum.enabled = Img_PopIcon.enabled = false;
            }

            Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/illuste" + m_card.m_Info.ImageIndex);

            if (m_card.m_Info.Type.Equals(CardType.Product))
            {
                Img_Gauge.color = Collector.m_Col_Green;
                Pcs_GaugeLineParticle.startColor = Collector.m_Col_Green;
                Pcs_RingParticle.startColor = Collector.m_Col_Green;
            }
            else if (m_card.m_Info.Type.Equals(CardType.Admin))
            {
                Img_Gauge.color = Collector.m_Col_SlotBlue;
                Pcs_GaugeLineParticle.startColor = Collector.m_Col_SlotBlue;
                Pcs_RingParticle.startColor = Collector.m_Col_SlotBlue;
            }
            else if (m_card.m_Info.Type.Equals(CardType.Build))
            {
                Img_Gauge.color = Collector.m_Col_Build;
                Pcs_GaugeLineParticle.startColor = Collector.m_Col_Build;
                Pcs_RingParticle.startColor = Collector.m_Col_Build;
            }
            else if (m_card.m_Info.Type.Equals(CardType.Army))
            {
                Img_Gauge.color = Collector.m_Col_Army;
                Pcs_GaugeLineParticle.startColor = Collector.m_Col_Army;
                Pcs_RingParticle.startColor = Collector.m_Col_Army;
            }
            Txt_Descript.text = m_strb.ToString().Replace("\\n", "\n");
        }
        else
        {
            // Without a card the slot is blue with no cost badge. Title, description and
            // illustration keep their previous values, and the countdown uses the current
            // sum_time.
            Txt_PopNum.enabled = Img_PopIcon.enabled = false;
            Img_Gauge.color = Collector.m_Col_SlotBlue;
            Pcs_GaugeLineParticle.startColor = Collector.m_Col_SlotBlue;
            Pcs_RingParticle.startColor = Collector.m_Col_SlotBlue;
            m_card = null;
        }

        m_Corhandle = Timing.RunCoroutine(SlotActiveC());
    }

    private IEnumerator<float> SlotActiveC()
    {
        if (m_card != null)
        {
            sum_time = m_card.m_Info.Effect_ValueC;
        }

        var_time = 0;

        // _nodong guards NoDongCheck, which would dereference a null m_card.
        bool _nodong = m_card != null ? true : false;
        // Gauge drain per timer second. Fill is 1 after SlotInit, so speed is -1/sum_time: with
        // sum_time 10 it is -0.1, leaving fill at 0.5 and the holder rotated -180 degrees after 5
        // timer seconds. A sum_time of 0 skips the loop.
        float speed = (0 - Img_Gauge.fillAmount) / sum_time;
        float delta = 0f;

        while (var_time < sum_time && !m_SlotOver)
        {
            if (_nodong && NoDongCheck())
            {
                // For listed cards each frame's time is multiplied by the admin value, so a value
                // of 2 ends a 10-second slot after 5 real seconds.
                delta = Time.deltaTime * GameMgr.Instance._AdminMgr.GetAdmin25Value();
            }
            else
            {
                delta = Time.deltaTime;
            }
            var_time += delta;

            Tf_GaugeParticle.localRotation = Quaternion.Euler(new Vector3(0, 0, -(var_time / sum_time) * 360));
            Img_Gauge.fillAmount = (Img_Gauge.fillAmount + speed * delta);

            // Remaining seconds from 0 to 199 are truncated and used as an index into
            // Defines.Arr_Int, so 12.7 left gives index 12. A remainder outside that range is
            // formatted directly.
            if (sum_time - var_time >= 0 && sum_time - var_time <= 199f)
            {
                Txt_Time.text = Defines.Arr_Int[(int)(sum_time - var_time)];
            }
            else
            {
                Txt_Time.text = ((int)(sum_time - var_time)).ToString();
            }
            yield return 0.0f;
        }
        // Forces an exact empty gauge, since the per-frame steps can leave a small remainder or
        // overshoot.
        Img_Gauge.fillAmount = 0;

        // Both branches drop the slot from List_BSlot, pool it and relayout. Only a running game
        // plays the sound and may fire the callback.
        if (!GameMgr.Instance._EventMgr.m_GameOver)
        {
            if (m_Effect != null && !m_SlotOver)
            {
                m_Effect(m_card); // an event slot holds no card and its callback gets null
                m_Effect = null;
            }
            GameMgr.Instance._SfxMgr.PlaySfx(SoundList._BonusSlot);
            GameMgr.Instance._SlotMgr.List_BSlot.Remove(this);
            GameMgr.Instance._SlotMgr.Pool_BonusSlot.AddObj(gameObject);
            GameMgr.Instance._SlotMgr.LineUpList();
        }
        else
        {
            GameMgr.Instance._SlotMgr.List_BSlot.Remove(this);
            GameMgr.Instance._SlotMgr.Pool_BonusSlot.AddObj(gameObject);
            GameMgr.Instance._SlotMgr.LineUpList();
        }
    }

    private void OnMouseEnter()                                           //  설명
    {
        if (!Obj_Descript.activeSelf)
        {
            Obj_Descript.SetActive(true);
        }
    }

    private void OnMouseExit()                                               // 설명 꺼짐
    {
        Obj_Descript.SetActive(false);
    }

    /// <summary>
    /// Same behaviour as the collider hover handlers, callable from other code.
    /// </summary>
    public void MouseEnter()
    {
        if (!Obj_Descript.activeSelf)
        {
            Obj_Descript.SetActive(true);
        }
    }

    public void MouseExit()
    {
        Obj_Descript.SetActive(false);
    }

    /// <summary>
    /// Stops the countdown so none of its end-of-timer steps run, then returns the object to the
    /// pool.
    /// </summary>
    public void GameOverSet()
    {
        Timing.KillCoroutines(m_Corhandle);
        GameMgr.Instance._SlotMgr.Pool_BonusSlot.AddObj(gameObject);
    }
}
