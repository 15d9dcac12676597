/// <summary>
/// Scene to load next: the game or the menu.
/// </summary>
public enum TargetScene
{
    Game,
    Menu
}
