/// <summary>
/// Colour of a unit hit blink or glow.
/// </summary>
public enum ColorType
{
    White,
    Red,
    Green,
    Blue
}
