/// <summary>
/// Result of selling carts: not enough carts, or OK.
/// </summary>
public enum SellCartsMessage {
    NotEnoughCarts,
    OK
}
