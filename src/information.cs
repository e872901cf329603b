namespace information
{
    /// <summary>
    /// Placeholder so the namespace exists; nothing in it is used.
    /// </summary>
    internal static class InformationDummy
    {
    }
}
