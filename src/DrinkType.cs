/// <summary>
/// Declared from small to big, so the numbers follow size: 0, 1, 2.
/// </summary>
public enum DrinkType
{
    SmallBeer,
    MiddleBeer,
    BigBeer
}
