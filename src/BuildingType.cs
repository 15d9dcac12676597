/// <summary>
/// Three building kinds: bar, market and exchange, numbered from 0.
/// </summary>
public enum BuildingType
{
    Bar,
    Market,
    Exchange
}
