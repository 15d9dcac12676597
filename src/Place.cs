/*
 * A map location whose type decides which buildings it has, with an 11-row table holding each
 * good's price, trend, percentage and required level. Prices are randomized for a new place and
 * drift each day: the percentage moves between the good's min and max and bounces at the ends.
 * Special offers multiply a price until the player leaves, when the price is reset to an extreme.
 * The place also keeps its outgoing connections, lets the player dig at mines and ruins, and saves
 * itself field by field; LoadPlace must read the fields in SavePlace's order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Place
{
  private int id;
  private string name;
  private PlaceType type;
  private int lastDayVisited;
  private string description;
  private MarketPSM market;
  private Exchange exchange;
  private Bar bar;
  public string prefabName;
  private List<Connection> connections;

  private List<SpecialOffer> usedOffersList;
  private Connection tempConnection;

  //[0] - price, [1] - trend (-1 or 1), [2] - prcent, [3] - required level
  public int[,] prices = new int[11, 4]
  {
    { 10, 1, 0, 0 },{ 20, 1, 0, 0 },{ 25, 1, 0, 1 },{ 30, 1, 0, 3 },{ 35, 1, 0, 5 },{ 40, 1, 0, 0 },{ 45, 1, 0, 0 },{ 50, 1, 0, 2 },{ 60, 1, 0, 4 },{ 80, 1, 0, 6 },{ 100, 1, 0, 0 }
  };

  /// <summary>
  /// One entry per good, parallel to the price rows; OnEnter turns entries that reached 0 back into
  /// -1 when not loading.
  /// </summary>
  public int[] goodLimits = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

  /// <summary>
  /// Used by LoadPlace. It keeps the passed arrays and list by reference instead of copying them,
  /// and it rebuilds the buildings from the type, since buildings are not saved.
  /// </summary>
  public Place(int id, string name, PlaceType type, string description, int lastDayVisited, int[,] prices, List<Connection> connections, int[] goodLimits, string pn)
  {
    this.connections = connections;
    this.prices = prices;
    this.goodLimits = goodLimits;
    this.id = id;
    this.name = name;
    this.type = type;
    this.description = description;
    this.lastDayVisited = lastDayVisited;
    if (this.HasMarket)
      this.market = new MarketPSM();
    if (this.HasExchange)
      this.exchange = new Exchange();
    if (this.HasBar)
      this.bar = new Bar();
    this.prefabName = pn;
  }

  /// <summary>
  /// Builds a new place: it starts from the default price table, gets no connections, leaves
  /// lastDayVisited at 0, and randomizes every price.
  /// </summary>
  public Place(int id, string name, PlaceType type, float xpos, float ypos, string description, string pn)
  {
    this.connections = new List<Connection>();
    this.id = id;
    this.name = name;
    this.type = type;
    this.description = description;
    if (this.HasMarket)
      this.market = new MarketPSM();
    if (this.HasExchange)
      this.exchange = new Exchange();
    if (this.HasBar)
      this.bar = new Bar();
    this.prefabName = pn;
    // Must run after the type is set, since villages roll prices from a halved maximum.
    this.RandomizeAllPrices();
  }

  public void SavePlace(BinaryWriter bw)
  {
    bw.Write(this.id);
    // Name and description are stored as localization keys; the Name and Description properties
    // translate them when read.
    bw.Write(this.name);
    bw.Write((int)this.type);
    bw.Write(this.lastDayVisited);
    bw.Write(this.description);
    bw.Write(this.prefabName);
    // Connections and prices are each written with a count first, so the loader knows how many
    // items to read.
    this.SaveConnections(bw);
    this.SavePrices(bw);
    bw.Write(this.goodLimits.Length);
    for (int i = 0; i < this.goodLimits.Length; i++)
    {
      bw.Write(this.goodLimits[i]);
    }
  }

  public static Place LoadPlace(BinaryReader br)
  {
    int id = br.ReadInt32();
    string name = br.ReadString();
    PlaceType type = (PlaceType)br.ReadInt32();
    int lastDayVisited = br.ReadInt32();
    string description = br.ReadString();
    string pn = br.ReadString();
    List<Connection> connections = LoadConnections(br);
    int[,] prices = LoadPrices(br);
    // The limits length comes from the stream, not from the number of price rows.
    int l = br.ReadInt32();
    int[] goodLimits = new int[l];
    for (int i = 0; i < l; i++)
    {
      goodLimits[i] = br.ReadInt32();
    }
    return new Place(id, name, type, description, lastDayVisited, prices, connections, goodLimits, pn);
  }

  //Properties
  public int ID
  {
    get
    {
      return this.id;
    }
  }

  public string Name
  {
    get
    {
      return TraderManager.Instance.GetString(this.name);
    }
  }

  public PlaceType Type
  {
    get
    {
      return this.type;
    }
  }

  public int LastDayVisited
  {
    get
    {
      return this.lastDayVisited;
    }
    set
    {
      this.lastDayVisited = value;
    }
  }

  public string Description
  {
    get
    {
      return TraderManager.Instance.GetString(this.description);
    }
  }

  public MarketPSM Market
  {
    get
    {
      return this.market;
    }
  }

  public Exchange Exchange
  {
    get
    {
      return this.exchange;
    }
  }

  public Bar Bar
  {
    get
    {
      return this.bar;
    }
  }

  public List<Connection> Connections
  {
    get
    {
      return this.connections;
    }
  }

  public bool HasMarket
  {
    get
    {
      // True for every type except Ruins and Mine.
      if (this.type != PlaceType.Ruins)
        return this.type != PlaceType.Mine;
      else return false;
    }
  }

  public bool HasExchange
  {
    get
    {
      return this.type == PlaceType.City || this.type == PlaceType.Port;
    }
  }

  public bool HasBar
  {
    get
    {
      return this.type == PlaceType.City || this.type == PlaceType.Port;
    }
  }

  public bool isVillage
  {
    get
    {
      return this.type == PlaceType.Village;
    }
  }

  public bool isMine
  {
    get
    {
      return this.type == PlaceType.Mine;
    }
  }

  public bool isRuins
  {
    get
    {
      return this.type == PlaceType.Ruins;
    }
  }

  public bool isMineOrRuins
  {
    get { return (this.type == PlaceType.Ruins || this.type == PlaceType.Mine); }
  }

  public int GetLimit(Goods g)
  {
    return goodLimits[(int)g];
  }

  //Events

  public void OnEnter(bool loading = false)
  {
    // Patrons are rerolled on every entry, including when loading, so they are never saved.
    if (HasBar)
      this.Bar.SetBeerMans();
    if (loading) return;
    for (int i = 0; i < goodLimits.Length; i++)
    {
      // Skipped when loading, so saved limits come back as they were.
      if (goodLimits[i] == 0)
        goodLimits[i] = -1;
    }
  }

  public void RisePrices(List<SpecialOffer> offers)
  {
    // A null or empty list returns early and leaves any earlier used-offers list in place.
    if (offers == null || offers.Count == 0)
      return;
    // The list is rebuilt on each call and is consumed by ManageUsedOffers when the player leaves.
    this.usedOffersList = new List<SpecialOffer>();
    for (int index = 0; index < offers.Count; ++index)
    {

      this.ChangePriceFromOffer(offers[index].good, offers[index].up);
      offers[index].SetUsed();
      this.usedOffersList.Add(offers[index]);
    }
  }

  public void ManageUsedOffers()
  {
    if (this.usedOffersList == null)
      return;
    for (int index = 0; index < this.usedOffersList.Count; ++index)
    {
      // A raised price is reset to the good's global maximum with a falling trend, and a lowered
      // price to the minimum with a rising trend; the percentage column is left as it was.
      if (this.usedOffersList[index].up)
      {
        this.prices[(int) this.usedOffersList[index].good, (int) PricesArray.Price] = TraderGlobals.Instance.goods[(int) this.usedOffersList[index].good, (int) GoodsArr.MaxPrice];
        this.prices[(int) this.usedOffersList[index].good, (int) PricesArray.Trend] = -1;
      }
      else
      {
        this.prices[(int) this.usedOffersList[index].good, (int) PricesArray.Price] = TraderGlobals.Instance.goods[(int) this.usedOffersList[index].good, (int) GoodsArr.MinPrice];
        this.prices[(int) this.usedOffersList[index].good, (int) PricesArray.Trend] = 1;
      }
    }
    // Cleared so the same offers are not applied again the next time the player leaves.
    this.usedOffersList = null;
  }

  public void SavePrices(BinaryWriter bw)
  {
    // Writes the row count first, then four values per row in the column order Availability,
    // Percentage, Price, Trend; LoadPrices reads in the same order and always makes four columns.
    bw.Write(prices.GetLength(0));
    for (int i = 0; i < prices.GetLength(0); i++)
    {
      bw.Write(prices[i, (int)PricesArray.Availability]);
      bw.Write(prices[i, (int)PricesArray.Percentage]);
      bw.Write(prices[i, (int)PricesArray.Price]);
      bw.Write(prices[i, (int)PricesArray.Trend]);
    }
  }

  public static int[,] LoadPrices(BinaryReader br)
  {
    int l = br.ReadInt32();
    int[,] prices = new int[l, 4];
    for (int i = 0; i < l; i++)
    {
      prices[i, (int)PricesArray.Availability] = br.ReadInt32();
      prices[i, (int)PricesArray.Percentage] = br.ReadInt32();
      prices[i, (int)PricesArray.Price] = br.ReadInt32();
      prices[i, (int)PricesArray.Trend] = br.ReadInt32();
    }
    return prices;
  }

  public void ChangePriceFromOffer(Goods g, bool rise)
  {
    // Raising multiplies the price by 2.2 and lowering multiplies it by 0.4, both floored; for
    // example, 45 becomes 99 or 18.
    if (rise)
      this.prices[(int) g, (int) PricesArray.Price] = Mathf.FloorToInt(this.prices[(int) g, (int) PricesArray.Price] * 2.2f);
    else
      this.prices[(int) g, (int) PricesArray.Price] = Mathf.FloorToInt(this.prices[(int) g, (int) PricesArray.Price] * 0.4f);
  }

  private void SetAllPercentages()
  {
    for (int index = 0; index < this.prices.GetLength(0); ++index)
      this.SetPricePercentage((Goods) index);
  }

  public void SetPricePercentage(Goods g)
  {
    int min;
    int max;
    // Diamonds use fixed bounds of 50 and 150; other goods ask TraderManager for their global
    // bounds.
    if (g == Goods.Diamonds)
    {
      min = 50;
      max = 150;
    }
    else
    {
      min = TraderManager.Instance.GetMinPrice(g);
      max = TraderManager.Instance.GetMaxPrice(g);
    }
    // The price's position between min and max as a floored percentage; for example, price 100
    // with bounds 50 and 150 gives 50.
    int percentage = Mathf.FloorToInt(100f * (GetPrice(g) - min) / (max - min));
    SetPercentage(g, percentage);
  }

  private int GetAvailability(Goods g)
  {
    return prices[(int)g, (int)PricesArray.Availability];
  }

  public bool isGoodAvailable(Goods g, Player player)
  {
    bool unavailable;
    switch (this.type)
    {
      case PlaceType.Village:
        // Villages offer only the first five goods, indexes 0 to 4, and both villages and cities
        // or ports check the required level in the table; every other place type offers nothing.
        unavailable = (int) g >= 5 || player.Level < this.GetAvailability(g);
        break;
      case PlaceType.City:
      case PlaceType.Port:
        unavailable = player.Level < this.GetAvailability(g);
        break;
      default:
        unavailable = true;
        break;
    }
    return !unavailable;
  }

  public bool isGoodAvailablePerPlayerLevel(Goods g, Player player)
  {
    // Checks only the level, whatever the place type.
    return player.Level >= GetAvailability(g);
  }
  public void OnLeave()
  {
    // Counts are reset so the next visit can offer quests again.
    if (this.HasMarket)
      this.market.count = 0;
    if (this.HasBar)
      this.bar.count = 0;
    if (this.HasExchange)
      this.exchange.count = 0;
    // The day is recorded before the offer prices are reset.
    this.lastDayVisited = TraderManager.Instance.CurrentPlayer.Day;
    if (this.HasMarket)
      this.ManageUsedOffers();
    if (this.HasMarket)
      this.market.Clear();
    if (this.HasBar)
      this.bar.Clear();
    if (!this.HasExchange)
      return;
    this.exchange.Clear();
  }

  private void SaveConnections(BinaryWriter bw)
  {
    bw.Write(this.connections.Count);
    for (int i = 0; i < connections.Count; i++)
    {
      this.connections[i].SaveConnection(bw);
    }
  }

  public static List<Connection> LoadConnections(BinaryReader br)
  {
    int l = br.ReadInt32();
    List<Connection> connections = new List<Connection>();
    for (int i = 0; i < l; i++)
    {
      connections.Add(Connection.ReadConnection(br));
    }
    return connections;
  }

  public void RandomizePrice(Goods g)
  {
    // Diamonds roll a price from 50 to 149 and a random trend.
    if (g == Goods.Diamonds)
    {
      int price = TraderManager.r.Next(50, 150);
      int trend = TraderManager.r.Next(0, 2) != 1 ? -1 : 1;
      this.SetPrice(g, price);
      this.SetTrend(g, trend);
      this.SetPricePercentage(g);
    }
    else
    {
      int max = TraderManager.Instance.GetMaxPrice(g);
      int min = TraderManager.Instance.GetMinPrice(g);
      // Villages halve the maximum for every good. If that drops below the minimum it is raised
      // back to it, and Next then returns the minimum; for example, bounds of 20 and 30 give a max
      // of 15, clamped to 20, so the price is 20.
      if (this.type == PlaceType.Village)
        max /= 2;
      if (max < min)
        max = min;
      // Next excludes max, so the price is at most max - 1 unless max equals min.
      int price = TraderManager.r.Next(min, max);
      int trend = TraderManager.r.Next(0, 2) == 1 ? 1 : -1;
      this.SetPrice(g, price);
      this.SetTrend(g, trend);
      this.SetPricePercentage(g);

    }
  }
  public void RandomizeAllPrices()
  {
    for (int index = 0; index < this.prices.GetLength(0); ++index)
      this.RandomizePrice((Goods) index);
  }

  public bool isAvailable(Goods g)
  {
    return false;
  }

  public int GetPercentage(Goods g)
  {
    return prices[(int)g, (int)PricesArray.Percentage];
  }

  public int GetPrice(Goods g)
  {
    return prices[(int)g, (int)PricesArray.Price];
  }

  public int GetTrend(Goods g)
  {
    return this.prices[(int) g, (int) PricesArray.Trend];
  }

  private void SetTrend(Goods g, int trend)
  {
    this.prices[(int) g, (int) PricesArray.Trend] = trend;
  }

  public int[,] GetPriceList()
  {
    return this.prices;
  }

  public List<PriceListItem> GetPriceListForMarket()
  {
    List<PriceListItem> priceListItemList = new List<PriceListItem>();
    // Stops one short of the row count, so the last good is left out; each value comes from
    // TraderManager, not straight from this table.
    for (int index = 0; index < this.prices.GetLength(0) - 1; ++index)
    {
      TraderManager instance = TraderManager.Instance;
      string goodName = instance.GetGoodName((Goods) index);
      int price = instance.GetPrice((Goods) index);
      bool isAvailable = instance.isGoodAvailable((Goods) index);
      int sellPrice = instance.GetSellPrice((Goods) index);
      int goodsAmountInBag = instance.GetGoodsAmountInBag((Goods) index);
      int avgPrice = instance.GetAvgPrice((Goods) index);
      priceListItemList.Add(new PriceListItem(goodName, price, isAvailable, sellPrice, goodsAmountInBag, avgPrice));
    }
    return priceListItemList;
  }

  //Set & Change Data
  public void ChangePriceGood(Goods g, int currentDay)
  {
    int max;
    int min;
    int percentage = GetPricePercentage(g);
    // The step is the day number times a roll of 0 to 5, so moves grow as the game goes on; for
    // example, day 10 with a roll of 3 moves 30 points.
    int step = currentDay * (TraderManager.r.Next(0, 6));
    if (g == Goods.Diamonds)
    {
      max = 150;
      min = 50;
    }
    else
    {
      max = TraderManager.Instance.GetMaxPrice(g);
      min = TraderManager.Instance.GetMinPrice(g);
      // Here only goods with an index above 4 get the halved village maximum.
      if (this.type == PlaceType.Village && (int) g > 4)
        max /= 2;
      if (max < min)
        max = min;
    }
    switch (this.GetTrend(g))
    {
      case -1:
        percentage -= step;
        break;
      case 1:
        percentage += step;
        break;
    }
    // A step past 100 can bounce off both ends; the bounces repeat every 200 points.
    percentage %= 200;
    // C# % keeps the sign, so a fall below zero stays negative until it is mirrored here; for
    // example, 10 falling by 30 gives -20, mirrored to 20 with a rising trend.
    if (percentage < 0)
    {
      percentage = 0 - percentage;
      this.SetTrend(g, 1);
    }
    // Also catches a value mirrored from below -100; for example, 80 rising by 30 gives 110,
    // mirrored to 90 with a falling trend.
    if (percentage > 100)
    {
      percentage = 200 - percentage;
      this.SetTrend(g, -1);
    }
    // Maps the percentage back to a price; for example, 90 percent with bounds of 20 and 40 gives
    // 20 + 18 = 38.
    int price = min + Mathf.FloorToInt((float) percentage * (max - min) / 100f);
    this.SetPrice(g, price);
    this.SetPercentage(g, percentage);
  }

  public string Dig(Player p, out bool mapUsed, out bool foundAny)
  {
    mapUsed = false;
    foundAny = false;
    int diamonds = 1;
    // With fewer than 10 jumps nothing is found. The first try at the player's current place
    // records the search and says nothing was found, and a repeat try gets the search-again
    // message.
    if (TraderManager.Instance.CurrentPlayer.Jumps < 10)
    {
      if (p.LastSearch == p.CurrentPlaceId)
      {
        if (type == PlaceType.Mine)
          return TraderManager.Instance.GetString("M_SearchMine");
        return TraderManager.Instance.GetString("M_SearchRuin");
      }
      p.LastSearch = p.CurrentPlaceId;
      return TraderManager.Instance.GetString(type == PlaceType.Mine ? "M_MineNothing" : "M_RuinNothing");
    }
    // Only mines and ruins yield diamonds: 1 plus Next(People * 3). A map, if carried, is spent
    // for Next(People * 2) more; for example, 2 people with a map get 1 to 9.
    if (this.HasDiamonds())
    {
      if (p.Maps > 0)
      {
        p.RemoveMaps(1);
        mapUsed = true;
        diamonds += TraderManager.r.Next(p.People * 2);
      }
      diamonds += TraderManager.r.Next(p.People * 3);
    }
    else
      diamonds = 0;
    // Jumps are reset after any dig past the threshold, even an empty one.
    TraderManager.Instance.CurrentPlayer.ResetJumps();
    p.LastSearch = p.CurrentPlaceId;
    foundAny = diamonds > 0;
    switch (diamonds)
    {
      case 0:
        return TraderManager.Instance.GetString(type == PlaceType.Mine ? "M_MineNothing" : "M_RuinNothing");
      case 1:
        // AddDiamonds runs before AmountOfDiamonds is read, so the message shows the new total.
        TraderManager.Instance.AddDiamonds(diamonds);
        return string.Format(TraderManager.Instance.GetString(type == PlaceType.Mine ? "M_MineFound1/X" : "M_RuinFound1/X"), TraderManager.Instance.CurrentPlayer.AmountOfDiamonds);
      default:
        TraderManager.Instance.AddDiamonds(diamonds);
        return string.Format(TraderManager.Instance.GetString(type == PlaceType.Mine ? "M_MineFoundX/X" : "M_RuinFoundX/X"), diamonds, TraderManager.Instance.CurrentPlayer.AmountOfDiamonds);
    }
  }

  //Getters
  private int GetPricePercentage(Goods g)
  {
    return this.prices[(int) g, (int) PricesArray.Percentage];
  }

  //Setters
  private void SetPercentage(Goods g, int perc)
  {
    this.prices[(int) g, (int) PricesArray.Percentage] = perc;
  }

  private void SetPrice(Goods g, int price)
  {
    this.prices[(int) g, (int) PricesArray.Price] = price;
  }

  public void ChangeAllGoodsPrices(int currentDay)
  {
    for (int index = 0; index < this.prices.GetLength(0); ++index)
      this.ChangePriceGood((Goods) index, currentDay);
  }

  public void addConnection(int distance, int targetID, PlaceConnectionType type, int id)
  {
    this.connections.Add(new Connection(distance, targetID, type, id));
  }

  /// <summary>
  /// Matches on the target place id, not on the connection's own id; getConnectionByID does the
  /// same and returns the first match or null.
  /// </summary>
  public bool hasConnectionWith(int targetID)
  {
    for (int index = 0; index < this.connections.Count; ++index)
    {
      if (this.connections[index].targetID == targetID)
        return true;
    }
    return false;
  }

  public Connection getConnectionByID(int ID)
  {
    for (int index = 0; index < this.connections.Count; ++index)
    {
      if (this.connections[index].targetID == ID)
        return this.connections[index];
    }
    return null;
  }

  public int getDistanceTo(int targetID)
  {
    // Returns -1 when there is no connection; tempConnection keeps the result of the last lookup.
    if ((this.tempConnection = this.getConnectionByID(targetID)) != null)
      return this.tempConnection.distance;
    return -1;
  }

  public int GetCheapestTravelCost()
  {
    // Assumes at least one connection, since the list indexer throws on an empty list. The cost
    // for each target is asked of TraderManager.
    int cheapest = TraderManager.Instance.GetTravelCost(this.id, this.connections[0].targetID);
    for (int index = 1; index < this.connections.Count; ++index)
    {
      if (TraderManager.Instance.GetTravelCost(this.id, this.connections[index].targetID) < cheapest)
        cheapest = TraderManager.Instance.GetTravelCost(this.id, this.connections[index].targetID);
    }
    return cheapest;
  }

  public bool HasDiamonds()
  {
    // True only for Mine and Ruins.
    if (this.type != PlaceType.Mine)
      return this.type == PlaceType.Ruins;
    return true;
  }
}
