/// <summary>
/// What the hand is doing.
/// </summary>
public enum CurDeckState
{
    Stand,
    Draw,
    SwapDraw
}
