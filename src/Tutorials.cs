/// <summary>
/// Tutorial bits: five from bit 0, four Start bits from 1 &lt;&lt; 8.
/// </summary>
public enum Tutorials {
    None,
    Cantor = 1 << 0,
    Tavern = 1 << 1,
    Market = 1 << 2,
    Map = 1 << 3,
    MapTown = 1 << 4,
    CantorStart = 1 << 8,
    TavernStart = 1 << 9,
    MarketStart = 1 << 10,
    MapStart = 1 << 11
}
