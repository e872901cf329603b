/// <summary>
/// Highlight line drawn around a card.
/// </summary>
public enum CardLine
{
    Off,
    Green,
    Blue
}
