/// <summary>
/// One row of the market price list: the good's name, buy and sell price, availability, amount
/// carried and average price, copied as a value.
/// </summary>
public struct PriceListItem
{
  public string name;
  public int price;
  public bool isAvailable;
  public int sellPrice;
  public int youHave;
  public int avgPrice;

  public PriceListItem(string name, int price, bool isAvailable, int sellPrice, int youHave, int avgPrice)
  {
    this.name = name;
    this.price = price;
    this.isAvailable = isAvailable;
    this.sellPrice = sellPrice;
    this.youHave = youHave;
    this.avgPrice = avgPrice;
  }
}
