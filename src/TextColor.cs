/// <summary>
/// Colour tag used when numbers are written into card and building texts.
/// </summary>
public enum TextColor
{
    None,
    Green,
    Blue
}
