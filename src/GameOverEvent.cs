/// <summary>
/// Parameterless handler raised when the game ends.
/// </summary>
public delegate void GameOverEvent();
