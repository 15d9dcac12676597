/// <summary>
/// A market building; Building.OnEnter asks for market quests for it.
/// </summary>
public class MarketPSM : Building
{
}
