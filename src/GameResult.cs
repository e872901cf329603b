/// <summary>
/// How a run ended.
/// </summary>
public enum GameResult
{
    Lose,
    GiveUp
}
