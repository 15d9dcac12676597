/// <summary>
/// Drink sizes, where None is -1 and SmallBeer is 0.
/// </summary>
public enum DrinkType
{
    None = -1,
    SmallBeer,
    MiddleBeer,
    BigBeer
}
