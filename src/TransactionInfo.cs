/*
 * Enums naming the fields of bag, quest, price, special-offer and goods records, each counting
 * from 0, plus a quest type of nothing, start or end.
 */
using System;

/// <summary>
/// Qty is 0, PriceSum 1 and AvgPrice 2.
/// </summary>
public enum Bag
{
    Qty,
    PriceSum,
    AvgPrice
}

public enum QuestArray
{
    PlaceId,
    BuildingType,
    TextId,
    ReqQuest,
    GoldRew,
    PersonId,
    Type    
}

public enum PricesArray
{
    Price,
    Trend,
    Percentage,
    Availability
}

public enum SpecialOfferArr
{
    Town,
    Good,
    UpDown
}

public enum GoodsArr
{
    MinPrice,
    MaxPrice,
    Diff,
    Weight
}

public enum QuestType {
    Nothing,
    Start,
    End
}
