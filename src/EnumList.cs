/// <summary>
/// Holder of enums keyed to card indexes.
/// </summary>
public static class EnumList
{
    /// <summary>
    /// Building (card) indexes of the stone-throwing buildings: 118 throws plain stones, 14 (the
    /// quarry) throws stones that also stun.
    /// </summary>
    public enum BuildName
    {
        Harardness = 14,
        Arrow = 118
    }
}
