/*
 * Plays a fresh game through the Play driver by tapping named buttons, then checks the rendered
 * screen text and the player's state against values read from TraderManager at that moment. The
 * helpers Row, Keypad and Found build expected screen lines from the same live state, so the
 * assertions follow the game's prices rather than fixed numbers. Each test starts with
 * Play.NewGame and may edit the current player or place directly to reach an edge case, reading
 * state before a tap and comparing it after. The "Game" collection keeps these tests from running
 * in parallel with others in that collection, since they share the singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Trader.Tests.Play;

namespace Trader.Tests
{
    /// <summary>
    /// The trade jobs played from the start: the market, the exchange, the tavern and digging in a
    /// mine, each by taps as a player would, with the numbers the game computes from its state.
    /// </summary>
    [Collection("Game")]
    public class JobsTradeTests
    {
        /// <summary>
        /// Read from the singleton on every access rather than cached, so it reflects whichever
        /// instance is current when the test runs.
        /// </summary>
        private static TraderManager TM
        {
            get { return TraderManager.Instance; }
        }

        /// <summary>
        /// Also read afresh on every access, so it always names the player of the current manager
        /// instance.
        /// </summary>
        private static Player P
        {
            get { return TraderManager.Instance.CurrentPlayer; }
        }

        /// <summary>
        /// Enters a building of the town and closes its first-visit hint.
        /// </summary>
        private static string Enter(Driver driver, string building)
        {
            string screen = Tap(driver, building);
            // Only when the screen lists TutorialPopup among the open dialogs is Close tapped, and
            // the screen after that tap is returned; otherwise the first screen is returned
            // unchanged.
            return screen.Contains(", TutorialPopup\n") ? Tap(driver, "Close") : screen;
        }

        private static string Row(Goods g)
        {
            // Builds a full screen line: name, buy price, sell price, quantity held and average
            // price. The leading indent and the newline make Contains match a whole row. The
            // values are read at call time, so it must be called after the tap whose result it
            // checks.
            return "  " + g + ": " + TM.GetGoodName(g) + " | " + TM.GetPrice(g) + " | " + TM.GetSellPrice(g) + " | "
                + P.GetQuantityOf(g) + " | " + TM.GetAvgPrice(g) + "\n";
        }

        private static string Keypad(int amount, int weight, int price)
        {
            // Expected calculator line: the amount, the total weight formatted through the "M_XKg"
            // text, and the total cost. For example, amount 3, weight 5 and price 12 give 3, the
            // text for 15 and 36.
            return "  Calculator: " + amount + " | " + L("M_XKg", amount * weight) + " | " + amount * price + "\n";
        }

        /// <summary>
        /// The first two goods on the first rows of the list that this market sells.
        /// </summary>
        private static Goods[] TwoGoods()
        {
            List<Goods> goods = new List<Goods>();
            // Walks the enum values from 0 through Carpets as ints and stops once two goods are
            // found. It relies on those values being consecutive from 0.
            for (int i = 0; i <= (int)Goods.Carpets && goods.Count < 2; i++)
            {
                if (TM.isGoodAvailable((Goods)i))
                {
                    goods.Add((Goods)i);
                }
            }
            // Fails the test here if the market sells fewer than two of these goods.
            Assert.Equal(2, goods.Count);
            return goods.ToArray();
        }

        /// <summary>
        /// Buys a good through its row, Buy and the keypad; returns the market after OK.
        /// </summary>
        private static string Buy(Driver driver, Goods g, params string[] keys)
        {
            // Tapping the row selects the good and Buy opens the calculator. The keys are then
            // typed, and Ok confirms. The returned screen may show a popup instead of the list, as
            // the stock test relies on.
            Tap(driver, g.ToString());
            Tap(driver, "Buy");
            foreach (string key in keys)
            {
                Tap(driver, key);
            }
            return Tap(driver, "Ok");
        }

        [Fact]
        public void BuyTwoGoods_TheKeypadStopsAtWhatCashAndLoadAllow()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Market");
            Goods[] g = TwoGoods();

            // Cash and price are taken before the purchase so the expected cash can be computed
            // afterwards.
            int cash = P.Cash, price = TM.GetPrice(g[0]);
            string screen = Buy(driver, g[0], "2");
            Assert.Equal(cash - 2 * price, P.Cash);
            Assert.Equal(2, P.GetQuantityOf(g[0]));
            // The screen after Ok starts with the echoed command, then the dialog stack, the bar
            // and a CashDelta line equal to minus the total cost.
            Assert.StartsWith("$ tap Ok\n--- game: Market\n" + Bar() + "  CashDelta: -" + 2 * price + "\n", screen);
            Assert.Contains(Row(g[0]), screen);
            // A new game has a single cart; the load is shown as current over maximum through the
            // "M_X/XKg" text.
            Assert.Contains("  Market: Carts=1 | Load=" + L("M_X/XKg", P.Load, P.GetMaximumLoad()) + "\n", screen);

            // Porcelain, sold here, lies below the six rows in view until the list is dragged up;
            // the rows above come back when it is dragged down.
            Assert.Contains("unknown button: Porcelain", driver.Run("tap Porcelain"));
            driver.Run("drag " + g[0] + " 0 100");
            // The drag unselects every row, and each keeps its own stripe: white, then faint.
            MarketListItem[] rows = TraderGame.Instance.GetDialog<global::Market>((int)GameDialogs.Market).items;
            Assert.Equal(Color.white, rows[0].lines[0].renderer.sharedMaterial.color);
            Assert.Equal(new Color(1, 1, 1, 0.2f), rows[1].lines[0].renderer.sharedMaterial.color);
            cash = P.Cash;
            // The price is read before buying, so it is the price that was charged.
            price = TM.GetPrice(Goods.Porcelain);
            screen = Buy(driver, Goods.Porcelain, "1");
            Assert.Equal(cash - price, P.Cash);
            Assert.Contains(Row(Goods.Porcelain), screen);
            // Dragging back down restores the top rows, so g[1] can be tapped again.
            driver.Run("drag Porcelain 0 -100");

            // 999 is more than the cash or the free load allows: the keypad stops at the most.
            cash = P.Cash;
            price = TM.GetPrice(g[1]);
            int weight = TM.GetWeight(g[1]);
            // Integer division caps each limit on its own. For example, cash 500 at price 30
            // allows 16, and a free load of 200 at weight 15 allows 13, so the most is 13.
            int most = System.Math.Min(cash / price, P.AvailableLoad / weight);
            Tap(driver, g[1].ToString());
            Tap(driver, "Buy");
            Tap(driver, "9");
            Tap(driver, "9");
            screen = Tap(driver, "9");
            Assert.Contains(Keypad(most, weight, price), screen);
            // Plus cannot push the amount past the cap either; the line stays at the most.
            screen = Tap(driver, "Plus");
            Assert.Contains(Keypad(most, weight, price), screen);
            screen = Tap(driver, "Ok");
            Assert.Equal(cash - most * price, P.Cash);
            Assert.Equal(most, P.GetQuantityOf(g[1]));
            Assert.Contains(Bar(), screen);
            Assert.Contains(Row(g[1]), screen);

            // A tap on the bar below the knob pages the list three rows on.
            Assert.EndsWith(" Tools OliveOil Carpets Porcelain Spices Arms ScrollKnob ScrollBar", Play.Buttons(driver.Run("tap ScrollBar")));
        }

        [Fact]
        public void SellTwoGoods_ThePriceIsTheSellPriceAndTheLastUnitClearsTheAverage()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Market");
            Goods[] g = TwoGoods();
            // Three of the first good and one of the second are bought so that there is stock to
            // sell.
            Buy(driver, g[0], "3");
            Buy(driver, g[1], "1");

            // The sell price, not the buy price, is what the player receives.
            int cash = P.Cash, sell = TM.GetSellPrice(g[0]);
            Tap(driver, g[0].ToString());
            Tap(driver, "Sell");
            Tap(driver, "2");
            string screen = Tap(driver, "Ok");
            Assert.Equal(cash + 2 * sell, P.Cash);
            Assert.Equal(1, P.GetQuantityOf(g[0]));
            // For a sale the CashDelta carries a plus sign and the total of the sell price.
            Assert.Contains(Bar() + "  CashDelta: +" + 2 * sell + "\n", screen);
            Assert.Contains(Row(g[0]), screen);

            cash = P.Cash;
            sell = TM.GetSellPrice(g[1]);
            Tap(driver, g[1].ToString());
            Tap(driver, "Sell");
            // Max fills in all that is held, here exactly one unit.
            Assert.Contains(Keypad(1, TM.GetWeight(g[1]), sell), Tap(driver, "Max"));
            screen = Tap(driver, "Ok");
            Assert.Equal(cash + sell, P.Cash);
            // Once the last unit is gone, both the quantity and the average price read 0.
            Assert.Contains("  " + g[1] + ": " + TM.GetGoodName(g[1]) + " | " + TM.GetPrice(g[1]) + " | " + sell + " | 0 | 0\n", screen);
            // With none left to sell, only Buy can be tapped.
            Assert.Equal("  buttons: Close Buy", Play.Buttons(Tap(driver, g[1].ToString())));
        }

        [Fact]
        public void MoreThanTheStock_OffersTheRest_ThenNoneIsLeft()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Market");
            Goods g = TwoGoods()[0];
            // Sets the place's stock of this good to 3 directly, so that an order of 5 exceeds it.
            TM.CurrentPlace.goodLimits[(int)g] = 3;
            int cash = P.Cash, price = TM.GetPrice(g);

            string screen = Buy(driver, g, "5");
            Assert.Contains("--- game: Market, NoGoodsPopup\n", screen);
            // The popup offers the 3 that remain, for their total price.
            Assert.Contains("  NoGoodsPopup: " + L("M_MarktNoGoodsXForX", 3, 3 * price) + "\n", screen);
            Assert.Equal("  buttons: Close Yes No", Play.Buttons(screen));
            // Nothing is charged while the popup is only asking.
            Assert.Equal(cash, P.Cash);

            // No returns to the calculator with the 5 still entered.
            screen = Tap(driver, "No");
            Assert.Contains("--- game: Market, Calculator\n" + Bar(), screen);
            Assert.Contains(Keypad(5, TM.GetWeight(g), price), screen);
            // Ok brings the popup back, and Yes then buys only the 3 in stock.
            Tap(driver, "Ok");
            screen = Tap(driver, "Yes");
            Assert.StartsWith("$ tap Yes\n--- game: Market\n", screen);
            Assert.Equal(cash - 3 * price, P.Cash);
            Assert.Equal(3, P.GetQuantityOf(g));
            Assert.Contains(Row(g), screen);

            // With the stock now at 0, the popup only refuses and offers Ok.
            screen = Buy(driver, g, "1");
            Assert.Contains("  NoGoodsPopup: " + L("M_MarktNo") + "\n", screen);
            Assert.Equal("  buttons: Close Ok", Play.Buttons(screen));
            // Ok returns to the calculator, and nothing more is bought.
            Assert.Contains("--- game: Market, Calculator\n", Tap(driver, "Ok"));
            Assert.Equal(3, P.GetQuantityOf(g));
        }

        [Fact]
        public void SellDiamonds_AllAtTheExchangePrice_ThenNoneLeft()
        {
            Driver driver = Play.NewGame();
            Tap(driver, "Cantor");
            int diamonds = P.AmountOfDiamonds, price = TM.DiamondPrice, cash = P.Cash;
            // The test relies on a new game starting with more than one diamond.
            Assert.True(diamonds > 1);

            string screen = Tap(driver, "Diamonds");
            Assert.Contains("  SellDiamonds: " + L("M_SDiamondsX/X", diamonds, price) + "\n", screen);
            screen = Tap(driver, "SellDiamonds");
            // A single tap sells every diamond at the exchange price.
            Assert.Equal(cash + diamonds * price, P.Cash);
            Assert.Equal(0, P.AmountOfDiamonds);
            Assert.StartsWith("$ tap SellDiamonds\n--- game: Cantor\n" + Bar(), screen);

            screen = Tap(driver, "Diamonds");
            Assert.Contains("  SellDiamonds: " + L("M_SDiamondsNo") + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
            // Replace removes a Quest button that may or may not be present, so the check holds
            // either way.
            Assert.Equal("  buttons: Back Diamonds BuyCart SellCart", Play.Buttons(Tap(driver, "Close")).Replace(" Quest", ""));
        }

        [Fact]
        public void BuyACart_NeedsAManForEachCartAndTheGold()
        {
            Driver driver = Play.NewGame();
            Tap(driver, "Cantor");
            string screen = Tap(driver, "BuyCart");
            // A new game has one man, which is too few to buy a cart. The popup names 2, and only
            // Close is offered.
            Assert.Contains("  BuyCartPopup: " + L("M_BCarQuestion1Men", 2) + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
            Tap(driver, "Close");

            // With three men the purchase is offered; Buy2 appears only when the cash covers two
            // carts.
            P.AddPeople(2);
            int cash = P.Cash;
            screen = Tap(driver, "BuyCart");
            Assert.Contains("  BuyCartPopup: " + L("M_BCarQuestion", TM.CartBuyPrice) + "\n", screen);
            Assert.Equal("  buttons: Close Buy1" + (cash >= 2 * TM.CartBuyPrice ? " Buy2" : ""), Play.Buttons(screen));
            screen = Tap(driver, "Buy1");
            // The cart count goes from 1 to 2.
            Assert.Equal(2, P.Carts);
            Assert.Equal(cash - TM.CartBuyPrice, P.Cash);
            Assert.StartsWith("$ tap Buy1\n--- game: Cantor\n" + Bar(), screen);

            // The test relies on the remaining cash being below the price of one cart, which
            // brings up the refusal text.
            Assert.True(P.Cash < TM.CartBuyPrice);
            screen = Tap(driver, "BuyCart");
            Assert.Contains("  BuyCartPopup: " + L("M_BCarQuestionNo", TM.CartBuyPrice) + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
        }

        [Fact]
        public void SellACart_NeverTheLastOneNorTheOnesTheLoadNeeds()
        {
            Driver driver = Play.NewGame();
            // Three men and three carts, so cart count alone would allow selling two.
            P.AddPeople(2);
            P.AddCarts(2);
            // The computed count is one unit more than fits in the room left under two carts'
            // capacity, so the load cannot be carried by two carts. For example, a capacity of
            // 100, a load of 40 and a weight of 7 give 160 / 7 = 22, plus 1 makes 23.
            P.AddGoods(Goods.Food, 1, (TraderGlobals.Instance.ONE_CART_CAP * 2 - P.Load) / TM.GetWeight(Goods.Food) + 1);
            Tap(driver, "Cantor");
            string screen = Tap(driver, "SellCart");
            // Selling any cart would leave too little capacity for the load, so the popup refuses.
            Assert.Contains("  SellCartPopup: " + L("M_SCarQuestionNoEmpty") + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
            Tap(driver, "Close");

            // Once all the food is removed, the load no longer blocks a sale.
            P.RemoveGoodsFromBag(Goods.Food, P.GetQuantityOf(Goods.Food));
            int cash = P.Cash;
            screen = Tap(driver, "SellCart");
            Assert.Contains("  SellCartPopup: " + L("M_SCarQuestion") + "\n", screen);
            // With three carts, at most two can go, because the last one is never sold.
            Assert.Equal("  buttons: Close Sell1 Sell2", Play.Buttons(screen));
            screen = Tap(driver, "Sell2");
            Assert.Equal(1, P.Carts);
            // A cart sells back for the full buy price.
            Assert.Equal(cash + TM.CartBuyPrice, P.Cash);
            Assert.StartsWith("$ tap Sell2\n--- game: Cantor\n" + Bar(), screen);

            screen = Tap(driver, "SellCart");
            // With one cart left, the popup refuses.
            Assert.Contains("  SellCartPopup: " + L("M_SCarQuestionNo") + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
        }

        [Fact]
        public void HireMen_AsManyAsTheCashPays_AndTheQuestionComesBack()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Tavern");
            string screen = Tap(driver, "HireMan");
            Assert.Contains("  HireManPopup: " + L("M_HMenQuestion") + "\n", screen);
            // A new game's cash allows each of the offered counts.
            Assert.Equal("  buttons: Close Hire1 Hire2 Hire5", Play.Buttons(screen));
            int cash = P.Cash;
            screen = Tap(driver, "Hire5");
            // One starting man plus five hired makes 6.
            Assert.Equal(6, P.People);
            Assert.Equal(cash - 5 * TraderManager.MAN_PRICE, P.Cash);
            Assert.StartsWith("$ tap Hire5\n--- game: Tavern\n" + Bar(), screen);

            // Leaves exactly MAN_PRICE - 1, one short of a single man.
            P.RemoveCash(P.Cash - TraderManager.MAN_PRICE + 1);
            screen = Tap(driver, "HireMan");
            Assert.Contains("  HireManPopup: " + L("M_HMenQuestionNo") + "\n", screen);
            Assert.Equal("  buttons: Close Ok", Play.Buttons(screen));
            Tap(driver, "Ok");

            // With the gold back, the question replaces the refusal.
            P.AddCash(2 * TraderManager.MAN_PRICE);
            screen = Tap(driver, "HireMan");
            Assert.Contains("  HireManPopup: " + L("M_HMenQuestion") + "\n", screen);
            Assert.Equal("  buttons: Close Hire1 Hire2", Play.Buttons(screen));
            Tap(driver, "Hire2");
            Assert.Equal(8, P.People);
            // Two men cost 2 * MAN_PRICE, which leaves MAN_PRICE - 1.
            Assert.Equal(TraderManager.MAN_PRICE - 1, P.Cash);
        }

        [Fact]
        public void FireMen_NeverTheLastManNorACartsDriver()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Tavern");
            string screen = Tap(driver, "FireMan");
            // With one man, the last one, firing is refused.
            Assert.Contains("  FireManPopup: " + L("M_FMenQuestionNo") + "\n", screen);
            Assert.Equal("  buttons: Close Ok", Play.Buttons(screen));
            Tap(driver, "Ok");

            Tap(driver, "HireMan");
            Tap(driver, "Hire5");
            // Six men and four carts, so only the 2 men who do not drive a cart can be fired.
            P.AddCarts(3);
            screen = Tap(driver, "FireMan");
            Assert.Contains("  FireManPopup: " + L("M_FMenQuestion") + "\n", screen);
            Assert.Equal("  buttons: Close Fire1 Fire2", Play.Buttons(screen));
            int cash = P.Cash;
            screen = Tap(driver, "Fire2");
            Assert.Equal(4, P.People);
            // Firing neither pays nor costs anything.
            Assert.Equal(cash, P.Cash);
            Assert.StartsWith("$ tap Fire2\n--- game: Tavern\n" + Bar(), screen);
            // Four men for four carts leaves no one to fire.
            Assert.Equal("  buttons: Close Ok", Play.Buttons(Tap(driver, "FireMan")));
        }

        [Fact]
        public void DrinksForPatrons_NewsAMapAndATip_ThenTheyAreDrunk()
        {
            Driver driver = Play.NewGame();
            Enter(driver, "Tavern");
            BeerMan[] patrons = TM.CurrentPlace.Bar.beerMans;
            // Walks down from the last special offer and skips those whose first column is the
            // current place, so the tip concerns another place.
            int offer = TraderGlobals.Instance.specialOffers.GetLength(0) - 1;
            while (TraderGlobals.Instance.specialOffers[offer, 0] == TM.CurrentPlaceId)
            {
                offer--;
            }
            BeerManOffer[] kinds = { BeerManOffer.Info, BeerManOffer.Map, BeerManOffer.SpecialOffer };
            int[] dialogs = { 0, 1, offer };
            for (int i = 0; i < 3; i++)
            {
                // Each of the first three patrons gets one offer kind: news, a map and the tip.
                // SetValues is called after the fields are set to rebuild the patron from them.
                patrons[i].offerType = kinds[i];
                patrons[i].dialogId = dialogs[i];
                patrons[i].mapCost = 60;
                patrons[i].SetValues();
            }

            string screen = Tap(driver, "BuyBeer");
            Assert.Contains("  Beerman1: " + patrons[0].name + "\n  Beerman2: " + patrons[1].name + "\n  Beerman3: " + patrons[2].name + "\n", screen);
            string news = patrons[0].dialog;
            int cash = P.Cash;
            // Every patron offers three drink sizes.
            Assert.Equal("  buttons: Close Beer1 Beer2 Beer5", Play.Buttons(Tap(driver, "Beerman1")));
            screen = Tap(driver, "Beer1");
            // Beer1 costs 1 and yields the patron's news.
            Assert.Equal(cash - 1, P.Cash);
            Assert.Contains("  BeerBoughtPopup: " + news + "\n", screen);
            Assert.Equal("  buttons: Close Ok", Play.Buttons(screen));
            Tap(driver, "Ok");

            // A drunk patron only slurs his closing line, and no drink is sold.
            Tap(driver, "BuyBeer");
            screen = Tap(driver, "Beerman1");
            // After drinking, the patron becomes Drunk, and tapping him again shows his dialog
            // without charging.
            Assert.Equal(BeerManOffer.Drunk, patrons[0].offerType);
            Assert.Contains("  BeerBoughtPopup: " + patrons[0].dialog + "\n", screen);
            Assert.Equal(cash - 1, P.Cash);
            Tap(driver, "Ok");

            Tap(driver, "BuyBeer");
            Tap(driver, "Beerman2");
            screen = Tap(driver, "Beer2");
            // The map offer text carries the map cost of 60; Yes or No decides the purchase.
            Assert.Contains("  BeerBoughtPopup: " + L(TraderGlobals.Instance.tavernMap[1], 60) + "\n", screen);
            Assert.Equal("  buttons: Close Yes No", Play.Buttons(screen));
            screen = Tap(driver, "Yes");
            // By these totals Beer2 costs 10, on top of the 60 for the map.
            Assert.Equal(cash - 1 - 10 - 60, P.Cash);
            Assert.Equal(1, P.Maps);
            Assert.StartsWith("$ tap Yes\n--- game: Tavern\n" + Bar(), screen);

            Tap(driver, "BuyBeer");
            Tap(driver, "Beerman3");
            screen = Tap(driver, "Beer5");
            Assert.Contains("  BeerBoughtPopup: " + L(TraderGlobals.Instance.tavernEco[offer]) + "\n", screen);
            // By these totals Beer5 costs 20.
            Assert.Equal(cash - 1 - 10 - 60 - 20, P.Cash);
            SpecialOffer tip = TM.GetSpecialOfferById(offer);
            Assert.True(tip.active);
            // The tip becomes active, starting on the current day.
            Assert.Equal(P.Day, tip.start);
            Tap(driver, "Ok");
        }

        [Fact]
        public void DigInAMine_FindsAfterTravels_TheJumpsRule_AndAMapFindsMore()
        {
            Driver driver = Play.NewGame();
            int home = TM.CurrentPlaceId, mine = -1;
            // Keeps the last connected place that is a mine or ruins.
            foreach (Connection c in TM.CurrentPlaceConnections)
            {
                if (TM.GetPlaceById(c.targetID).isMineOrRuins)
                {
                    mine = c.targetID;
                }
            }
            Assert.True(mine >= 0);
            // The trailing space lets " Search " match even when Search is the last button.
            Assert.DoesNotContain(" Search ", Play.Buttons(driver.Show()) + " ");
            Assert.Contains(" Search ", Play.Buttons(Travel(driver, mine)) + " ");

            int diamonds = P.AmountOfDiamonds;
            string screen = Tap(driver, "Search");
            int found = P.AmountOfDiamonds - diamonds;
            // A first dig finds between 1 and 3 per man.
            Assert.InRange(found, 1, 3 * P.People);
            Assert.Contains("  SearchMineRuins: " + Found(found) + "\n", screen);
            // Digging resets the journey count to 0.
            Assert.Equal(0, P.Jumps);
            Tap(driver, "Close");

            // Without ten journeys since the last dig, the same mine gives nothing.
            screen = Tap(driver, "Search");
            // With no journeys since the last dig, the message for the place kind is shown and
            // nothing is found.
            Assert.Contains("  SearchMineRuins: " + L(Kind("M_SearchMine", "M_SearchRuin")) + "\n", screen);
            Assert.Equal(diamonds + found, P.AmountOfDiamonds);
            Tap(driver, "Close");

            // Alternates home and mine ten times; index 9 is odd, so the last trip ends at the
            // mine.
            for (int i = 0; i < 10; i++)
            {
                Travel(driver, i % 2 == 0 ? home : mine);
            }
            Assert.Equal(10, P.Jumps);
            // With a map held, the dig first reports that the map was used and spends it.
            P.AddMaps(1);
            diamonds = P.AmountOfDiamonds;
            screen = Tap(driver, "Search");
            Assert.Contains("  SearchMineRuins: " + L("M_SearchMapUse") + "\n", screen);
            Assert.Equal(0, P.Maps);
            found = P.AmountOfDiamonds - diamonds;
            // With a map the range widens to as many as 5 per man minus 1.
            Assert.InRange(found, 1, 5 * P.People - 1);
            // The find is shown only after the map message is closed.
            Assert.Contains("  SearchMineRuins: " + Found(found) + "\n", Tap(driver, "Close"));
            // The second Close leaves the mine for the town screen.
            Assert.StartsWith("$ tap Close\n--- game: Town\n", Tap(driver, "Close"));
        }

        private static string Kind(string mine, string ruin)
        {
            // Chooses the text key by the current place's type: Mine, or ruins for any other type.
            return TM.CurrentPlace.Type == PlaceType.Mine ? mine : ruin;
        }

        private static string Found(int found)
        {
            // Uses the singular text when exactly one diamond was found. Both forms end with the
            // new total held.
            return found == 1 ? L(Kind("M_MineFound1/X", "M_RuinFound1/X"), P.AmountOfDiamonds)
                : L(Kind("M_MineFoundX/X", "M_RuinFoundX/X"), found, P.AmountOfDiamonds);
        }
    }
}
