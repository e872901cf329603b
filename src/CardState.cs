/// <summary>
/// Where a card object is being shown.
/// </summary>
public enum CardState
{
    Default,
    Show,
    Used,
    View,
    Dic,
    Tuto
}
