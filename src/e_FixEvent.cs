/// <summary>
/// FixEvent_DB3 row of the fixed unlock event.
/// </summary>
public static class e_FixEvent
{
    public const int FixedUnlock = 1;
}
