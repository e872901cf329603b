/// <summary>
/// Screen side returned by ScreenScroll.InCameraCheck (0 is on screen).
/// </summary>
public static class TreasureAultCase
{
    public const int Left = 1;
    public const int Right = 2;
}
