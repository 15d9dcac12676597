/// <summary>
/// Ranks in declared order, Beggar at 0 up to Aristocrat, then WIN.
/// </summary>
public enum PlayerTitle
{
    Beggar,
    Hawker,
    Trader,
    RegisteredTrader,
    Citizen,
    GuildsMan,
    Merchant,
    Bourgeois,
    Nobleman,
    Aristocrat,
    WIN
}
