/*
 * Holds the single shared game model. StartNewGame or LoadGame must run before most members,
 * because the player and the parts stay null until one of them does. Market, exchange and tavern
 * calls work on the current place through the places manager and change the player's cash, goods,
 * carts and people. TravelTo is the only member here that moves the player: it charges the fare,
 * adds days, moves prices, may apply a route event, records ports, mines and routes, and checks
 * achievements. Saving writes every part into one binary stream in a fixed order, and loading
 * reads it back in that same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's model: owns the player, the places, the quests, the special offers and the
/// achievements of the running game, and holds the rules of trading, travel, titles and saving.
/// </summary>
public class TraderManager
{
    /// <summary>
    /// Selling uses integer division, so three carts pay back 3 * 200 / 2 = 300.
    /// </summary>
    public const int CART_PRICE = 200;      // a cart sells back for half
    public const int MAN_PRICE = 50;
    public const int STOCK_MIN = 50;        // units a market holds of a good when first asked
    /// <summary>
    /// The stock range is inclusive, because BuyGoods passes STOCK_MAX + 1 as the exclusive upper
    /// bound of Random.Next.
    /// </summary>
    public const int STOCK_MAX = 150;
    /// <summary>
    /// TravelTo compares r.Next(100), which runs from 0 to 99, against this value, so 20 of the 100
    /// outcomes bring an event.
    /// </summary>
    private const int EVENT_CHANCE = 20;    // percent of trips with a road or sea event

    /// <summary>
    /// Events are drawn with equal weight. DiseaseEvent is in both tables, so it can strike on land
    /// and at sea.
    /// </summary>
    private static readonly TravelMessage[] landEvents = new TravelMessage[]
    {
        TravelMessage.BanditsEvent, TravelMessage.ArmyEvent, TravelMessage.BearEvent, TravelMessage.WetRoadEvent,
        TravelMessage.TreeEvent, TravelMessage.WheelEvent, TravelMessage.DiseaseEvent
    };
    private static readonly TravelMessage[] seaEvents = new TravelMessage[]
    {
        TravelMessage.KrakenEvent, TravelMessage.StormEvent, TravelMessage.SandBankEvent, TravelMessage.DiseaseEvent
    };

    /// <summary>
    /// Instance creates this lazily. ReleaseInstance drops it, and the next access builds a fresh
    /// manager with no player.
    /// </summary>
    private static TraderManager instance;
    /// <summary>
    /// One generator serves the stock draws, the event rolls and the event delays.
    /// </summary>
    public static System.Random r = new System.Random();

    private Player player;
    private PlacesManager placesManager;
    private QuestManager questManager;
    private SpecialOffers specialOffers;
    private Achievements achievements;
    private Tutorials tutorials;
    private bool haveWon;

    public static TraderManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TraderManager();
            }
            return instance;
        }
    }

    public static void ReleaseInstance()
    {
        instance = null;
    }

    private void CreateParts()
    {
        // StartNewGame and LoadGame both call this. It resets the tutorials and the won flag but
        // leaves creating the player to the caller.
        placesManager = new PlacesManager(this);
        questManager = new QuestManager();
        specialOffers = new SpecialOffers();
        achievements = new Achievements();
        tutorials = Tutorials.None;
        haveWon = false;
    }

    /// <summary>
    /// Builds a new world from the tables and puts a new player in the start place.
    /// </summary>
    public void StartNewGame(int slot)
    {
        CreateParts();
        player = new Player();
        // Places and their connections are set before the start place is entered below, since
        // CurrentPlace reads from the places manager.
        placesManager.SetDefaultPlaces(TraderGlobals.towns);
        placesManager.SetDefaultConnections();
        questManager.ImportQuests(TraderGlobals.Instance.quests, TraderGlobals.Instance.questTexts);
        specialOffers.ImportSpecialOffers(TraderGlobals.Instance.specialOffers);
        achievements.SetDefaults();
        // The start place is entered as on arrival, so it gets the same per-visit setup as places
        // reached by TravelTo.
        CurrentPlace.OnEnter();
    }

    public Player CurrentPlayer
    {
        get { return player; }
    }

    public string GetString(string key)
    {
        return Localization.current[key];
    }

    #region Market

    public List<PriceListItem> PriceList
    {
        get { return CurrentPlace.GetPriceListForMarket(); }
    }

    public int GetPrice(Goods g)
    {
        return CurrentPlace.GetPrice(g);
    }

    /// <summary>
    /// The market pays its price less the good's difference (column 2 of the goods table).
    /// </summary>
    public int GetSellPrice(Goods g)
    {
        // A price of 30 with a difference of 4 sells for 26.
        return GetPrice(g) - TraderGlobals.Instance.goods[(int)g, (int)GoodsArr.Diff];
    }

    public int GetMinPrice(Goods g)
    {
        return TraderGlobals.Instance.goods[(int)g, (int)GoodsArr.MinPrice];
    }

    public int GetMaxPrice(Goods g)
    {
        return TraderGlobals.Instance.goods[(int)g, (int)GoodsArr.MaxPrice];
    }

    public int GetWeight(Goods g)
    {
        return TraderGlobals.Instance.goods[(int)g, (int)GoodsArr.Weight];
    }

    public string GetGoodName(Goods g)
    {
        // Names are looked up under I_ plus the enum number, such as I_3.
        return GetString("I_" + (int)g);
    }

    public int GetAvgPrice(Goods g)
    {
        return player.GetAveragePriceOf(g);
    }

    public int GetGoodsAmountInBag(Goods g)
    {
        return player.GetQuantityOf(g);
    }

    public bool isGoodAvailable(Goods g)
    {
        return CurrentPlace.isGoodAvailable(g, player);
    }

    public bool isGoodAvailablePL(Goods g)
    {
        return CurrentPlace.isGoodAvailablePerPlayerLevel(g, player);
    }

    public CanBuyMessage CanBuy(Goods g)
    {
        // The checks run in this order and the first failure is reported. Cash and space are
        // tested for a single unit only.
        if (!isGoodAvailable(g))
        {
            return CanBuyMessage.NotAvailable;
        }
        if (player.Cash < GetPrice(g))
        {
            return CanBuyMessage.NoMoney;
        }
        if (!player.CanTakeLoad(g, 1))
        {
            return CanBuyMessage.NotEnoughSpace;
        }
        return CanBuyMessage.OK;
    }

    /// <summary>
    /// As many as the cash and the free capacity allow; the market's stock is learnt on buying.
    /// </summary>
    public int GetMaxBuy(Goods g)
    {
        // Cash 100 at price 30 allows 3 and free load 20 at weight 7 allows 2, so the answer is 2.
        // Integer division rounds down.
        return Math.Min(player.Cash / GetPrice(g), player.AvailableLoad / GetWeight(g));
    }

    public int GetMaxSell(Goods g)
    {
        return player.GetQuantityOf(g);
    }

    public int GetQuanLimitOfGood(Goods g)
    {
        return CurrentPlace.GetLimit(g);
    }

    /// <summary>
    /// Checks cash, then capacity, then the place's stock: a limit of -1 means the stock is not
    /// known yet and is drawn now; what is bought is taken off it, and 0 is sold out until the
    /// next visit (Place.OnEnter).
    /// </summary>
    public BuyItemMessage BuyGoods(Goods g, int qty)
    {
        int price = GetPrice(g);
        // Cash and capacity are tested before the stock is drawn, so a purchase refused for either
        // reason leaves the stock unknown at -1.
        if (player.Cash < price * qty)
        {
            return BuyItemMessage.NotEnoughGold;
        }
        if (!player.CanTakeLoad(g, qty))
        {
            return BuyItemMessage.BeyondCartCapacity;
        }
        Place place = CurrentPlace;
        if (place.goodLimits[(int)g] < 0)
        {
            place.goodLimits[(int)g] = r.Next(STOCK_MIN, STOCK_MAX + 1);
        }
        // A request above the stock fails as a whole, and nothing is bought in part.
        if (qty > place.goodLimits[(int)g])
        {
            return BuyItemMessage.NotEnoughGoodsInPlace;
        }
        // The stock falls before the player pays and takes the goods. AddGoods receives the unit
        // price paid.
        place.goodLimits[(int)g] -= qty;
        player.RemoveCash(price * qty);
        player.AddGoods(g, price, qty);
        return BuyItemMessage.OK;
    }

    public void SellGoods(Goods g, int qty)
    {
        // Selling more than is held does nothing and reports nothing.
        if (qty > player.GetQuantityOf(g))
        {
            return;
        }
        // The player gets the sell price, which is the market price less the good's difference,
        // not the buy price.
        int price = GetSellPrice(g);
        RemoveFromBag(g, qty);
        player.AddCash(price * qty);
    }

    private void RemoveFromBag(Goods g, int qty)
    {
        player.RemoveGoodsFromBag(g, qty);
        // Once a good is gone from the bag, its average price is reset.
        if (player.GetQuantityOf(g) == 0)
        {
            player.ResetAveragePrice(g);
        }
    }

    #endregion

    #region Exchange and tavern

    /// <summary>
    /// The exchange pays the place's diamond price for each diamond.
    /// </summary>
    public int DiamondPrice
    {
        get { return CurrentPlace.GetPrice(Goods.Diamonds); }
    }

    public void SellDiamonds()
    {
        // All diamonds held are sold at once, at the full place price with no difference taken
        // off, unlike SellGoods.
        int qty = player.AmountOfDiamonds;
        int price = DiamondPrice;
        RemoveFromBag(Goods.Diamonds, qty);
        player.AddCash(price * qty);
    }

    public void AddDiamonds(int qty)
    {
        // Diamonds gained this way are added with a paid price of 0.
        player.AddGoods(Goods.Diamonds, 0, qty);
    }

    public int CartBuyPrice
    {
        get { return CART_PRICE; }
    }

    /// <summary>
    /// Cash is checked first; every cart needs a man to drive it.
    /// </summary>
    public BuyCartMessage CanBuyCarts(int qty)
    {
        // With 3 men and 2 carts, buying 2 carts fails for want of people. When both cash and men
        // fall short, NotEnoughGold is the answer.
        if (player.Cash < qty * CART_PRICE)
        {
            return BuyCartMessage.NotEnoughGold;
        }
        if (player.Carts + qty > player.People)
        {
            return BuyCartMessage.NotEnoughPeople;
        }
        return BuyCartMessage.OK;
    }

    public void BuyCarts(int qty)
    {
        // A refused purchase is dropped without a message, and CanBuyCarts gives the reason.
        if (CanBuyCarts(qty) != BuyCartMessage.OK)
        {
            return;
        }
        player.RemoveCash(qty * CART_PRICE);
        player.AddCarts(qty);
    }

    public bool CanSellCarts(int qty)
    {
        return player.CanSellCarts(qty);
    }

    public void SellCarts(int qty)
    {
        if (!CanSellCarts(qty))
        {
            return;
        }
        player.RemoveCarts(qty);
        player.AddCash(qty * CART_PRICE / 2);
    }

    public bool CanBuyPeople(int qty)
    {
        return player.Cash >= qty * MAN_PRICE;
    }

    public void BuyPeople(int qty)
    {
        if (!CanBuyPeople(qty))
        {
            return;
        }
        player.RemoveCash(qty * MAN_PRICE);
        player.AddPeople(qty);
        // This is tested after every purchase, so FinishAchievment is called again on each later
        // purchase while the crew is 10 or more.
        if (player.People >= 10)
        {
            FinishAchievment((int)AchievementID.ASmallArmy);
        }
    }

    /// <summary>
    /// One man always stays, and no man leaves while he is needed to drive a cart.
    /// </summary>
    public SellPeopleMessage CanSackPeople(int qty)
    {
        // With 4 men and 3 carts, sacking 4 gives MinimalCount, and sacking 2 gives SellCartsFirst
        // because 2 men would be left for 3 carts.
        if (player.People - qty < 1)
        {
            return SellPeopleMessage.MinimalCount;
        }
        if (player.People - qty < player.Carts)
        {
            return SellPeopleMessage.SellCartsFirst;
        }
        return SellPeopleMessage.OK;
    }

    public void SackPeople(int qty)
    {
        if (CanSackPeople(qty) != SellPeopleMessage.OK)
        {
            return;
        }
        player.RemovePeople(qty);
    }

    public BeerMan GetBeerman(int beerman)
    {
        // beerman is an index into the list of the current place's bar.
        return CurrentPlace.Bar.beerMans[beerman];
    }

    public BeerMan BuyBeer(DrinkType drink, int beerman)
    {
        return CurrentPlace.Bar.BuyBeer(drink, beerman);
    }

    public bool IsBeerManDrunk(int beerman)
    {
        return CurrentPlace.Bar.IsBeermanDrunk(beerman);
    }

    public void SetBeerManDrunk(int beerman)
    {
        CurrentPlace.Bar.SetBeermanDrunk(beerman);
    }

    public void BuyMap(int cost)
    {
        // The caller sets the cost, and without enough cash nothing changes.
        if (player.Cash < cost)
        {
            return;
        }
        player.RemoveCash(cost);
        player.AddMaps(1);
    }

    public List<SpecialOffer> GetAvailableOffers(Place place)
    {
        return specialOffers.GetAvailableOffers(place);
    }

    public SpecialOffer GetSpecialOfferById(int id)
    {
        return specialOffers.GetOfferById(id);
    }

    #endregion

    #region Travel and places

    public Place CurrentPlace
    {
        // TravelTo calls OnLeave on this place before changing player.CurrentPlaceId, and reads it
        // again afterwards for the place arrived at.
        get { return placesManager.CurrentPlace; }
    }

    public int CurrentPlaceId
    {
        get { return player.CurrentPlaceId; }
    }

    public List<Connection> CurrentPlaceConnections
    {
        get { return CurrentPlace.Connections; }
    }

    public Place GetPlaceById(int id)
    {
        return placesManager.getPlaceByID(id);
    }

    public int GetTravelCost(int fromId, int toId)
    {
        // The ids are turned into places before the cost is asked for.
        return placesManager.GetTravelCost(GetPlaceById(fromId), GetPlaceById(toId));
    }

    public string GetTravelCostString(int placeId)
    {
        return string.Format(GetString("M_TravelCost"), GetTravelCost(CurrentPlaceId, placeId));
    }

    public bool CanTravelTo(int placeId)
    {
        // This is the same test TravelTo makes, but a refusal here is not counted.
        return player.Cash >= GetTravelCost(CurrentPlaceId, placeId);
    }

    /// <summary>
    /// Without the fare nothing happens but the refusal is counted (Player.NoMoney). Otherwise the
    /// fare is paid, the trip takes as many days as the route's distance, prices move by those
    /// days, and in EVENT_CHANCE percent of trips an event of the route's kind strikes.
    /// </summary>
    public TravelEvent TravelTo(int placeId)
    {
        TravelEvent te = new TravelEvent();
        int cost = GetTravelCost(CurrentPlaceId, placeId);
        if (player.Cash < cost)
        {
            // IsGameOver needs this refusal counter to be nonzero, and a paid trip below resets
            // it.
            player.AddNoMoney();
            te.msgType = TravelMessage.NotEnoughCash;
            te.evtType = EventType.NoEvent;
            te.text = string.Format(GetString("EV_NotEnoughCash"), cost);
            return te;
        }
        // The route is looked up on the place being left, before the player's place id changes.
        Connection connection = CurrentPlace.getConnectionByID(placeId);
        player.RemoveCash(cost);
        player.ResetNoMoney();
        CurrentPlace.OnLeave();
        player.CurrentPlaceId = placeId;

        te.msgType = TravelMessage.OK;
        // Bridge routes start out as land events, and RouteEvent turns them into bridge events
        // when one strikes.
        te.evtType = connection.type == PlaceConnectionType.Sea ? EventType.SeaEvent : EventType.LandEvent;
        te.text = string.Format(GetString("EV_OK"), cost);
        // A distance of 3 plus a 2-day delay makes a 5-day trip, and prices then move by 5 days.
        int days = connection.distance;
        if (r.Next(100) < EVENT_CHANCE)
        {
            days += RouteEvent(connection.type, te);
        }
        player.AddDay(days);
        player.AddJump();
        player.IncrementAchDays();
        placesManager.ChangeAllGoodsPrices(days);

        Place place = CurrentPlace;
        placesManager.AddUsedConnection(connection.id);
        if (place.Type == PlaceType.Port)
        {
            placesManager.AddVisitedPort(placeId);
        }
        if (place.isMineOrRuins)
        {
            placesManager.AddVisitedMine(placeId);
        }
        // The new place is entered before the active special offers raise its prices.
        place.OnEnter();
        place.RisePrices(specialOffers.GetActiveOffersForPlace(place));
        CheckTravelAchievments();
        // Without a running TraderGame, no change notice is sent.
        if (TraderGame.Instance != null)
        {
            TraderGame.Instance.OnPlaceChange();
        }
        return te;
    }

    /// <summary>
    /// Picks an event for the route and applies it; returns the days it costs. An event that
    /// would take nothing (no cash, no goods) leaves the trip OK.
    /// </summary>
    private int RouteEvent(PlaceConnectionType type, TravelEvent te)
    {
        TravelMessage msg;
        // Bridge routes always get the bridge toll, sea routes draw from four events, and every
        // other route draws from seven.
        if (type == PlaceConnectionType.Bridge)
        {
            msg = TravelMessage.BridgeEvent;
        }
        else if (type == PlaceConnectionType.Sea)
        {
            msg = seaEvents[r.Next(seaEvents.Length)];
        }
        else
        {
            msg = landEvents[r.Next(landEvents.Length)];
        }
        int amount = 0;
        int days = 0;
        switch (msg)
        {
            case TravelMessage.BridgeEvent:
                // The toll is 10 per cart, so 3 carts pay 30, capped at the cash held.
                amount = TakeCash(10 * player.Carts);
                break;
            case TravelMessage.BanditsEvent:
                // Bandits take a fifth of the cash, so 523 gold loses 104.
                amount = TakeCash(player.Cash / 5);
                break;
            case TravelMessage.WheelEvent:
                amount = TakeCash(20 * player.Carts);
                break;
            case TravelMessage.DiseaseEvent:
                amount = TakeCash(20 * player.People);
                break;
            case TravelMessage.ArmyEvent:
            case TravelMessage.KrakenEvent:
                amount = TakeGoods();
                break;
            default:
                // Bear, wet road, tree, storm and sand bank events delay the trip by 1 to 3 days,
                // and the day count is also the amount shown.
                days = r.Next(1, 4);
                amount = days;
                break;
        }
        // If nothing is taken, there is no event: the message stays OK with the EV_OK text and no
        // achievement is given. Delays are at least one day, so they always get past this check.
        if (amount == 0)
        {
            return 0;
        }
        te.msgType = msg;
        if (type == PlaceConnectionType.Bridge)
        {
            te.evtType = EventType.BridgeEvent;
        }
        // The text key is EV_ plus the event's name, such as EV_BanditsEvent, with the amount as
        // its first argument.
        te.text = string.Format(GetString("EV_" + msg), amount);
        FinishAchievment((int)AchievementID.ABraveHeart);
        // Only delays add days, and cash and goods events return 0.
        return days;
    }

    private int TakeCash(int amount)
    {
        // The amount is clamped between 0 and the cash held, so a toll of 60 against 40 gold takes
        // 40.
        amount = Math.Max(0, Math.Min(amount, player.Cash));
        if (amount > 0)
        {
            player.RemoveCash(amount);
        }
        return amount;
    }

    /// <summary>
    /// A quarter of each good carried (diamonds excepted) is lost.
    /// </summary>
    private int TakeGoods()
    {
        int taken = 0;
        // Only goods numbered below Diamonds are taken.
        for (int i = 0; i < (int)Goods.Diamonds; i++)
        {
            // This takes an integer quarter, so 7 units lose 1 and fewer than 4 lose none.
            int qty = player.GetQuantityOf((Goods)i) / 4;
            RemoveFromBag((Goods)i, qty);
            taken += qty;
        }
        return taken;
    }

    public string Dig(out bool usedMap, out bool found)
    {
        return CurrentPlace.Dig(player, out usedMap, out found);
    }

    #endregion

    #region Quests, titles, end

    public List<Quest> GetQuestsByParams(BuildingType type, int placeId)
    {
        return questManager.GetQuests(type, placeId);
    }

    public List<Quest> AllActiveQuests
    {
        get { return questManager.getActiveQuests(); }
    }

    public int ActiveQuestsCount
    {
        get { return questManager.GetActiveQuestsCount(); }
    }

    public int FinishedQuests
    {
        get { return questManager.GetFinishedQuestCount(); }
    }

    public int TotalQuests
    {
        get { return questManager.GetTotalQuestCount(); }
    }

    public void CheckQuestCountAchievment()
    {
        // Both thresholds are tested on each call, so at 10 or more both achievements are finished
        // again.
        if (FinishedQuests >= 5)
        {
            FinishAchievment((int)AchievementID.AnHonestMan);
        }
        if (FinishedQuests >= 10)
        {
            FinishAchievment((int)AchievementID.HelperOfHumanity);
        }
    }

    private void CheckTravelAchievments()
    {
        // SeaDog needs every port to be visited. JewelEye counts mines and ruins together,
        // matching how TravelTo records them through isMineOrRuins.
        if (placesManager.GetVisitedPortCount() >= CountPlaces(PlaceType.Port))
        {
            FinishAchievment((int)AchievementID.SeaDog);
        }
        if (placesManager.GetVisitedMinesCount() >= CountPlaces(PlaceType.Mine) + CountPlaces(PlaceType.Ruins))
        {
            FinishAchievment((int)AchievementID.JewelEye);
        }
        if (placesManager.GetUsedConnectionsCount() >= 10)
        {
            FinishAchievment((int)AchievementID.Traveller);
        }
        // Explorer compares the routes used with the row count of the connections table.
        if (placesManager.GetUsedConnectionsCount() >= TraderGlobals.Instance.connections.GetLength(0))
        {
            FinishAchievment((int)AchievementID.Explorer);
        }
    }

    private int CountPlaces(PlaceType type)
    {
        int count = 0;
        List<Place> places = placesManager.GetAllPlaces();
        for (int i = 0; i < places.Count; i++)
        {
            if (places[i].Type == type)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Titles only rise: a higher title earned by cash is taken here, once, and reported.
    /// </summary>
    public bool HasPlayerLevelChanged()
    {
        int level = player.CountCurrentLevel();
        // Titles only rise, and the tests below are inclusive, so jumping past Citizen straight to
        // GuildsMan still finishes both achievements.
        if (level <= player.Level)
        {
            return false;
        }
        player.SetLevel(level);
        if (level >= (int)PlayerTitle.Citizen)
        {
            FinishAchievment((int)AchievementID.ToTheTown);
        }
        if (level >= (int)PlayerTitle.GuildsMan)
        {
            FinishAchievment((int)AchievementID.TradeCouncil);
        }
        return true;
    }

    public string PlayerLevelName
    {
        // Title names are keyed as T_ plus the level number.
        get { return GetString("T_" + player.Level); }
    }

    public void EndGame()
    {
        haveWon = true;
    }

    public bool HaveWon
    {
        get { return haveWon; }
    }

    /// <summary>
    /// The player is stuck: a trip was refused for want of cash, the cheapest trip from here is
    /// still too dear, and there is nothing left to sell or to cut (no goods, one cart, one man).
    /// </summary>
    public bool IsGameOver
    {
        get
        {
            // The player can still act after a won game, when no refusal has been counted, or with
            // a spare cart or a spare man.
            if (haveWon || player.NoMoney == 0 || player.Carts > 1 || player.People > 1)
            {
                return false;
            }
            // Diamonds are counted here, unlike in TakeGoods.
            for (int i = 0; i <= (int)Goods.Diamonds; i++)
            {
                if (player.GetQuantityOf((Goods)i) > 0)
                {
                    return false;
                }
            }
            // The last test is whether the cheapest route from here still costs more than the cash
            // held.
            return player.Cash < CurrentPlace.GetCheapestTravelCost();
        }
    }

    public int GetWinCashAmount()
    {
        // The win amount is the titles table entry for WIN.
        return TraderGlobals.Instance.titleReq[(int)PlayerTitle.WIN];
    }

    /// <summary>
    /// Cash and goods at their average price, and 1000 for each finished quest chain.
    /// </summary>
    public int TotalPoints
    {
        // A bag and cash worth 2500 with 3 finished quests scores 5500.
        get { return player.ValueOfCashAndBag + 1000 * FinishedQuests; }
    }

    public void FinishAchievment(int id)
    {
        achievements.FinishAchievment(id);
        // The achievement is recorded in the game's own list and also passed to the platform.
        Platform.SetAchFinished(id);
    }

    public bool IsTutorialFinished(Tutorials t)
    {
        // Tutorials are bit flags, so a combined value counts as finished only when all its bits
        // are set, and None always counts as finished.
        return (tutorials & t) == t;
    }

    public void SetTutorialFinished(Tutorials t)
    {
        tutorials |= t;
    }

    #endregion

    #region Save and load

    /// <summary>
    /// Layout: header (long time, int place, int day, int gold), then player, places, quests,
    /// special offers, achievements and int tutorial flags.
    /// </summary>
    public void SaveGame(int slot)
    {
        // The header comes first so that GetSaveGameInfo can read it without the rest.
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        // The time is stored with DateTime.ToBinary, which DateTime.FromBinary turns back.
        writer.Write(DateTime.Now.ToBinary());
        writer.Write(player.CurrentPlaceId);
        writer.Write(player.Day);
        writer.Write(player.Cash);
        player.WritePlayer(writer);
        placesManager.SavePlaces(writer);
        questManager.SaveQuests(writer);
        specialOffers.SaveSpecialOffers(writer);
        achievements.WriteAchievements(writer);
        writer.Write((int)tutorials);
        // Flush comes before ToArray so that every byte the writer holds reaches the stream.
        writer.Flush();

        Platform platform = Platform.Current;
        string path = platform.GetSaveGameFilePath(slot);
        // The full save goes to a temporary file first, and the existing save at path is not
        // touched until that write is done.
        if (platform.ShouldWriteTempFirst)
        {
            string tempPath = platform.GetSaveGameFilePath(slot, true);
            platform.WriteFile(tempPath, stream.ToArray());
            if (platform.IsFileExists(path))
            {
                platform.DeleteFile(path);
            }
            platform.MoveFile(tempPath, path);
        }
        else
        {
            platform.WriteFile(path, stream.ToArray());
        }
    }

    public void LoadGame(int slot)
    {
        BinaryReader reader = OpenSlot(slot);
        // The header is read only to move the reader past it. The parts are then rebuilt and read
        // in the order SaveGame wrote them, so changing the order in one needs the same change in
        // the other.
        ReadInfo(reader);
        CreateParts();
        player = Player.ReadPlayer(reader);
        placesManager.LoadPlaces(reader);
        questManager.LoadQuests(reader);
        specialOffers.LoadSpecialOffers(reader);
        achievements.ReadAchievements(reader);
        tutorials = (Tutorials)reader.ReadInt32();
        CurrentPlace.OnEnter(true);
    }

    public SaveGameInfo GetSaveGameInfo(int slot)
    {
        return ReadInfo(OpenSlot(slot));
    }

    private static BinaryReader OpenSlot(int slot)
    {
        byte[] data;
        Platform.Current.ReadFile(Platform.Current.GetSaveGameFilePath(slot), out data);
        // The whole slot file is read into memory before any of it is parsed.
        return new BinaryReader(new MemoryStream(data));
    }

    private static SaveGameInfo ReadInfo(BinaryReader reader)
    {
        SaveGameInfo info = new SaveGameInfo();
        info.time = reader.ReadInt64();
        info.place = reader.ReadInt32();
        info.day = reader.ReadInt32();
        info.gold = reader.ReadInt32();
        return info;
    }

    #endregion
}
