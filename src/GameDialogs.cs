/// <summary>
/// Identifies every game dialog and popup; None is -1, so Map is 0 and each later entry counts up
/// by one, ending with Scroll at 24.
/// </summary>
public enum GameDialogs
{
    None = -1,
    Map,
    Town,
    Tavern,
    Cantor,
    Market,
    Calculator,
    SellDiamonds,
    BuyCartPopup,
    SellCartPopup,
    FireManPopup,
    HireManPopup,
    BuyBeerPopup,
    BeerBoughtPopup,
    QuestLogPopup,
    SaveGamePopup,
    QuestPopup,
    TravelPopup,
    TitleAchievementPopup,
    SearchMineRuins,
    SellBuyGoodsPopup,
    NoGoodsPopup,
    TutorialPopup,
    BuyFullVersion,
    Popup,
    Scroll
}
