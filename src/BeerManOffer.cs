/// <summary>
/// Kinds of offer the beer man can make, with Default last.
/// </summary>
public enum BeerManOffer
{
    Info,
    SpecialOffer,
    Map,
    Drunk,
    Default
}
