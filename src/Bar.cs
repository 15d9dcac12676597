/// <summary>
/// A tavern building holding three generated patrons, whose portrait, name and dialog ids are
/// rerolled until none of them matches the other two patrons. Buying a drink may replace a patron,
/// charges by drink size unless the patron is drunk, and activates any special offer the patron
/// carries. A patron can also be switched to a drunk state, which gives him a closing line.
/// </summary>
public class Bar : Building
{

  /// <summary>
  /// Fixed at three; SetBeerMan's cases compare against indexes 0, 1 and 2 directly, so the size
  /// cannot change without changing them too.
  /// </summary>
  public BeerMan[] beerMans = new BeerMan[3];

  public void SetBeerMans()
  {
    // All three patrons must exist before any rerolling, because SetBeerMan reads the other two
    // slots and would otherwise hit null entries.
    for (int index = 0; index < this.beerMans.Length; ++index)
    {
      this.beerMans[index] = new BeerMan();
      this.beerMans[index].SetData();
    }
    // The second pass rolls each slot again through SetData, rerolls any clashes against the other
    // two patrons, and then fills in the name and dialog text.
    for (int index = 0; index < this.beerMans.Length; ++index)
    {
      this.SetBeerMan(index);
      this.beerMans[index].SetValues();
    }
  }

  public void SetBeerMan(int beerMan)
  {
    // Indexes above 2 are ignored; negative indexes are not checked.
    if (beerMan > 2)
      return;
    this.beerMans[beerMan].SetData();
    switch (beerMan)
    {
      case 0:
        // Each loop redraws only this patron's value until it differs from both others; dialog
        // redraws stay within the range for the patron's offer type, for example 0 to 5 for maps.
        while (this.beerMans[beerMan].imageId == this.beerMans[1].imageId || this.beerMans[beerMan].imageId == this.beerMans[2].imageId)
          this.beerMans[beerMan].RandomizeImage();
        while (this.beerMans[beerMan].nameId == this.beerMans[1].nameId || this.beerMans[beerMan].nameId == this.beerMans[2].nameId)
          this.beerMans[beerMan].RandomizeName();
        while (this.beerMans[beerMan].dialogId == this.beerMans[1].dialogId || this.beerMans[beerMan].dialogId == this.beerMans[2].dialogId)
        {
          switch (this.beerMans[beerMan].offerType)
          {
            case BeerManOffer.Map:
              this.beerMans[beerMan].RandomizeDialogMap();
              continue;
            case BeerManOffer.Info:
            case BeerManOffer.SpecialOffer:
              this.beerMans[beerMan].RandomizeDialogInfoOffer();
              continue;
            default:
              continue;
          }
        }
        break;
      case 1:
        while (this.beerMans[beerMan].imageId == this.beerMans[0].imageId || this.beerMans[beerMan].imageId == this.beerMans[2].imageId)
          this.beerMans[beerMan].RandomizeImage();
        while (this.beerMans[beerMan].nameId == this.beerMans[0].nameId || this.beerMans[beerMan].nameId == this.beerMans[2].nameId)
          this.beerMans[beerMan].RandomizeName();
        while (this.beerMans[beerMan].dialogId == this.beerMans[0].dialogId || this.beerMans[beerMan].dialogId == this.beerMans[2].dialogId)
        {
          switch (this.beerMans[beerMan].offerType)
          {
            case BeerManOffer.Map:
              this.beerMans[beerMan].RandomizeDialogMap();
              continue;
            case BeerManOffer.Info:
            case BeerManOffer.SpecialOffer:
              this.beerMans[beerMan].RandomizeDialogInfoOffer();
              continue;
            default:
              continue;
          }
        }
        break;
      case 2:
        while (this.beerMans[beerMan].imageId == this.beerMans[0].imageId || this.beerMans[beerMan].imageId == this.beerMans[1].imageId)
          this.beerMans[beerMan].RandomizeImage();
        while (this.beerMans[beerMan].nameId == this.beerMans[0].nameId || this.beerMans[beerMan].nameId == this.beerMans[1].nameId)
          this.beerMans[beerMan].RandomizeName();
        while (this.beerMans[beerMan].dialogId == this.beerMans[0].dialogId || this.beerMans[beerMan].dialogId == this.beerMans[1].dialogId)
        {
          switch (this.beerMans[beerMan].offerType)
          {
            case BeerManOffer.Map:
              this.beerMans[beerMan].RandomizeDialogMap();
              continue;
            case BeerManOffer.Info:
            case BeerManOffer.SpecialOffer:
              this.beerMans[beerMan].RandomizeDialogInfoOffer();
              continue;
            default:
              continue;
          }
        }
        break;
    }
    this.beerMans[beerMan].SetValues();
  }

  public BeerMan BuyBeer(DrinkType drinkType, int beerMan)
  {
    // For a real drink bought from a default patron, the replacement chance is one in (4 minus the
    // drink's numeric value); for example, a value of 2 gives Next(0, 2), which hits half the
    // time.
    if (drinkType != DrinkType.None && this.beerMans[beerMan].offerType == BeerManOffer.Default && TraderManager.r.Next(0, 4 - (int) drinkType) == 0)
    {
      this.SetBeerMan(beerMan);
      this.beerMans[beerMan].SetValues();
    }
    // The offer this patron tells about is switched on starting today, looked up by the patron's
    // specialOfferId.
    if (this.beerMans[beerMan].offerType == BeerManOffer.SpecialOffer)
    {
      TraderManager.Instance.GetSpecialOfferById(this.beerMans[beerMan].specialOfferId).active = true;
      TraderManager.Instance.GetSpecialOfferById(this.beerMans[beerMan].specialOfferId).start = TraderManager.Instance.CurrentPlayer.Day;
    }
    // Drunk patrons cost nothing. Otherwise small, middle and big beers cost 1, 10 and 20, and any
    // other drink type costs nothing.
    if (this.beerMans[beerMan].offerType != BeerManOffer.Drunk)
    {
      switch (drinkType)
      {
        case DrinkType.SmallBeer:
          TraderManager.Instance.CurrentPlayer.RemoveCash(1);
          break;
        case DrinkType.MiddleBeer:
          TraderManager.Instance.CurrentPlayer.RemoveCash(10);
          break;
        case DrinkType.BigBeer:
          TraderManager.Instance.CurrentPlayer.RemoveCash(20);
          break;
      }
    }
    return this.beerMans[beerMan];
  }

  public void SetBeermanDrunk(int beerman)
  {
    // Returns early, so an already drunk patron keeps the same closing line.
    if (this.beerMans[beerman].offerType == BeerManOffer.Drunk)
      return;
    this.beerMans[beerman].offerType = BeerManOffer.Drunk;
    // Picks one of the first five tavernEnd keys, 0 to 4.
    this.beerMans[beerman].dialogId = TraderManager.r.Next(0, 5);
    this.beerMans[beerman].dialog = TraderManager.Instance.GetString(TraderGlobals.Instance.tavernEnd[this.beerMans[beerman].dialogId]);
  }

  public bool IsBeermanDrunk(int beerman)
  {
    return this.beerMans[beerman].offerType == BeerManOffer.Drunk;
  }
}
