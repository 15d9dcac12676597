/// <summary>
/// Tradable goods numbered from 0, Food first and Diamonds last.
/// </summary>
public enum Goods
{
    Food,
    Clothes,
    Leather,
    Tools,
    OliveOil,
    Carpets,
    Porcelain,
    Spices,
    Arms,
    Jewelry,
    Diamonds
}
