/// <summary>
/// Called on every listener when the game is over.
/// </summary>
public delegate void GameOverEvent();
