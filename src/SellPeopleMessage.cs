/// <summary>
/// Result of selling people: at minimum count, carts must go first, or OK.
/// </summary>
public enum SellPeopleMessage
{
    MinimalCount,
    SellCartsFirst,
    OK
}
