/// <summary>
/// Mouse cursor look.
/// </summary>
public enum CursorState
{
    Point,
    Grab,
    Mining
}
