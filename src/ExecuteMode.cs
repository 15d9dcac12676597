/// <summary>
/// How the program runs: full game, movie only or single scene.
/// </summary>
public enum ExecuteMode
{
    Game,
    MovieOnly,
    SingleScene
}
