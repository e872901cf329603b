/// <summary>
/// Side or role of a unit.
/// </summary>
public enum UnitIndex
{
    Enemy,
    Team,
    Citizen,
    GigantBoss
}
