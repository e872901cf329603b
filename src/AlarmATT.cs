/// <summary>
/// Kind of a line alarm. Indexes AlarmMgr.Ref_ATT, so that array needs one text per value in this order.
/// </summary>
public enum AlarmATT
{
    Wave = 0,
    Monster = 1,
    Attack = 2,
    Treasure = 3,
    Merchant = 4,
    Building = 5,
    NPC = 6
}
