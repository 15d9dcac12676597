/// <summary>
/// Result of selling an item: not enough in bag, or OK.
/// </summary>
public enum SellItemMessage {
    NotEnoughInBag,
    OK
}
