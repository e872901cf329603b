/// <summary>
/// What a unit is doing.
/// </summary>
public enum UnitState
{
    Non,
    Idle,
    Walk,
    Attack,
    Attack2,
    Push,
    FreeMove,
    Order,
    Rush,
    Reload,
    Jump,
    Heal,
    Shouting,
    Stun,
    Death
}
