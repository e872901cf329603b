/// <summary>
/// Wall look. The value is the last number of the wall sprite name "Build18_<level>_<state>".
/// </summary>
public enum WallState
{
    Basic = 0,
    Damage = 1,
    Stop = 2
}
