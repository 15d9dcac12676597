/// <summary>
/// Result of buying an item, naming which limit blocked it or OK.
/// </summary>
public enum BuyItemMessage
{
    NotEnoughGold,
    BeyondCartCapacity,
    NotEnoughGoodsInPlace,
    OK
}
