/// <summary>
/// Parameterless handler raised when the game shuts down.
/// </summary>
public delegate void GameShutdownEventHandler();
