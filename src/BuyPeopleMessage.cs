/// <summary>
/// Result of buying people: either not enough gold or OK.
/// </summary>
public enum BuyPeopleMessage
{
    NotEnoughGold,
    OK
}
