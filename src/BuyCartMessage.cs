/// <summary>
/// Result of buying a cart: short of gold, short of people, or OK.
/// </summary>
public enum BuyCartMessage {
    NotEnoughGold,
    NotEnoughPeople,
    OK
}
