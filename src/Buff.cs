/*
 * Tracks timed status effects on one unit. Each application adds its value to a running total and
 * a per-kind list, shows the kind's icon slot, and starts an MEC coroutine that undoes the entry
 * after its duration. Other code reads the totals directly or through GetAtkValue and GetSpdValue.
 * VineOff, FireOff, TotemOff and BuffOff remove entries ahead of their timers. The AtkDown and
 * SpdDown expiry paths check the list first so a removed entry is not subtracted twice. BuffInit
 * must run before BuffSet, which does nothing without a bound unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MEC;

public class Buff : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)BuffIdx throughout, so the Inspector order must match the enum. Some methods
    /// also use the fixed indices 3, 4, 7 and 8.
    /// </summary>
    [SerializeField] private BuffSlot[] m_Slot;
    [HideInInspector] public Transform Tf;

    /// <summary>
    /// GetAtkValue adds m_AtkDownSum to m_AtkUpSum, so a lowering entry only reduces attack if it
    /// is stored negative.
    /// </summary>
    [HideInInspector] public System.Int32 m_AtkUpSum;
    [HideInInspector] public System.Int32 m_AtkDownSum;

    [HideInInspector] public float m_SpdUpSum;
    [HideInInspector] public float m_SpdDownSum;
    [HideInInspector] public float m_PoisonSum;
    /// <summary>
    /// m_OrderSum, m_SetbackSum and m_HealDbuffSum hold the latest applied value rather than a sum;
    /// see BuffTimeSetC.
    /// </summary>
    [HideInInspector] public float m_OrderSum;
    [HideInInspector] public float m_SetbackSum;
    [HideInInspector] public float m_HealDbuffSum;

    [HideInInspector] public System.Int32 m_FireSum;

    /// <summary>
    /// Each list keeps one entry per active application so expiry can remove exactly one matching
    /// value. Duplicates are allowed, and List.Remove drops the first equal one.
    /// </summary>
    private List<System.Int32> List_AtkUp = new List<Int32>();
    private List<System.Int32> List_AtkDown = new List<Int32>();
    private List<float> List_SpdUp = new List<float>();
    private List<float> List_SpdDown = new List<float>();
    private List<float> List_Poison = new List<float>();
    private List<System.Int32> List_Fire = new List<Int32>();
    private List<System.Int32> List_Order = new List<Int32>();
    private List<System.Int32> List_Setback = new List<Int32>();
    private List<System.Int32> List_HealDbuff = new List<Int32>();
    /// <summary>
    /// Kinds whose icon is listed for display, in activation order; PosSetting lays icons out in
    /// this order.
    /// </summary>
    private List<BuffIdx> List_Buff = new List<BuffIdx>();

    [HideInInspector] public GameUnit m_Gameunit;
    /// <summary>
    /// Every handle started by BuffSet is kept here so AllBuffOff and OnDestroy can stop pending
    /// expiries. The list only shrinks when one of those two methods clears it.
    /// </summary>
    [HideInInspector] public List<CoroutineHandle> List_Corhandle = new List<CoroutineHandle>();

    [HideInInspector]public bool m_TotemCheck;


    /// <summary>
    /// Handle of the most recently started timer. BuffSet returns it even when it refuses to start
    /// a new one.
    /// </summary>
    CoroutineHandle _corReturn = new CoroutineHandle();

    /// <summary>
    /// Binds the owning unit and clears the totem flag; the transform is cached once and kept
    /// across reuse.
    /// </summary>
    public void BuffInit(GameUnit _unit)
    {
        m_Gameunit = _unit;
        m_TotemCheck = false;
        if (Tf == null) Tf = transform;
    }

    /// <summary>
    /// Starts one timed entry of kind _idx. If the unit is missing, dead or at 0 HP, nothing is
    /// applied and the previous handle is returned. The first entry of a kind shows its slot and
    /// appends the kind to List_Buff. Later entries of the same kind only stack another timer. The
    /// value itself is applied in the coroutine's first segment.
    /// </summary>
    public CoroutineHandle BuffSet(BuffIdx _idx, float value, float time)
    {
        if (m_Gameunit == null || m_Gameunit.m_State == UnitState.Death || m_Gameunit.m_HP <= 0)
            return _corReturn;

        if (!m_Slot[((int)_idx)].gameObject.activeSelf)
        {
            m_Slot[(int)_idx].gameObject.SetActive(true);
            List_Buff.Add(_idx);

            BufInfo _info = new BufInfo()
            {
                time = time,
                Index = _idx,
                Value = value
            };
            List_Corhandle.Add(_corReturn = Timing.RunCoroutine(BuffTimeSetC(_info)));
        }
        else
        {
            BufInfo _info = new BufInfo()
            {
                time = time,
                Index = _idx,
                Value = value
            };
            List_Corhandle.Add(_corReturn = Timing.RunCoroutine(BuffTimeSetC(_info)));
        }

        // Re-spaces the icons, since a new slot may have just appeared.
        PosSetting();
        return _corReturn;
    }

    /// <summary>
    /// Applies two kinds with one shared duration. Each kind passes through the single-kind guard
    /// separately.
    /// </summary>
    public void BuffSet(BuffIdx _idx1, BuffIdx _idx2, float value1, float value2, float time)
    {
        BuffSet(_idx1, value1, time);
        BuffSet(_idx2, value2, time);
        PosSetting();
    }

    /// <summary>
    /// Works in two phases. Before the wait it adds info.Value to the kind's total and list. After
    /// info.time seconds it takes the value back out, and once the kind's list is empty it drops
    /// the kind from List_Buff, hides its slot and re-spaces the icons. Int32-backed kinds truncate
    /// through the cast, so 2.7 is applied and removed as 2.
    /// </summary>
    IEnumerator<float> BuffTimeSetC(BufInfo info)
    {
        if (info.Index.Equals(BuffIdx.AtkUp))
        {
            m_AtkUpSum += (System.Int32)info.Value;
            List_AtkUp.Add((System.Int32)info.Value);
        }
        else if (info.Index.Equals(BuffIdx.AtkDown))
        {
            m_AtkDownSum += (System.Int32)info.Value;
            List_AtkDown.Add((System.Int32)info.Value);
        }
        else if (info.Index.Equals(BuffIdx.SpdUp))
        {
            m_SpdUpSum += info.Value;
            List_SpdUp.Add(info.Value);
        }
        else if (info.Index.Equals(BuffIdx.SpdDown))
        {
            m_SpdDownSum += info.Value;
            List_SpdDown.Add(info.Value);
        }
        else if (info.Index.Equals(BuffIdx.Poison))
        {
            m_PoisonSum += info.Value;
            List_Poison.Add(info.Value);
        }
        else if (info.Index.Equals(BuffIdx.Fire))
        {
            m_FireSum += (System.Int32)info.Value;
            List_Fire.Add((System.Int32)info.Value);
        }
        else if (info.Index.Equals(BuffIdx.Order))
        {
            // Order, Setback and HealDbuff overwrite rather than accumulate: the newest
            // application wins, while older entries wait in their list.
            m_OrderSum = (System.Int32)info.Value;
            List_Order.Add((System.Int32)info.Value);

            // The icon follows the sign of the newest Order value: a positive value picks one
            // sprite, and zero or negative picks the other. m_Slot[4] is addressed directly here.
            m_Slot[4].Spr_Icon.sprite = m_OrderSum > 0
                ? Func.Instance.LoadSprite("GameScene/UI/UI_Icon_Moveing_Right")
                : Func.Instance.LoadSprite("GameScene/UI/UI_Icon_Moveing_Left");
        }
        else if (info.Index.Equals(BuffIdx.Setback))
        {
            m_SetbackSum = (System.Int32)info.Value;
            List_Setback.Add((System.Int32)info.Value);
        }
        else if (info.Index.Equals(BuffIdx.HealDbuff))
        {
            m_HealDbuffSum = (System.Int32)info.Value;
            List_HealDbuff.Add((System.Int32)info.Value);
        }
        // If AllBuffOff or OnDestroy kills this coroutine during the wait, the removal below never
        // runs.
        yield return Timing.WaitForSeconds(info.time);

        // AtkUp is tested in its own if, and the chain below starts again at AtkDown. An AtkUp
        // entry matches none of those later branches.
        if (info.Index.Equals(BuffIdx.AtkUp))
        {
            m_AtkUpSum -= (System.Int32)info.Value;
            List_AtkUp.Remove((System.Int32)info.Value);
            if (List_AtkUp.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }

        if(info.Index.Equals(BuffIdx.AtkDown))
        {
            // Guards against the entry already being removed, for example by TotemOff, which would
            // otherwise subtract the value twice.
            if (List_AtkDown.Contains((System.Int32)info.Value))
            {
                m_AtkDownSum -= (System.Int32)info.Value;
                List_AtkDown.Remove((System.Int32)info.Value);
                if (List_AtkDown.Count.Equals(0))
                {
                    List_Buff.Remove(info.Index);
                    m_Slot[((int)info.Index)].gameObject.SetActive(false);
                    PosSetting();
                }
            }
            else
                Log_Controller.Log("Warning : 잔여 AtkDown Buff 효과가 없습니다.");
        }
        else if (info.Index.Equals(BuffIdx.SpdUp))
        {
            m_SpdUpSum -= info.Value;
            List_SpdUp.Remove(info.Value);
            if (List_SpdUp.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.SpdDown) && List_SpdDown.Contains(info.Value))
        {
            // The Contains guard skips entries VineOff has already taken out.
            m_SpdDownSum -= info.Value;
            List_SpdDown.Remove(info.Value);
            if (List_SpdDown.Count.Equals(0))
            {
                // When the last slowing entry ends, the unit's MoveReCall runs before the slot is
                // hidden.
                m_Gameunit.MoveReCall();
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.Poison))
        {
            m_PoisonSum -= info.Value;
            List_Poison.Remove(info.Value);
            if (List_Poison.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.Fire))
        {
            m_FireSum -= (System.Int32)info.Value;
            List_Fire.Remove((System.Int32)info.Value);
            if (List_Fire.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.Order) && m_Slot[((int)info.Index)].gameObject.activeSelf)
        {
            // Order, Setback and HealDbuff only expire while their slot is visible, so after
            // BuffOff their pending timers do nothing. After removal, the current value falls back
            // to the newest remaining entry, or 0. Example: Order list [1, -1] has value -1. When
            // 1 expires, the list is [-1] and the value stays -1. When -1 expires, the list is
            // empty, the value is 0 and the slot is hidden.
            List_Order.Remove((System.Int32)info.Value);
            m_OrderSum = List_Order.Count > 0 ? List_Order[List_Order.Count - 1] : 0;
            if (List_Order.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.Setback) && m_Slot[((int)info.Index)].gameObject.activeSelf)
        {
            List_Setback.Remove((System.Int32)info.Value);
            m_SetbackSum = List_Setback.Count > 0 ? List_Setback[List_Setback.Count - 1] : 0;
            if (List_Setback.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if (info.Index.Equals(BuffIdx.HealDbuff) && m_Slot[((int)info.Index)].gameObject.activeSelf)
        {
            List_HealDbuff.Remove((System.Int32)info.Value);
            m_HealDbuffSum = List_HealDbuff.Count > 0 ? List_HealDbuff[List_HealDbuff.Count - 1] : 0;
            if (List_HealDbuff.Count.Equals(0))
            {
                List_Buff.Remove(info.Index);
                m_Slot[((int)info.Index)].gameObject.SetActive(false);
                PosSetting();
            }
        }
    }

    /// <summary>
    /// Cancels one SpdDown entry early. value is the magnitude and the stored entry is -value, so
    /// VineOff(0.3) removes a -0.3 entry and adds 0.3 back to the total. Nothing happens if the
    /// unit is dead, no such entry exists, or the total is already 0.
    /// </summary>
    public void VineOff(float value)
    {
        if(m_Gameunit.m_State != UnitState.Death && List_SpdDown.Contains(-value) && m_SpdDownSum != 0)
        {
            m_SpdDownSum += value;
            List_SpdDown.Remove(-value);
            if (List_SpdDown.Count.Equals(0))
            {
                m_Gameunit.MoveReCall();
                List_Buff.Remove(BuffIdx.SpdDown);
                // m_Slot[8] is addressed by number here, not through BuffIdx.
                m_Slot[8].gameObject.SetActive(false);
                PosSetting();
            }
        }
    }

    /// <summary>
    /// Removes one Fire entry of the given value early and hides m_Slot[3] once no Fire entries
    /// remain.
    /// </summary>
    public void FireOff(System.Int32 value)
    {
        m_FireSum -= value;
        List_Fire.Remove(value);
        if (List_Fire.Count.Equals(0))
        {
            List_Buff.Remove(BuffIdx.Fire);
            m_Slot[3].gameObject.SetActive(false);
            PosSetting();
        }
    }

    /// <summary>
    /// atk must equal the stored entry, sign included, for the list removal to match. The total is
    /// reduced by atk either way.
    /// </summary>
    public void TotemOff(System.Int32 atk)
    {
        m_AtkDownSum -= atk;
        List_AtkDown.Remove(atk);
        if (List_AtkDown.Count.Equals(0))
        {
            List_Buff.Remove(BuffIdx.AtkDown);
            m_Slot[7].gameObject.SetActive(false);
            PosSetting();
        }
    }

    /// <summary>
    /// Clears a kind outright, but only for Fire, Order, Setback or HealDbuff and only while its
    /// slot is visible; other kinds are ignored. For Fire, one entry is dropped from the front of
    /// the list. The other three are emptied and their value reset to 0, so their pending timers
    /// find the slot hidden and skip.
    /// </summary>
    public void BuffOff(BuffIdx idx)
    {
        if(idx == BuffIdx.Fire && m_Slot[((int)idx)].gameObject.activeSelf)
        {
            List_Fire.RemoveAt(0);
            List_Buff.Remove(idx);
            if (List_Fire.Count.Equals(0))
            {
                List_Buff.Remove(idx);
                m_Slot[((int)idx)].gameObject.SetActive(false);
                PosSetting();
            }
        }
        else if(idx == BuffIdx.Order && m_Slot[((int)idx)].gameObject.activeSelf)
        {
            m_OrderSum = 0;
            List_Order.Clear();
            if (List_Buff.Contains(idx))
                List_Buff.Remove(idx);
            m_Slot[((int)idx)].gameObject.SetActive(false);
            PosSetting();
        }
        else if(idx == BuffIdx.Setback && m_Slot[((int)idx)].gameObject.activeSelf)
        {
            m_SetbackSum = 0;
            List_Setback.Clear();
            if (List_Buff.Contains(idx))
                List_Buff.Remove(idx);
            m_Slot[((int)idx)].gameObject.SetActive(false);
            PosSetting();
        }
        else if (idx == BuffIdx.HealDbuff && m_Slot[((int)idx)].gameObject.activeSelf)
        {
            m_HealDbuffSum = 0;
            List_HealDbuff.Clear();
            if (List_Buff.Contains(idx))
                List_Buff.Remove(idx);
            m_Slot[((int)idx)].gameObject.SetActive(false);
            PosSetting();
        }
    }

    /// <summary>
    /// Centres the visible icons on x = 0 with 0.2 spacing and keeps each icon's y. Icon i of n
    /// goes to (i - (n - 1) / 2) * 0.2, so four icons land at -0.3, -0.1, 0.1 and 0.3. A count of 0
    /// or above 7 leaves positions unchanged.
    /// </summary>
    void PosSetting()
    {
        if(List_Buff.Count.Equals(2))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.1f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(0.1f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(1))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(0f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(3))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.2f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(0f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[2])].Tf.localPosition = new Vector3(0.2f, m_Slot[((int)List_Buff[2])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(4))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.3f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(-0.1f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[2])].Tf.localPosition = new Vector3(0.1f, m_Slot[((int)List_Buff[2])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[3])].Tf.localPosition = new Vector3(0.3f, m_Slot[((int)List_Buff[3])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(5))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.4f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(-0.2f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[2])].Tf.localPosition = new Vector3(0f, m_Slot[((int)List_Buff[2])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[3])].Tf.localPosition = new Vector3(0.2f, m_Slot[((int)List_Buff[3])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[4])].Tf.localPosition = new Vector3(0.4f, m_Slot[((int)List_Buff[4])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(6))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.5f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(-0.3f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[2])].Tf.localPosition = new Vector3(-0.1f, m_Slot[((int)List_Buff[2])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[3])].Tf.localPosition = new Vector3(0.1f, m_Slot[((int)List_Buff[3])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[4])].Tf.localPosition = new Vector3(0.3f, m_Slot[((int)List_Buff[4])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[5])].Tf.localPosition = new Vector3(0.5f, m_Slot[((int)List_Buff[5])].Tf.localPosition.y, 0);
        }
        else if(List_Buff.Count.Equals(7))
        {
            m_Slot[((int)List_Buff[0])].Tf.localPosition = new Vector3(-0.6f, m_Slot[((int)List_Buff[0])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[1])].Tf.localPosition = new Vector3(-0.4f, m_Slot[((int)List_Buff[1])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[2])].Tf.localPosition = new Vector3(-0.2f, m_Slot[((int)List_Buff[2])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[3])].Tf.localPosition = new Vector3(0f, m_Slot[((int)List_Buff[3])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[4])].Tf.localPosition = new Vector3(0.2f, m_Slot[((int)List_Buff[4])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[5])].Tf.localPosition = new Vector3(0.4f, m_Slot[((int)List_Buff[5])].Tf.localPosition.y, 0);
            m_Slot[((int)List_Buff[6])].Tf.localPosition = new Vector3(0.6f, m_Slot[((int)List_Buff[6])].Tf.localPosition.y, 0);
        }
    }

    /// <summary>
    /// True when the kind is in List_Buff, which means its icon is listed for display.
    /// </summary>
    public bool BufCheck(BuffIdx idx)
    {
        if (List_Buff.Contains(idx))
            return true;
        return false;
    }

    /// <summary>
    /// Stops every pending timer before zeroing the totals. Otherwise a timer finishing later would
    /// subtract from the zeroed totals. All slots are hidden at the end, so no re-layout is needed.
    /// </summary>
    public void AllBuffOff()
    {
        for(int i = 0; i < List_Corhandle.Count; i++)
        {
            if(List_Corhandle[i].IsRunning)
                Timing.KillCoroutines(List_Corhandle[i]);
        }
        List_Corhandle.Clear();

        // m_FireSum is reset below with the other totals.
        m_TotemCheck = false;

        List_AtkUp.Clear();
        List_AtkDown.Clear();
        List_Fire.Clear();
        List_Poison.Clear();
        List_SpdUp.Clear();
        List_SpdDown.Clear();
        List_Order.Clear();
        List_Setback.Clear();
        List_HealDbuff.Clear();

        m_HealDbuffSum = 0;
        m_SetbackSum = 0;
        m_AtkUpSum = 0;
        m_AtkDownSum = 0;
        m_PoisonSum = 0;
        m_SpdUpSum = 0;
        m_SpdDownSum = 0;
        m_OrderSum = 0;
        m_FireSum = 0;

        for (int i = 0; i < m_Slot.Length; i++)
            m_Slot[i].gameObject.SetActive(false);
        List_Buff.Clear();
    }

    /// <summary>
    /// Net attack modifier from adding both totals; for example, +5 and -3 give 2.
    /// </summary>
    public System.Int32 GetAtkValue()
    {
        return m_AtkUpSum + m_AtkDownSum;
    }

    /// <summary>
    /// Speed multiplier of 1 + (up + down), floored at 0.1. For example, +0.2 and -0.5 give 0.7,
    /// while a net of -0.95 gives 0.1 instead of 0.05.
    /// </summary>
    public float GetSpdValue()
    {
        if(m_SpdUpSum + m_SpdDownSum < 0)
        {
            if(m_SpdUpSum + m_SpdDownSum < -0.9f)
            {
                return 0.1f;
            }
            else
                return 1 + (m_SpdUpSum + m_SpdDownSum);
        }
        else
            return 1 + (m_SpdUpSum + m_SpdDownSum);
    }

    /// <summary>
    /// Stops this component's pending timers so none of them runs against a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < List_Corhandle.Count; i++)
        {
            if (List_Corhandle[i].IsRunning)
                Timing.KillCoroutines(List_Corhandle[i]);
        }
        List_Corhandle.Clear();
    }
}

/// <summary>
/// Icon holder for one kind: BuffTimeSetC swaps its sprite for Order, and PosSetting moves its
/// transform.
/// </summary>
public class BuffSlot : MonoBehaviour
{
    public SpriteRenderer Spr_Icon;
    public Transform Tf;
}
