/// <summary>
/// A randomly generated tavern patron whose ids pick a portrait, a name and a dialog line. SetData
/// chooses whether he gives info, sells a map or tells about a special offer. SetValues then turns
/// the ids into display text, so it must be called after any change to the ids.
/// </summary>
public class BeerMan
{
  
  public int imageId;
  public int nameId;
  public int mapCost;
  public BeerManOffer offerType = BeerManOffer.Default;
  public int specialOfferId = -1;
  public string name = string.Empty;
  public string dialog = string.Empty;
  public int dialogId = -1;

  public BeerMan()
  {
    // Portrait ids run from 0 to 13 and name ids from 0 to 24, since Next's upper bound is
    // exclusive.
    this.imageId = TraderManager.r.Next(0, 14);
    this.nameId = TraderManager.r.Next(0, 25);
  }

  public void RandomizeImage()
  {
    this.imageId = TraderManager.r.Next(0, 14);
  }

  public void RandomizeName()
  {
    this.nameId = TraderManager.r.Next(0, 25);
  }

  public void RandomizeDialogInfoOffer()
  {
    this.dialogId = TraderManager.r.Next(0, 30);
  }

  public void RandomizeDialogMap()
  {
    this.dialogId = TraderManager.r.Next(0, 6);
  }

  public void SetData()
  {
    this.dialogId = TraderManager.r.Next(0, 30);
    // One roll in five gives a patron who does not just give info. If offers are available at the
    // current place he tells about one, though half of those rolls turn him into a map seller
    // instead.
    if (TraderManager.r.Next(0, 5) == 0)
    {
      if (TraderManager.Instance.GetAvailableOffers(TraderManager.Instance.CurrentPlace).Count > 0)
      {
        this.offerType = BeerManOffer.SpecialOffer;
        if (TraderManager.r.Next(0, 2) == 0)
        {
          this.dialogId = TraderManager.r.Next(0, 6);
          this.offerType = BeerManOffer.Map;
          // Map cost runs from 50 to 99.
          this.mapCost = TraderManager.r.Next(0, 50) + 50;
        }
      }
      else
      {
        this.dialogId = TraderManager.r.Next(0, 6);
        this.offerType = BeerManOffer.Map;
        this.mapCost = TraderManager.r.Next(0, 50) + 50;
      }
    }
    else
      this.offerType = BeerManOffer.Info;
  }

  public void SetValues()
  {
    this.name = TraderGlobals.Instance.tavernNames[this.nameId];
    switch (this.offerType)
    {
      case BeerManOffer.Info:
        this.dialog = TraderManager.Instance.GetString(TraderGlobals.Instance.tavernInfo[this.dialogId]);
        break;
      case BeerManOffer.Map:
        this.dialog = string.Format(TraderManager.Instance.GetString(TraderGlobals.Instance.tavernMap[this.dialogId]), this.mapCost);
        break;
      case BeerManOffer.SpecialOffer:
        this.dialog = TraderManager.Instance.GetString(TraderGlobals.Instance.tavernEco[this.dialogId]);
        // The dialog index doubles as the special offer id, so Bar looks up the offer by the
        // rolled line number, 0 to 29.
        this.specialOfferId = this.dialogId;
        break;
    }
  }
}
