/// <summary>
/// Indexes Buff.m_Slot, one slot per value; Buff.cs hard-codes Fire 3, Order 4, AtkDown 7 and SpdDown 8.
/// </summary>
public enum BuffIdx
{
    Setback = 0,
    HealDbuff = 1,
    Poison = 2,
    Fire = 3,
    Order = 4,
    AtkUp = 5,
    SpdUp = 6,
    AtkDown = 7,
    SpdDown = 8
}
