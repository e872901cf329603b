/// <summary>
/// Centre-screen warning. Indexes AlarmMgr.Ref_MidAlarm, so that array needs one text per value in this order.
/// </summary>
public enum Mid_Alarm
{
    Gold = 0,
    Pop = 1,
    Unit_Card = 2,
    Card_Ground = 3,
    Build_Ground = 4,
    WallReady = 5,
    WallReady_Enemy = 6,
    Unit_Wall = 7,
    Repair = 8,
    Hero_Ability = 9
}
