/*
 * Checks the TraderManager rules the game's jobs depend on by driving a freshly started game
 * directly: buying and selling in the market, titles, winning, carts and men, travel and its
 * events, digging, a quest chain, and save and load. xUnit builds a new instance for each test.
 * The constructor first rebuilds the shared static state: sound prefabs, localization, the seeded
 * random source and the manager singleton. Then it starts a game and keeps its manager and player
 * in fields. SetCash and Text let each test set exact amounts and build the message text it
 * expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// The rules of TraderManager that the jobs rest on. Each test starts a new game in the start
    /// town with the game's own data and a seeded TraderManager.r.
    /// </summary>
    [Collection("Game")]
    public class TraderManagerTests
    {
        /// <summary>
        /// Save slot for the save and load test, which also writes Slot + 1 to compare two save
        /// files.
        /// </summary>
        private const int Slot = 7;
        /// <summary>
        /// Manager of this test's game. A test that releases the singleton must use the new
        /// instance it gets back instead of this field.
        /// </summary>
        private readonly TraderManager tm;
        /// <summary>
        /// Player of the game started in the constructor. After a reload it still holds the values
        /// from before the save, which the save test uses as its reference.
        /// </summary>
        private readonly Player p;


        /// <summary>
        /// The order matters. Prefabs and localization are set up before the manager exists, and
        /// the random source is seeded before StartNewGame, so each test sees the same draws.
        /// ReleaseInstance drops the previous test's manager, so Instance builds a new one.
        /// </summary>
        public TraderManagerTests()
        {
            RegisterSoundPrefabs();
            Localization.current = new Localization();
            TraderManager.r = new System.Random(7);
            TraderManager.ReleaseInstance();
            tm = TraderManager.Instance;
            tm.StartNewGame(0);
            p = tm.CurrentPlayer;
        }

        /// <summary>
        /// Platform.Current (achievements, save files) starts the sound system from these prefabs.
        /// </summary>
        private static void RegisterSoundPrefabs()
        {
            // Resources keeps its registrations across tests, so only the first test to run builds
            // the prefabs.
            if (Resources.Load("Prefabs/SoundSystem") != null)
            {
                return;
            }
            // A bare SoundPlayer with its own AudioSource is the prefab the sound system clones.
            GameObject player = new GameObject("SoundPlayer");
            SoundPlayer sp = player.AddComponent<SoundPlayer>();
            sp.audioSource = player.AddComponent<AudioSource>();
            GameObject system = new GameObject("SoundSystem");
            SoundSystem ss = system.AddComponent<SoundSystem>();
            ss.SoundPlayerPrefab = player;
            // Empty sound and clip arrays give the sound system nothing to play or preload.
            ss.ambientSounds = new SoundPlayer[0];
            ss.dynamicSounds = new SoundPlayer[0];
            ss.preloadedClips = new string[0];
            Resources.Register("Prefabs/SoundPlayer", player);
            Resources.Register("Prefabs/SoundSystem", system);
        }

        /// <summary>
        /// Moves the player's cash to an exact sum through AddCash and RemoveCash, so any checks
        /// those calls run still fire. For example, if the cash is 500, SetCash(200) removes 300.
        /// An equal sum removes 0.
        /// </summary>
        private void SetCash(int cash)
        {
            if (cash > p.Cash)
            {
                p.AddCash(cash - p.Cash);
            }
            else
            {
                p.RemoveCash(p.Cash - cash);
            }
        }

        /// <summary>
        /// Builds the localized text the game should produce for a message key with one argument.
        /// </summary>
        private static string Text(string key, object arg)
        {
            return string.Format(Localization.current[key], arg);
        }

        [Fact]
        public void Market_BuyAndSell_CheckCashCapacityAndStock()
        {
            Place town = tm.CurrentPlace;
            Goods g = Goods.Food;
            int price = tm.GetPrice(g);

            // Cash one short of a single unit: CanBuy refuses it before any purchase is tried.
            SetCash(price - 1);
            Assert.Equal(CanBuyMessage.NoMoney, tm.CanBuy(g));
            // Enough for two units but not three. The refused buy leaves the bag empty, as the
            // next assertion checks.
            SetCash(price * 3 - 1);
            Assert.Equal(BuyItemMessage.NotEnoughGold, tm.BuyGoods(g, 3));
            Assert.Equal(0, p.GetQuantityOf(g));

            SetCash(100000);
            // Integer division. With a free load of 100 and a weight of 3, fit is 33, and buying
            // 34 is refused for capacity.
            int fit = p.AvailableLoad / tm.GetWeight(g);
            Assert.Equal(fit, tm.GetMaxBuy(g));
            Assert.Equal(BuyItemMessage.BeyondCartCapacity, tm.BuyGoods(g, fit + 1));
            Assert.Equal(0, p.GetQuantityOf(g));

            // An unknown stock (-1) is drawn on the first purchase.
            Assert.Equal(-1, tm.GetQuanLimitOfGood(Goods.Clothes));
            Assert.Equal(BuyItemMessage.OK, tm.BuyGoods(Goods.Clothes, 1));
            // The stock drawn for the first purchase lies between STOCK_MIN and STOCK_MAX, less
            // the one unit just bought.
            Assert.InRange(tm.GetQuanLimitOfGood(Goods.Clothes), TraderManager.STOCK_MIN - 1, TraderManager.STOCK_MAX - 1);

            // Forces a known stock of 5. Asking for 6 is refused without taking cash. Buying 5
            // empties the stock, and the average equals the single price paid.
            town.goodLimits[(int)g] = 5;
            int cash = p.Cash;
            Assert.Equal(BuyItemMessage.NotEnoughGoodsInPlace, tm.BuyGoods(g, 6));
            Assert.Equal(cash, p.Cash);
            Assert.Equal(BuyItemMessage.OK, tm.BuyGoods(g, 5));
            Assert.Equal(cash - 5 * price, p.Cash);
            Assert.Equal(5, p.GetQuantityOf(g));
            Assert.Equal(price, tm.GetAvgPrice(g));
            Assert.Equal(0, tm.GetQuanLimitOfGood(g));
            Assert.Equal(BuyItemMessage.NotEnoughGoodsInPlace, tm.BuyGoods(g, 1));

            // Sales pay less than purchases cost. Selling more than is held changes nothing, and
            // holding none resets the average price to 0.
            int sellPrice = tm.GetSellPrice(g);
            Assert.True(sellPrice < price);
            Assert.Equal(5, tm.GetMaxSell(g));
            tm.SellGoods(g, 6);
            Assert.Equal(5, p.GetQuantityOf(g));
            tm.SellGoods(g, 5);
            Assert.Equal(cash - 5 * price + 5 * sellPrice, p.Cash);
            Assert.Equal(0, p.GetQuantityOf(g));
            Assert.Equal(0, tm.GetAvgPrice(g));

            // A sold-out good is back on the next visit.
            town.OnEnter();
            Assert.Equal(-1, tm.GetQuanLimitOfGood(g));
        }

        [Fact]
        public void Title_RisesOnceWithCash_OpensGatedGoods_AndNeverDrops()
        {
            // Jewelry is closed to a new player in the start city until a high enough title is
            // reached.
            Goods gated = Goods.Jewelry;
            Assert.Equal(PlaceType.City, tm.CurrentPlace.Type);
            Assert.False(tm.isGoodAvailable(gated));
            Assert.Equal(CanBuyMessage.NotAvailable, tm.CanBuy(gated));
            Assert.False(tm.HasPlayerLevelChanged());

            // Reaching the cash of title 6 lifts the level. HasPlayerLevelChanged reports the
            // change once and then returns false.
            SetCash(TraderGlobals.Instance.titleReq[6]);
            Assert.True(tm.HasPlayerLevelChanged());
            Assert.Equal(6, p.Level);
            Assert.Equal(Localization.current["T_6"], tm.PlayerLevelName);
            Assert.False(tm.HasPlayerLevelChanged());
            Assert.Equal(CanBuyMessage.OK, tm.CanBuy(gated));

            // Losing all cash afterwards neither reports a change nor lowers the level.
            SetCash(0);
            Assert.False(tm.HasPlayerLevelChanged());
            Assert.Equal(6, p.Level);
        }

        [Fact]
        public void Win_ReachingTheLastTitleSum_EndsTheGame()
        {
            Assert.False(tm.HaveWon);
            // One coin short of the win amount is not a win. The single coin added next makes it
            // one.
            SetCash(tm.GetWinCashAmount() - 1);
            Assert.False(tm.HaveWon);
            p.AddCash(1);
            Assert.True(tm.HaveWon);
            // A win does not count as game over. It also finishes the QuickTrade achievement
            // through Platform, which needs the sound prefabs.
            Assert.False(tm.IsGameOver);
            Assert.True(Platform.IsAchievementFinished((int)AchievementID.QuickTrade));
        }

        [Fact]
        public void CartsAndMen_EachCartNeedsAMan_OneOfEachStays()
        {
            // One coin short of a cart is refused for money before people are checked.
            SetCash(TraderManager.CART_PRICE - 1);
            Assert.Equal(BuyCartMessage.NotEnoughGold, tm.CanBuyCarts(1));
            SetCash(1000);
            // The new game already has one cart and one man, so a second cart needs a second man.
            // The refused BuyCarts leaves Carts at 1 and the cash untouched.
            Assert.Equal(BuyCartMessage.NotEnoughPeople, tm.CanBuyCarts(1));
            tm.BuyCarts(1);
            Assert.Equal(1, p.Carts);

            // Asks for one man more than 1000 can pay for.
            Assert.False(tm.CanBuyPeople(1000 / TraderManager.MAN_PRICE + 1));
            tm.BuyPeople(1);
            Assert.Equal(2, p.People);
            Assert.Equal(1000 - TraderManager.MAN_PRICE, p.Cash);
            // Two men and one cart allow one more cart but not two.
            Assert.Equal(BuyCartMessage.OK, tm.CanBuyCarts(1));
            Assert.Equal(BuyCartMessage.NotEnoughPeople, tm.CanBuyCarts(2));
            tm.BuyCarts(1);
            Assert.Equal(2, p.Carts);
            Assert.Equal(1000 - TraderManager.MAN_PRICE - TraderManager.CART_PRICE, p.Cash);

            // With two carts and two men, sacking a man is refused until a cart is sold. The last
            // cart cannot be sold.
            Assert.Equal(SellPeopleMessage.SellCartsFirst, tm.CanSackPeople(1));
            Assert.False(tm.CanSellCarts(2));
            Assert.True(tm.CanSellCarts(1));
            int cash = p.Cash;
            tm.SellCarts(1);
            Assert.Equal(1, p.Carts);
            // A sold cart returns half its price, using integer division.
            Assert.Equal(cash + TraderManager.CART_PRICE / 2, p.Cash);

            Assert.Equal(SellPeopleMessage.OK, tm.CanSackPeople(1));
            tm.SackPeople(1);
            Assert.Equal(1, p.People);
            // The last man cannot be sacked.
            Assert.Equal(SellPeopleMessage.MinimalCount, tm.CanSackPeople(1));
        }

        [Fact]
        public void Travel_RefusedWithoutFare_ThenPaysMovesAndDaysPass_AndStuckIsGameOver()
        {
            int from = tm.CurrentPlaceId;
            Connection c = tm.CurrentPlaceConnections[0];
            int to = c.targetID;
            int cost = tm.GetTravelCost(from, to);
            // The fare is distance times 2 on land, or 6 on any other route, times the number of
            // men. A sea route of distance 3 with one man costs 18.
            Assert.Equal(c.distance * (c.type == PlaceConnectionType.Land ? 2 : 6) * p.People, cost);
            Assert.Equal(Text("M_TravelCost", cost), tm.GetTravelCostString(to));

            // One coin short of the fare: travel is refused and place, day and cash stay as they
            // were.
            SetCash(cost - 1);
            Assert.False(tm.CanTravelTo(to));
            TravelEvent te = tm.TravelTo(to);
            Assert.Equal(TravelMessage.NotEnoughCash, te.msgType);
            Assert.Equal(Text("EV_NotEnoughCash", cost), te.text);
            Assert.Equal(from, tm.CurrentPlaceId);
            Assert.Equal(0, p.Day);
            Assert.Equal(cost - 1, p.Cash);

            // Refused and nothing left to sell: stuck. The start diamonds could still be sold.
            SetCash(0);
            Assert.False(tm.IsGameOver);
            // Removes the two diamonds the new game starts with, which leaves nothing to sell.
            p.RemoveGoodsFromBag(Goods.Diamonds, 2);
            Assert.True(tm.IsGameOver);

            SetCash(cost);
            Assert.False(tm.IsGameOver);
            Assert.True(tm.CanTravelTo(to));
            // The target's prices are copied before the trip because arriving changes them. The
            // loop then checks that at least one price moved.
            int[,] prices = (int[,])tm.GetPlaceById(to).GetPriceList().Clone();
            te = tm.TravelTo(to);
            Assert.Equal(to, tm.CurrentPlaceId);
            Assert.Equal(0, p.NoMoney);
            // Each trip adds a jump, and digging needs ten of them. One trip from a new game
            // leaves 11.
            Assert.Equal(11, p.Jumps);
            bool moved = false;
            for (int i = 0; i < prices.GetLength(0); i++)
            {
                moved |= prices[i, 0] != tm.CurrentPlace.GetPrice((Goods)i);
            }
            Assert.True(moved);
            // Whether an event happens depends on the seeded draws. A plain trip takes exactly the
            // distance in days, while an event can add more.
            if (te.msgType == TravelMessage.OK)
            {
                Assert.Equal(c.distance, p.Day);
                Assert.Equal(Text("EV_OK", cost), te.text);
                Assert.Equal(c.type == PlaceConnectionType.Sea ? EventType.SeaEvent : EventType.LandEvent, te.evtType);
            }
            else
            {
                Assert.True(p.Day > c.distance);
            }
            Assert.Equal(0, p.Cash);
            Assert.False(tm.IsGameOver);

            // Prices moved by many days at once stay within their range.
            for (int i = 0; i < 5; i++)
            {
                // Moves all prices by 40 days at once, five times. Every third column must stay
                // within 0 to 100.
                tm.CurrentPlace.ChangeAllGoodsPrices(40);
                prices = tm.CurrentPlace.GetPriceList();
                for (int g = 0; g < prices.GetLength(0); g++)
                {
                    Assert.InRange(prices[g, 2], 0, 100);
                }
            }
        }

        [Fact]
        public void Travel_EventsFollowTheRouteAndTheirTexts()
        {
            List<TravelMessage> land = new List<TravelMessage> { TravelMessage.BanditsEvent, TravelMessage.ArmyEvent,
                TravelMessage.BearEvent, TravelMessage.WetRoadEvent, TravelMessage.TreeEvent, TravelMessage.WheelEvent, TravelMessage.DiseaseEvent };
            List<TravelMessage> sea = new List<TravelMessage> { TravelMessage.KrakenEvent, TravelMessage.StormEvent,
                TravelMessage.SandBankEvent, TravelMessage.DiseaseEvent };
            List<TravelMessage> lostDays = new List<TravelMessage> { TravelMessage.BearEvent, TravelMessage.WetRoadEvent,
                TravelMessage.TreeEvent, TravelMessage.StormEvent, TravelMessage.SandBankEvent };
            // Enough cash and goods for 200 trips, so events that take something always find it.
            SetCash(100000);
            p.AddGoods(Goods.Tools, 20, 16);
            int events = 0;
            for (int i = 0; i < 200; i++)
            {
                List<Connection> routes = tm.CurrentPlaceConnections;
                // Routes are picked with the seeded TraderManager.r, so each run replays the same
                // journey.
                Connection c = routes[TraderManager.r.Next(routes.Count)];
                int day = p.Day;
                // Cash expected after paying the fare. Any further loss comes from the event.
                int cash = p.Cash - tm.GetTravelCost(tm.CurrentPlaceId, c.targetID);
                TravelEvent te = tm.TravelTo(c.targetID);
                Assert.Equal(c.targetID, tm.CurrentPlaceId);
                if (te.msgType == TravelMessage.OK)
                {
                    Assert.Equal(c.type == PlaceConnectionType.Sea ? EventType.SeaEvent : EventType.LandEvent, te.evtType);
                    Assert.Equal(day + c.distance, p.Day);
                    Assert.Equal(cash, p.Cash);
                    continue;
                }
                events++;
                // Bridge routes only ever raise the bridge event. Other routes draw from their
                // land or sea lists.
                if (c.type == PlaceConnectionType.Bridge)
                {
                    Assert.Equal(TravelMessage.BridgeEvent, te.msgType);
                    Assert.Equal(EventType.BridgeEvent, te.evtType);
                }
                else
                {
                    Assert.Contains(te.msgType, c.type == PlaceConnectionType.Sea ? sea : land);
                    Assert.Equal(c.type == PlaceConnectionType.Sea ? EventType.SeaEvent : EventType.LandEvent, te.evtType);
                }
                // Days lost beyond the distance and cash lost beyond the fare.
                int lost = p.Day - day - c.distance;
                int taken = cash - p.Cash;
                // Day-losing events cost 1 to 3 extra days, and their text shows that count. Other
                // events, apart from Army and Kraken, cost no days and show the cash taken.
                if (lostDays.Contains(te.msgType))
                {
                    Assert.InRange(lost, 1, 3);
                    Assert.Equal(Text("EV_" + te.msgType, lost), te.text);
                }
                else if (te.msgType != TravelMessage.ArmyEvent && te.msgType != TravelMessage.KrakenEvent)
                {
                    Assert.Equal(0, lost);
                    Assert.Equal(Text("EV_" + te.msgType, taken), te.text);
                }
            }
            // Between 10 and 80 of the 200 trips have an event.
            Assert.InRange(events, 10, 80);
            Assert.True(p.Cash > 0);
        }

        [Fact]
        public void Dig_NeedsTenJumps_MapAddsAFind_DiamondsSellAtTheExchange()
        {
            int mine = -1;
            // Scans place ids until GetPlaceById returns null and keeps the last mine found.
            for (int i = 0; tm.GetPlaceById(i) != null; i++)
            {
                if (tm.GetPlaceById(i).isMine)
                {
                    mine = i;
                }
            }
            int town = tm.CurrentPlaceId;
            // Sets the place directly, without travelling or paying.
            p.CurrentPlaceId = mine;
            bool usedMap, found;
            int diamonds = p.AmountOfDiamonds;
            // The new game has enough jumps for a dig without a map. A find resets Jumps to 0.
            tm.Dig(out usedMap, out found);
            Assert.True(found);
            Assert.False(usedMap);
            Assert.True(p.AmountOfDiamonds > diamonds);
            Assert.Equal(0, p.Jumps);

            diamonds = p.AmountOfDiamonds;
            // Digging again right away returns the search message and finds nothing.
            Assert.Equal(Localization.current["M_SearchMine"], tm.Dig(out usedMap, out found));
            Assert.False(found);
            Assert.Equal(diamonds, p.AmountOfDiamonds);

            for (int i = 0; i < 10; i++)
            {
                p.AddJump();
            }
            // After ten more jumps, the dig uses up the map and finds diamonds.
            p.AddMaps(1);
            tm.Dig(out usedMap, out found);
            Assert.True(usedMap);
            Assert.True(found);
            Assert.Equal(0, p.Maps);

            p.CurrentPlaceId = town;
            diamonds = p.AmountOfDiamonds;
            int cash = p.Cash;
            int price = tm.DiamondPrice;
            // The exchange pays between 50 and 149 for each diamond and buys them all at once.
            Assert.InRange(price, 50, 149);
            tm.SellDiamonds();
            Assert.Equal(cash + diamonds * price, p.Cash);
            Assert.Equal(0, p.AmountOfDiamonds);
        }

        /// <summary>
        /// The first chain of the quest table: each later step is offered first by its building,
        /// accepting it closes the previous step, and the End step pays and counts.
        /// </summary>
        [Fact]
        public void Quests_AChainIsOfferedStepByStepAndPaysItsReward()
        {
            // As this test reads the quest table: column 0 is the place, 1 the building, 3 the
            // previous step's id, 4 the reward and 6 the quest type.
            int[,] q = TraderGlobals.Instance.quests;
            int id = 0;
            // Begins at the first Start row.
            while (q[id, 6] != (int)QuestType.Start)
            {
                id++;
            }
            int cash = p.Cash;
            int points = tm.TotalPoints;
            int steps = 0;
            while (true)
            {
                p.CurrentPlaceId = q[id, 0];
                BuildingType bt = (BuildingType)q[id, 1];
                Quest quest = tm.GetQuestsByParams(bt, q[id, 0]).Find(x => x.QuestID == id);
                if (steps == 0)
                {
                    // The first step only has to be available. Each later step must be the quest
                    // its building offers after being cleared and entered again.
                    Assert.True(quest.CanBeAvailable());
                }
                else
                {
                    Building b = bt == BuildingType.Bar ? (Building)tm.CurrentPlace.Bar
                        : bt == BuildingType.Market ? (Building)tm.CurrentPlace.Market : tm.CurrentPlace.Exchange;
                    b.Clear();
                    b.OnEnter();
                    Assert.Same(quest, b.GetQuest());
                }
                quest.AcceptQuest();
                steps++;
                if (quest.Type == QuestType.End)
                {
                    break;
                }
                // After accepting a step that is not the End step, exactly one quest is active, so
                // accepting closes the step before it.
                Assert.Equal(1, tm.ActiveQuestsCount);
                Assert.Same(quest, tm.AllActiveQuests[0]);
                int next = 0;
                // The next step is the first row after the current one that is not a Start row.
                while (q[next, 3] != id || q[next, 6] == (int)QuestType.Start)
                {
                    next++;
                }
                id = next;
            }
            Assert.True(steps >= 3);
            Assert.Equal(0, tm.ActiveQuestsCount);
            // The End step pays its reward in cash and adds the reward plus 1000 to the points. A
            // reward of 500 raises the points by 1500.
            Assert.Equal(cash + q[id, 4], p.Cash);
            Assert.Equal(1, tm.FinishedQuests);
            Assert.Equal(points + q[id, 4] + 1000, tm.TotalPoints);
        }

        [Fact]
        public void SaveThenLoad_GivesTheSameGame()
        {
            SetCash(5000);
            tm.BuyGoods(Goods.Food, 3);
            List<Quest> quests = tm.GetQuestsByParams(BuildingType.Bar, tm.CurrentPlaceId);
            // Leaves one active quest, a round trip, tutorial flags and an achievement for the
            // save to hold.
            quests.Find(x => x.Type == QuestType.Start).AcceptQuest();
            int home = tm.CurrentPlaceId;
            tm.TravelTo(tm.CurrentPlaceConnections[0].targetID);
            tm.TravelTo(home);
            tm.SetTutorialFinished(Tutorials.Market | Tutorials.MapStart);
            tm.FinishAchievment((int)AchievementID.Traveller);

            int routes = tm.CurrentPlaceConnections.Count;
            tm.SaveGame(Slot);
            // Saving leaves the current connection count unchanged.
            Assert.Equal(routes, tm.CurrentPlaceConnections.Count);

            SaveGameInfo info = tm.GetSaveGameInfo(Slot);
            Assert.Equal(home, info.place);
            Assert.Equal(p.Day, info.day);
            Assert.Equal(p.Cash, info.gold);
            // The save stores its time as DateTime binary, within five minutes of now.
            Assert.InRange(DateTime.Now - DateTime.FromBinary(info.time), TimeSpan.Zero, TimeSpan.FromMinutes(5));

            // Loads into a new manager. p still holds the values from before the save, which the
            // loaded game must match.
            TraderManager.ReleaseInstance();
            TraderManager loaded = TraderManager.Instance;
            loaded.LoadGame(Slot);
            Assert.Equal(p.Cash, loaded.CurrentPlayer.Cash);
            Assert.Equal(home, loaded.CurrentPlaceId);
            Assert.True(loaded.IsTutorialFinished(Tutorials.Market | Tutorials.MapStart));
            Assert.False(loaded.IsTutorialFinished(Tutorials.Cantor));
            Assert.Equal(1, loaded.ActiveQuestsCount);
            Assert.NotNull(loaded.GetBeerman(0));

            // Everything the game writes reads back the same: a second save matches the first
            // after the time stamp.
            loaded.SaveGame(Slot + 1);
            byte[] first = File.ReadAllBytes(Platform.Current.GetSaveGameFilePath(Slot));
            byte[] second = File.ReadAllBytes(Platform.Current.GetSaveGameFilePath(Slot + 1));
            // The first 8 bytes of each file are skipped. A file of 100 bytes is compared from
            // byte 8 over 92 bytes.
            Assert.Equal(Convert.ToBase64String(first, 8, first.Length - 8), Convert.ToBase64String(second, 8, second.Length - 8));
        }
    }
}
