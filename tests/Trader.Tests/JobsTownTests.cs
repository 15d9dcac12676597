/*
 * Each test starts a new game through Play, taps through screens as a player would, and checks the
 * printed screen against texts built from the same TraderManager, Player and Localization state
 * the game uses. Back and Leave return to the town, stepping over the map that the exchange's Back
 * passes through and closing tutorial hints; Tap, Travel and CloseHints come from Play. The quest
 * tests set TraderManager.r from Lucky right before a building is entered, and follow a chain
 * through Find by consecutive quest ids across all places and building types. The save test
 * deletes the three slot files first, so it starts from empty slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using static Trader.Tests.Play;

namespace Trader.Tests
{
    /// <summary>
    /// The town's jobs played from the start: quests, the quest log, saving to a
    /// slot, the statistics, a new title, the tutorial hints and the full version's path, each by
    /// taps as a player would, with the texts the game computes from its state.
    /// </summary>
    [Collection("Game")]
    public class JobsTownTests
    {
        /// <summary>
        /// A text as the screen prints it.
        /// </summary>
        private static string Shown(string text)
        {
            // The screen prints line breaks as " / ", so a localized text flattened this way can
            // be matched literally.
            return text.Replace("\n", " / ");
        }

        /// <summary>
        /// From a building or the map back to the town (the exchange's Back leads through the map).
        /// </summary>
        private static string Back(Driver driver)
        {
            string screen = Tap(driver, "Back");
            // A second Back is taken only when the first one landed on the map.
            if (screen.Contains("--- game: Map\n"))
            {
                screen = Tap(driver, "Back");
            }
            return screen;
        }

        private static string Leave(Driver driver)
        {
            // Closes any tutorial popup shown on the way back, so the next tap reaches the town's
            // buttons.
            return CloseHints(driver, Back(driver));
        }

        /// <summary>
        /// A TraderManager.r whose first Next(10) is below 4: the next building entered offers its
        /// free quest.
        /// </summary>
        private static Random Lucky()
        {
            // Scans seeds from 0 upward, building a throwaway Random only to test its first
            // Next(10); the winning seed builds a fresh Random, so that first value is still
            // unused.
            int seed = 0;
            while (new Random(seed).Next(10) >= 4)
            {
                seed++;
            }
            return new Random(seed);
        }

        private static string BuildingButton(BuildingType bt)
        {
            // Every building type other than Bar and Market maps to the Cantor button.
            return bt == BuildingType.Bar ? "Tavern" : bt == BuildingType.Market ? "Market" : "Cantor";
        }

        private static Quest Find(int id)
        {
            // Tries every place (the first dimension of towns) and every BuildingType in order,
            // and returns the first quest with the id, or null if none has it.
            for (int place = 0; place < TraderGlobals.towns.GetLength(0); place++)
            {
                foreach (BuildingType bt in Enum.GetValues(typeof(BuildingType)))
                {
                    Quest q = TraderManager.Instance.GetQuestsByParams(bt, place).Find(x => x.QuestID == id);
                    if (q != null)
                    {
                        return q;
                    }
                }
            }
            return null;
        }

        [Fact]
        public void AnOfferIsDeclinedAnotherAcceptedAndItsChainPaysAtTheEnd()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            int home = tm.CurrentPlaceId;

            // Declined: a Start quest is offered with Ok and No; No refuses it for good.
            Quest declined = tm.GetQuestsByParams(BuildingType.Market, home).Find(x => x.Type == QuestType.Start);
            // Set right before the Market tap, since the seed only decides the next building
            // entered.
            TraderManager.r = Lucky();
            CloseHints(driver, Tap(driver, "Market"));
            string screen = Tap(driver, "Quest");
            Assert.Contains("  QuestPopup: " + Shown(declined.Text) + "\n", screen);
            // A Start quest offers Ok and No; later steps offer Ok only, as the loop checks.
            Assert.Equal("  buttons: Ok No", Play.Buttons(screen));
            Tap(driver, "No");
            Assert.True(declined.Denied);
            Assert.False(declined.CanBeAvailable());
            Assert.Equal(0, tm.ActiveQuestsCount);
            Leave(driver);

            // Accepted at the tavern, then each later step at its own place and building.
            Quest quest = tm.GetQuestsByParams(BuildingType.Bar, home).Find(x => x.Type == QuestType.Start);
            TraderManager.r = Lucky();
            CloseHints(driver, Tap(driver, "Tavern"));
            int cash = tm.CurrentPlayer.Cash;
            // Follows the chain to its End step. Each accepted step must be the only active quest.
            // The next step is the quest with the following id and must require the current one.
            // It is reached by leaving, travelling to its place and entering its building.
            while (true)
            {
                screen = Tap(driver, "Quest");
                Assert.Contains("  QuestPopup: " + Shown(quest.Text) + "\n", screen);
                Assert.Equal(quest.Type == QuestType.Start ? "  buttons: Ok No" : "  buttons: Ok", Play.Buttons(screen));
                screen = Tap(driver, "Ok");
                // After Ok the building no longer shows a Quest button.
                Assert.DoesNotContain(" Quest", Play.Buttons(screen));
                if (quest.RequiredQuest != null)
                {
                    // Being offered a later step means the step before it was finished.
                    Assert.True(quest.RequiredQuest.Finished);
                }
                if (quest.Type == QuestType.End)
                {
                    break;
                }
                Assert.Equal(new List<Quest> { quest }, tm.AllActiveQuests);
                Quest next = Find(quest.QuestID + 1);
                Assert.Same(quest, next.RequiredQuest);
                Leave(driver);
                Travel(driver, next.PlaceId);
                // Cash is read after travelling and before entering, so the final comparison
                // measures only the End step's reward.
                cash = tm.CurrentPlayer.Cash;
                CloseHints(driver, Tap(driver, BuildingButton(next.BldngType)));
                quest = next;
            }
            Assert.True(quest.Finished);
            Assert.Equal(0, tm.ActiveQuestsCount);
            Assert.Equal(1, tm.FinishedQuests);
            Assert.Equal(cash + quest.GoldReward, tm.CurrentPlayer.Cash);
            // The Tilebar prints day, town name and cash, separated by " | ".
            Assert.Contains("  Tilebar: " + L("M_Day:X", tm.CurrentPlayer.Day) + " | " + tm.CurrentPlace.Name + " | " + tm.CurrentPlayer.Cash + "\n", screen);
        }

        /// <summary>
        /// The offer rules: a free quest only while fewer than three are active, its reward scaled
        /// by half for each cart beyond the first and passed on to its End step; a refused quest is
        /// not offered again.
        /// </summary>
        [Fact]
        public void OffersNeedFewerThanThreeActiveScaleWithCartsAndSkipRefusals()
        {
            Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            Player p = tm.CurrentPlayer;
            Bar bar = tm.CurrentPlace.Bar;
            Quest start = tm.GetQuestsByParams(BuildingType.Bar, tm.CurrentPlaceId).Find(x => x.Type == QuestType.Start);
            // The chain is taken to be three steps long, so the start's id plus two is its End
            // step.
            Quest end = Find(start.QuestID + 2);
            Assert.Equal(QuestType.End, end.Type);
            int reward = start.GoldReward;

            List<Quest> others = new List<Quest>();
            // Collects the first three Start quests other than ours, by id from 0; every id
            // scanned must exist, or Find's null would throw.
            for (int id = 0; others.Count < 3; id++)
            {
                if (Find(id).Type == QuestType.Start && id != start.QuestID)
                {
                    others.Add(Find(id));
                }
            }
            foreach (Quest q in others)
            {
                // Three active quests reach the limit, so even a lucky roll offers nothing.
                q.Activate();
            }
            TraderManager.r = Lucky();
            // Clear and then OnEnter re-run the bar's offer as if the player had just walked in.
            bar.Clear();
            bar.OnEnter();
            Assert.Null(bar.GetQuest());

            // Back down to two active quests; cash and people are added first so that BuyCarts(2)
            // succeeds and the player has three carts.
            others[2].Deactivate();
            p.AddCash(TraderManager.CART_PRICE * 2);
            p.AddPeople(2);
            tm.BuyCarts(2);
            TraderManager.r = Lucky();
            bar.Clear();
            bar.OnEnter();
            Assert.Same(start, bar.GetQuest());
            // Half again for each cart beyond the first: three carts give 1 + 0.5 × 2 = 2 times
            // the reward, and the End step gets the same value.
            Assert.Equal(reward * 2, start.GoldReward);
            Assert.Equal(reward * 2, end.GoldReward);

            start.Deny();
            TraderManager.r = Lucky();
            bar.Clear();
            bar.OnEnter();
            // After Deny, a lucky roll still brings no offer.
            Assert.Null(bar.GetQuest());
        }

        [Fact]
        public void TheQuestLogListsEveryActiveQuest()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            string screen = Tap(driver, "QuestLog");
            Assert.Contains("--- game: Town, QuestLogPopup\n", screen);
            // With no active quests the popup prints no text line at all.
            Assert.DoesNotContain("QuestLogPopup:", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
            Assert.Contains("--- game: Town\n", driver.Run("key Escape"));

            List<Quest> starts = new List<Quest>();
            // Gathers Start quests place by place until there are at least four; one place may add
            // several.
            for (int place = 0; starts.Count < 4; place++)
            {
                foreach (BuildingType bt in Enum.GetValues(typeof(BuildingType)))
                {
                    starts.AddRange(tm.GetQuestsByParams(bt, place).FindAll(x => x.Type == QuestType.Start));
                }
            }
            starts[0].Activate();
            screen = Tap(driver, "QuestLog");
            // One quest prints as "- " and its short text followed by four newlines, which flatten
            // to " /  /  /  / ".
            Assert.Contains("  QuestLogPopup: - " + starts[0].ShortText + " /  /  /  / \n", screen);
            Tap(driver, "Close");

            // More than three, as when two buildings offer at once while two are active.
            for (int i = 1; i < 4; i++)
            {
                starts[i].Activate();
            }
            screen = Tap(driver, "QuestLog");
            List<string> lines = tm.AllActiveQuests.ConvertAll(x => "- " + x.ShortText);
            Assert.Equal(4, lines.Count);
            // Four quests are joined by a blank line each (" /  / "), and the expected text has no
            // trailing padding.
            Assert.Contains("  QuestLogPopup: " + string.Join(" /  / ", lines.ToArray()) + "\n", screen);
            Assert.Equal("  buttons: Map QuestLog Options Market Cantor Tavern", Play.Buttons(Tap(driver, "Close")));
        }

        private static string SlotInfo(int slot)
        {
            // Rebuilds the confirmation text from the slot's stored info. time is a DateTime
            // binary value shown in local time, place picks the town's name key from the first
            // column of towns, then come day and gold, a blank line and the question with the slot
            // number.
            SaveGameInfo info = TraderManager.Instance.GetSaveGameInfo(slot);
            return Shown(string.Format("{0}\n{1}\n{2}\n{3}\n\n{4}",
                L("M_SaveDate:S", DateTime.FromBinary(info.time).ToLocalTime().ToString("ddd, MMM d, HH:mm")),
                L("M_Town:S", Localization.current[TraderGlobals.towns[info.place, 0]]),
                L("M_Day:S", info.day), L("M_Gold:S", info.gold), L("M_WantSaveX?", slot)));
        }

        private static void AssertSaved(int slot, int place, int day, int gold)
        {
            SaveGameInfo info = TraderManager.Instance.GetSaveGameInfo(slot);
            // Compared as one array, so a single failure reports place, day and gold together.
            Assert.Equal(new int[] { place, day, gold }, new int[] { info.place, info.day, info.gold });
        }

        [Fact]
        public void EmptySlotsSaveAtOnceAUsedSlotAsksFirst()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            Player p = tm.CurrentPlayer;
            for (int slot = 1; slot <= 3; slot++)
            {
                // Deleting all three slot files makes the first saves go through without a
                // question.
                File.Delete(Platform.Current.GetSaveGameFilePath(slot));
            }
            string panel = "  buttons: Close Stats SaveExit Slot1 Slot2 Slot3";
            string screen = Tap(driver, "Options");
            Assert.Equal(panel, Play.Buttons(screen));
            Assert.Contains("  Slot2: " + L("M_SlotX", 2) + "\n", screen);
            // An empty slot saves at once and returns to the town.
            Assert.Contains("--- game: Town\n", Tap(driver, "Slot1"));
            Tap(driver, "Options");
            Assert.Contains("--- game: Town\n", Tap(driver, "Slot2"));
            int home = p.CurrentPlaceId, day = p.Day, cash = p.Cash;
            AssertSaved(1, home, day, cash);
            AssertSaved(2, home, day, cash);
            Assert.False(Platform.HasSaveGame(3));

            // Travelling moves the day on, so slot 1 now holds an older state.
            Travel(driver, tm.CurrentPlaceConnections[0].targetID);
            Assert.NotEqual(day, p.Day);
            Tap(driver, "Options");
            // Built before the tap, so it describes the save that is already in slot 1.
            string ask = SlotInfo(1);
            screen = Tap(driver, "Slot1");
            Assert.Contains("  SaveGamePopup: " + ask + "\n", screen);
            Assert.Equal("  buttons: Close Yes No", Play.Buttons(screen));
            // Escape closes only the question and leaves the slot panel open.
            Assert.Equal(panel, Play.Buttons(driver.Run("key Escape")));
            Tap(driver, "Slot1");
            // No keeps the old save in slot 1.
            Assert.Equal(panel, Play.Buttons(Tap(driver, "No")));
            AssertSaved(1, home, day, cash);

            Tap(driver, "Slot1");
            Assert.Contains("--- game: Town\n", Tap(driver, "Yes"));
            AssertSaved(1, p.CurrentPlaceId, p.Day, p.Cash);
            // Overwriting slot 1 must leave slot 2 untouched.
            AssertSaved(2, home, day, cash);
        }

        [Fact]
        public void StatisticsShowThePlayerAndTheValueOfCashAndGoods()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            Player p = tm.CurrentPlayer;
            tm.BuyGoods(Goods.Food, 3);
            tm.BuyGoods(Goods.Clothes, 2);
            // Fortune is cash plus each held good at the player's average price: 3 Food and 2
            // Clothes here.
            int fortune = p.Cash + 3 * p.GetAveragePriceOf(Goods.Food) + 2 * p.GetAveragePriceOf(Goods.Clothes);

            Tap(driver, "Options");
            string screen = Tap(driver, "Stats");
            // The left and right columns are each joined with " / ", and the screen prints them
            // separated by " | ".
            string left = string.Join(" / ", new string[] { L("M_Gold:X", p.Cash), L("M_Fortune:X", fortune),
                L("M_People:X", p.People), L("M_Maps:X", p.Maps), L("M_Diamonds:X", p.AmountOfDiamonds) });
            string right = string.Join(" / ", new string[] { L("M_Day:X", p.Day), L("M_Title:S", tm.PlayerLevelName),
                L("M_Cars:X", p.Carts), L("M_Capa:X/X", p.Load, p.GetMaximumLoad()) });
            Assert.Contains("  SaveGamePopup: " + left + " | " + right + "\n", screen);
            Assert.Equal("  buttons: Close", Play.Buttons(screen));
            Assert.Equal("  buttons: Close Stats SaveExit Slot1 Slot2 Slot3", Play.Buttons(driver.Run("key Escape")));
            Tap(driver, "Stats");
            Assert.Contains("--- game: Town\n", Tap(driver, "Close"));
        }

        [Fact]
        public void ANewTitleShowsOnceWhenTheTownIsNextEntered()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            Player p = tm.CurrentPlayer;
            int citizen = (int)PlayerTitle.Citizen;
            // Sets cash to exactly the Citizen requirement.
            p.AddCash(TraderGlobals.Instance.titleReq[citizen] - p.Cash);

            CloseHints(driver, Tap(driver, "Tavern"));
            // The title popup appears on coming back to the town, not when cash changes.
            string screen = Tap(driver, "Back");
            Assert.Contains("--- game: Town, TitleAchievementPopup\n", screen);
            Assert.Contains("  TitleAchievementPopup: " + Shown(Localization.current["M_GotTitle"] + "\n\n" + Localization.current["T_" + citizen]) + "\n", screen);
            Assert.Matches("  sprites: .*\\bTitle=" + (citizen + 64) + "\\b", screen);
            Assert.Equal(citizen, p.Level);
            // Reaching Citizen also finishes the ToTheTown achievement.
            Assert.True(Platform.IsAchievementFinished((int)AchievementID.ToTheTown));
            Assert.Contains("--- game: Town\n", Tap(driver, "Close"));

            CloseHints(driver, Tap(driver, "Tavern"));
            // A second visit must not show the popup again.
            Assert.DoesNotContain("TitleAchievementPopup", Tap(driver, "Back"));
        }

        /// <summary>
        /// Every hint of a new game shows once, each in the town until its building (or the map)
        /// has been opened, and none again.
        /// </summary>
        [Fact]
        public void EachTutorialHintShowsOnce()
        {
            Driver driver = Play.NewGame();
            TraderManager tm = TraderManager.Instance;
            // A new game starts with CantorStart finished but Cantor not.
            Assert.True(tm.IsTutorialFinished(Tutorials.CantorStart));
            Assert.False(tm.IsTutorialFinished(Tutorials.Cantor));
            // Read in threes: the button to tap, the key of the hint text, and the Icon frame
            // expected (null for none). Each hint shows on coming back to the town from its place.
            string[] hints = { "Cantor", "TT_Markt", "82", "Market", "TT_Tavern", "84", "Tavern", "TT_InMap", null };
            for (int i = 0; i < hints.Length; i += 3)
            {
                Assert.DoesNotContain("TutorialPopup", Tap(driver, hints[i]));
                string screen = Back(driver);
                Assert.Contains("--- game: Town, TutorialPopup\n  Tilebar: ", screen);
                Assert.Contains("  TutorialPopup: " + Localization.current[hints[i + 1]] + "\n", screen);
                // The Icon sprite must be present exactly when a frame is listed.
                Assert.Equal(hints[i + 2] != null, screen.Contains(" Icon=" + hints[i + 2]));
                Tap(driver, "Close");
            }
            // The map's own hint shows on the map itself, not back in the town.
            string map = Tap(driver, "Map");
            Assert.Contains("--- game: Map, TutorialPopup\n", map);
            Assert.Contains("  TutorialPopup: " + Localization.current["TT_Map"] + "\n", map);
            Assert.Contains(" Back", Play.Buttons(Tap(driver, "Close")));
            Assert.Contains("--- game: Town\n", Back(driver));

            // A second round through every place must show no hints.
            foreach (string place in new string[] { "Cantor", "Market", "Tavern", "Map" })
            {
                Assert.DoesNotContain("TutorialPopup", Tap(driver, place));
                string screen = Back(driver);
                Assert.Contains("--- game: Town\n", screen);
                Assert.DoesNotContain("TutorialPopup", screen);
            }
            Tutorials all = Tutorials.Cantor | Tutorials.Market | Tutorials.Tavern | Tutorials.Map
                | Tutorials.CantorStart | Tutorials.MarketStart | Tutorials.TavernStart | Tutorials.MapStart;
            Assert.True(tm.IsTutorialFinished(all));
        }

        /// <summary>
        /// The trial path stays as it is: Platform.IsDemo is never set, so the menu has no buy
        /// button and a title beyond the first never leads to the buy-the-full-version popup.
        /// </summary>
        [Fact]
        public void TheFullVersionNeverShowsTheDemoLimit()
        {
            // The test expects IsDemo to be false.
            Assert.False(Platform.IsDemo);
            Driver driver = new Driver();
            string screen = driver.Start(Levels.Splash);
            Assert.Contains("--- menu: MainButtons\n", screen);
            Assert.DoesNotContain(" BuyNow", Play.Buttons(screen));

            driver = Play.NewGame();
            Player p = TraderManager.Instance.CurrentPlayer;
            // Cash set to the requirement of the first title above the lowest.
            p.AddCash(TraderGlobals.Instance.titleReq[1] - p.Cash);
            CloseHints(driver, Tap(driver, "Tavern"));
            Assert.Contains("--- game: Town, TitleAchievementPopup\n", Tap(driver, "Back"));
            // Escape closes the title popup, which leaves the town's buttons, Map included.
            screen = driver.Run("key Escape");
            Assert.Contains("--- game: Town\n", screen);
            Assert.Contains(" Map ", Play.Buttons(screen));
            Assert.True(p.Level > 0);
            CloseHints(driver, Tap(driver, "Tavern"));
            screen = Leave(driver);
            Assert.Contains("--- game: Town\n", screen);
            Assert.DoesNotContain("BuyFullVersion", screen);
        }
    }
}
