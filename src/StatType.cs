/*
 * Statistic identifiers, the StatType values that the platform stat methods and stat records take.
 */
using GooglePlayGames.BasicApi;

public enum StatType
{
    /// <summary>
    /// Values count from 0 in declared order, so MarketMoneySpent is 8.
    /// </summary>
    TraveledDays,
    BridgedPassed,
    FerryPassed,
    TownsVisited,
    VillagesVisited,
    BuildingsVisited,
    MarketTransactions,
    TotalFortune,
    MarketMoneySpent,
    MarketMoneyEarned,
    MarketMoneyProfit,
    MarketTotalWeight,
    GoodsLost,
    TavernBeer,
    TavernVine,
    TavernRum,
    CrewHired,
    SpecialistHired,
    MoneyOnSalary,
    CrewDied,
    ItemsFound,
    ItemsBought,
    ItemsSold,
    ItemsIdentify,
    CartsBought,
    SeaShipsBought,
    AirShipsBought,
    VehiclesBroken,
    VehiclesRepaired,
    BribeGiven,
    KnifeGameCount,
    KnifeGameBilans,
    QuestsSuccess,
    QuestsFailed,
    LuckCards
}
