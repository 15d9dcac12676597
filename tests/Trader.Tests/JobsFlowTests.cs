/*
 * Plays whole jobs of the game through a Driver that takes text commands such as "tap X", "key
 * Escape", "console ..." and "wait n" and returns the screen as text, which the tests match line
 * by line. Helpers from Play open a new game, travel, close hint popups and format the status bar.
 * The tests share global state: the save files in the TRADER_DATA folder, TraderManager.Instance,
 * Social.Active, the TRADER_DEVELOPER variable and the current culture. The last three are set
 * back in finally blocks. Being in the "Game" collection keeps xUnit from running these tests in
 * parallel with the others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using static Trader.Tests.Play;

namespace Trader.Tests
{
    /// <summary>
    /// The jobs from the launch to the end of a game: splash, new game, continue, load, the town,
    /// travel, back from the map, save and exit, win and lose, quit; played through the example's
    /// scenes.
    /// </summary>
    [Collection("Game")]
    public class JobsFlowTests
    {
        /// <summary>
        /// Read anew on each use, because leaving the game scene replaces the manager, as the
        /// save-and-exit test asserts.
        /// </summary>
        private static TraderManager Tm
        {
            get { return TraderManager.Instance; }
        }

        private static void DeleteSaves()
        {
            // Slots 0 to 3: slot 0 holds the autosave that Continue loads, slots 1 to 3 the
            // player's saves. File.Delete ignores a file that is not there.
            for (int i = 0; i <= 3; i++)
            {
                File.Delete(Path.Combine(Environment.GetEnvironmentVariable("TRADER_DATA"), "Slot_" + i + ".tradersavegame"));
            }
        }

        /// <summary>
        /// From the town: opens the map and taps the place.
        /// </summary>
        private static string Destination(Driver driver, int to)
        {
            CloseHints(driver, driver.Run("tap Map"));
            return driver.Run("tap " + to);
        }

        private static string Options(Driver driver, string button)
        {
            driver.Run("tap Options");
            return driver.Run("tap " + button);
        }

        /// <summary>
        /// A developer build (the caller clears TRADER_DEVELOPER), signed in if asked: the console
        /// allowed by three three-finger taps on the language screen's cart, a new game to the
        /// first town.
        /// </summary>
        private static Driver DeveloperGame(bool signIn)
        {
            // Set before the Driver starts the build; callers clear it in a finally so later tests
            // run a normal build.
            Environment.SetEnvironmentVariable("TRADER_DEVELOPER", "1");
            Driver driver = new Driver();
            driver.Start(Levels.Splash);
            // Sign-in is tapped only while the platform reports no signed-in user, since one may
            // remain from an earlier test.
            if (signIn && !Platform.Current.Authenticated)
            {
                driver.Run("tap SignIn");
            }
            driver.Run("tap Language");
            for (int i = 0; i < 3; i++)
            {
                driver.Run("tap Cart 3");
            }
            driver.Run("tap Close");
            // Leaves the menu for a new game in the first town, with the console now allowed.
            Play.FromMenu(driver);
            return driver;
        }

        /// <summary>
        /// Runs a console line (the console opened and closed around it) and returns the screen.
        /// </summary>
        private static string ConsoleLine(Driver driver, string line)
        {
            // The same key opens the console and closes it again, so the game is back in its
            // screen after the line.
            driver.Run("key BackQuote");
            string screen = driver.Run("console " + line);
            driver.Run("key BackQuote");
            return screen;
        }

        [Fact]
        public void SplashPlaysBothLogosThenLoadingThenTheMenuWithMusic()
        {
            // With no save on disk the menu has no Continue button, which the last assertions
            // need.
            DeleteSaves();
            Driver driver = new Driver();
            // The splash has two nodes; the menu comes only after the second one has played.
            string screen = driver.Start(Levels.Splash);
            // StartsWith also fixes the order: splash, then loading, then the menu.
            Assert.StartsWith("level splash\nlevel loading\nlevel menu\n--- menu: MainButtons\n", screen);
            Assert.True(SoundSystem.Instance.MusicPlayer.IsPlayingClip((BelvilorSoundSystem.lastMusicIdx + 1).ToString()));
            // Paused, the track holds its place and plays on from there when resumed.
            SoundPlayer music = SoundSystem.Instance.MusicPlayer;
            string track = music.ClipName;
            float at = music.audioSource.time;
            SoundSystem.Instance.PauseAll();
            driver.Run("wait 1");
            // One second of waiting while paused must leave the playback time unchanged; after
            // Resume it must grow.
            Assert.Equal(at, music.audioSource.time);
            SoundSystem.Instance.Resume();
            driver.Run("wait 1");
            Assert.True(music.IsPlayingClip(track) && music.audioSource.time > at);
            // A handler of a track's end may start the next one on the same player.
            SoundPlayerFinishedEventHandler again = delegate (SoundPlayer source) { source.Play(); };
            music.SoundPlayerFinished += again;
            music.ForceStop();
            // Removed straight after ForceStop, so only that one stop restarts the track.
            music.SoundPlayerFinished -= again;
            Assert.True(music.IsPlayingClip(track));
            // Nothing saved: no Continue to tap, and the Exit button is not shown on this platform.
            Assert.Equal("  buttons: PlayGames Leaderboards Achievements SignIn NewGame Load Credits Help Language Sound", Play.Buttons(screen));
            // A button that is not on screen gives an "unknown button" line instead of a failure,
            // which lets tests assert that it is absent.
            Assert.StartsWith("$ tap Continue\nunknown button: Continue\n", driver.Run("tap Continue"));
        }

        [Fact]
        public void NewGameOverASaveAsksThenStartsAfreshAndSavesIt()
        {
            Driver driver = Play.NewGame();
            // The trip leaves an autosave, so NewGame now asks before overwriting it.
            Travel(driver, Tm.CurrentPlaceConnections[0].targetID);

            driver = new Driver();
            driver.Start(Levels.Splash);
            string question = "--- menu: NewGamePopup\n  NewGamePopup: " + Localization.current["M_NewGameQuestion"] + "\n";
            Assert.Contains(question, driver.Run("tap NewGame"));
            Assert.Contains("--- menu: MainButtons\n", driver.Run("tap No"));
            driver.Run("tap NewGame");
            Assert.Contains("--- menu: MainButtons\n", driver.Run("key Escape"));
            // Saying No or pressing Escape keeps the old save: its day is still not 0.
            Assert.NotEqual(0, Tm.GetSaveGameInfo(0).day);

            Assert.Contains(question, driver.Run("tap NewGame"));
            string screen = driver.Run("tap Yes");
            // A Swiss player's numbers have dot decimals and no comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The intro pages are shown under Swiss culture, and the finally sets the culture back
            // for the other tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-CH");
            try
            {
                // The intro has four pages, each closed with Ok.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Contains("--- intro\n", screen);
                    screen = driver.Run("tap Ok");
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("level game\n", screen);
            Player p = Tm.CurrentPlayer;
            // A new game starts at place 2 on day 0 with 300 gold, one cart, one person and two
            // diamonds.
            Assert.Equal(new int[] { 2, 0, 300, 1, 1, 2 }, new int[] { Tm.CurrentPlaceId, p.Day, p.Cash, p.Carts, p.People, p.AmountOfDiamonds });
            Assert.Contains(Bar(), screen);
            SaveGameInfo info = Tm.GetSaveGameInfo(0);
            // Slot 0 is written as soon as the new game begins.
            Assert.Equal(new int[] { 2, 0, 300 }, new int[] { info.place, info.day, info.gold });
        }

        [Fact]
        public void ContinueLoadsTheGameSavedAfterTheLastTrip()
        {
            Driver driver = Play.NewGame();
            Travel(driver, Tm.CurrentPlaceConnections[0].targetID);
            int place = Tm.CurrentPlaceId, day = Tm.CurrentPlayer.Day, cash = Tm.CurrentPlayer.Cash;
            // A copy is taken so the check after reloading compares against the prices as they are
            // now, whatever GetPriceList hands back later.
            int[,] prices = (int[,])Tm.CurrentPlace.GetPriceList().Clone();
            string bar = Bar();

            driver = new Driver();
            // The autosave from the trip makes the menu offer Continue.
            Assert.Contains(" Continue ", Play.Buttons(driver.Start(Levels.Splash)));
            string screen = driver.Run("tap Continue");
            Assert.Contains("level game\n--- game: Town", screen);
            Assert.Contains(bar, screen);
            Assert.Equal(new int[] { place, day, cash }, new int[] { Tm.CurrentPlaceId, Tm.CurrentPlayer.Day, Tm.CurrentPlayer.Cash });
            Assert.Equal(prices, Tm.CurrentPlace.GetPriceList());
        }

        /// <summary>
        /// The place, day and gold that the load dialog shows for a game saved now.
        /// </summary>
        private static string SlotInfo()
        {
            // Uses the current language's format strings; the closing line break lets Contains
            // match the whole line of the dialog.
            return string.Format(Localization.current["M_Town:S"], Tm.CurrentPlace.Name) + " / "
                + string.Format(Localization.current["M_Day:S"], Tm.CurrentPlayer.Day) + " / "
                + string.Format(Localization.current["M_Gold:S"], Tm.CurrentPlayer.Cash) + "\n";
        }

        [Fact]
        public void LoadShowsEachSavedSlotAndLoadsTheChosenOne()
        {
            // Starts with no saves, so only slots 1 and 2 exist after this test saves.
            DeleteSaves();
            Driver driver = Play.NewGame();
            string first = SlotInfo(), bar = Bar();
            // Slot 1 holds the first town; saving into a slot returns to the town.
            Assert.Contains("--- game: Town\n", Options(driver, "Slot1"));
            Travel(driver, Tm.CurrentPlaceConnections[0].targetID);
            Options(driver, "Slot2");
            string second = SlotInfo();
            Assert.Contains("level menu\n", Options(driver, "SaveExit"));

            // Slot 3 is empty: its button cannot be tapped.
            Assert.Equal("  buttons: Close Slot1 Slot2", Play.Buttons(driver.Run("tap Load")));
            // Slot 3 was never written, so it has no button.
            Assert.StartsWith("$ tap Slot3\nunknown button: Slot3\n", driver.Run("tap Slot3"));
            // Tapping a slot shows its place, day and gold, with Load and Back.
            Assert.Contains(second + "  buttons: Close Load Back\n", driver.Run("tap Slot2"));
            driver.Run("tap Back");
            Assert.Contains(first + "  buttons: Close Load Back\n", driver.Run("tap Slot1"));
            string screen = CloseHints(driver, driver.Run("tap Load"));
            Assert.Contains("--- game: Town\n" + bar, screen);
        }

        [Fact]
        public void ATownAVillageAndAMineShowTheirBarAndBuildings()
        {
            Driver driver = Play.NewGame();
            // Zin Ta Ka is a town; Miindor a village, with a market only; Naru Sen a mine to search.
            int[] places = { 3, 1 };
            string[] buttons = { "  buttons: Map QuestLog Options Market", "  buttons: Map Search QuestLog Options" };
            // Each trip starts from where the previous one ended.
            for (int i = 0; i < places.Length; i++)
            {
                string screen = Travel(driver, places[i]);
                Assert.Equal(places[i], Tm.CurrentPlaceId);
                Assert.Contains("--- game: Town\n" + Bar(), screen);
                Assert.Equal(buttons[i], Play.Buttons(screen));
            }
        }

        [Fact]
        public void TravelShowsThePlaceAndFarePaysMovesAndChangesPricesButNotWithoutTheFare()
        {
            try
            {
                Driver driver = DeveloperGame(false);
                int from = Tm.CurrentPlaceId;
                List<Connection> routes = Tm.CurrentPlaceConnections;
                string map = CloseHints(driver, driver.Run("tap Map"));
                // The map has a button for each place with a route from here and for the current
                // place, sorted by id, between MapArea and Back.
                string reachable = string.Join(" ", routes.Select(c => c.targetID).Concat(new int[] { from }).OrderBy(id => id));
                Assert.Equal("  buttons: MapArea " + reachable + " Back", Play.Buttons(map));
                // Place 5 has no route from the start, so it has no button.
                Assert.StartsWith("$ tap 5\nunknown button: 5\n", driver.Run("tap 5"));

                // Two places: look at one and close, ask the fare of the other and say no.
                Connection road = routes.Find(c => Tm.GetPlaceById(c.targetID).HasMarket);
                Connection other = routes.Find(c => c != road);
                Place place = Tm.GetPlaceById(road.targetID);
                Assert.Contains("  Destination: " + place.Name + " | " + place.Description + "\n", driver.Run("tap " + road.targetID));
                driver.Run("tap Close");
                driver.Run("tap " + other.targetID);
                Assert.Contains("  Cost: " + Tm.GetTravelCostString(other.targetID) + "\n", driver.Run("tap Travel"));
                Assert.Equal("  buttons: MapArea " + reachable + " Back", Play.Buttons(driver.Run("tap No")));

                Player p = Tm.CurrentPlayer;
                int cash = p.Cash, day = p.Day, cost = Tm.GetTravelCost(from, road.targetID);
                int[,] prices = (int[,])place.GetPriceList().Clone();
                driver.Run("tap " + road.targetID);
                driver.Run("tap Travel");
                string screen = driver.Run("tap Yes");
                // A trip may meet an event; only the plain EV_OK outcome fixes cash and day
                // exactly, while any other event leaves the player with no more cash and no fewer
                // days.
                if (screen.Contains("  Journey: " + string.Format(Localization.current["EV_OK"], cost) + "\n"))
                {
                    Assert.Contains("  CashDelta: -" + cost + "\n", screen);
                    Assert.Equal(new int[] { cash - cost, day + road.distance }, new int[] { p.Cash, p.Day });
                }
                else
                {
                    Assert.True(p.Cash <= cash - cost && p.Day >= day + road.distance);
                }
                // Arriving changes the prices of the place reached.
                Assert.NotEqual(prices, place.GetPriceList());
                // The autosave after arrival already holds the new day.
                Assert.Equal(p.Day, Tm.GetSaveGameInfo(0).day);
                screen = CloseHints(driver, driver.Run("tap Ok"));
                Assert.Equal(road.targetID, Tm.CurrentPlaceId);
                Assert.Contains("--- game: Town\n" + Bar(), screen);

                // Without the fare the trip is refused and nothing changes; the diamonds can still
                // be sold, so the game goes on.
                int back = Tm.GetTravelCost(road.targetID, from);
                // Leaves one gold short of the fare home: with 250 gold and a fare of 40 it
                // subtracts 211 and leaves 39.
                ConsoleLine(driver, "money -" + (p.Cash - back + 1));
                cash = p.Cash;
                day = p.Day;
                Destination(driver, from);
                screen = driver.Run("tap Travel");
                // The refusal names the fare that was missing.
                Assert.Contains("  Journey: " + string.Format(Localization.current["EV_NotEnoughCash"], back) + "\n", screen);
                screen = CloseHints(driver, driver.Run("tap Ok"));
                Assert.Contains("--- game: Town\n" + Bar(), screen);
                Assert.Equal(new int[] { road.targetID, cash, day }, new int[] { Tm.CurrentPlaceId, p.Cash, p.Day });
            }
            finally
            {
                Environment.SetEnvironmentVariable("TRADER_DEVELOPER", null);
            }
        }

        [Fact]
        public void BackButtonEscapeAndTheCurrentPlaceLeaveTheMapForTheTown()
        {
            Driver driver = Play.NewGame();
            string bar = Bar();
            foreach (string leave in new string[] { "tap Back", "key Escape", "tap " + Tm.CurrentPlaceId })
            {
                CloseHints(driver, driver.Run("tap Map"));
                string screen = CloseHints(driver, driver.Run(leave));
                Assert.Contains("--- game: Town\n" + bar, screen);
                Assert.Equal("  buttons: Map QuestLog Options Market Cantor Tavern", Play.Buttons(screen));
            }
        }

        [Fact]
        public void SaveAndExitWritesTheAutosaveAndReturnsToTheMenu()
        {
            Driver driver = Play.NewGame();
            // Bought after the last autosave: only Save and exit keeps it.
            CloseHints(driver, driver.Run("tap Market"));
            driver.Run("tap Food");
            driver.Run("tap Buy");
            driver.Run("tap 1");
            driver.Run("tap Ok");
            CloseHints(driver, driver.Run("tap Back"));
            TraderManager game = Tm;
            int cash = game.CurrentPlayer.Cash, day = game.CurrentPlayer.Day;

            string screen = Options(driver, "SaveExit");
            Assert.Contains("level menu\n--- menu: MainButtons\n", screen);
            Assert.Contains(" Continue ", Play.Buttons(screen));
            Assert.NotSame(game, Tm);
            SaveGameInfo info = Tm.GetSaveGameInfo(0);
            Assert.Equal(new int[] { game.CurrentPlaceId, day, cash }, new int[] { info.place, info.day, info.gold });
        }

        [Fact]
        public void MoneyWinsAndAStuckTraderLosesEachWithStatisticsAndScore()
        {
            ISocialPlatform social = Social.Active;
            // A fresh local platform makes the leaderboard list hold only this game's score; the
            // old platform comes back in the finally.
            Social.Active = new Local();
            try
            {
                // Win: the win sum from the console shows on the next arrival in the town.
                Driver driver = DeveloperGame(true);
                // Adds exactly the gap to the win sum: with 300 gold and a win sum of 100000 the
                // command is "money 99700".
                ConsoleLine(driver, "money " + (Tm.GetWinCashAmount() - Tm.CurrentPlayer.Cash));
                Assert.True(Tm.HaveWon);
                // HaveWon is set at once, but the win slideshow starts only on the next arrival in
                // the town, here on leaving the market.
                CloseHints(driver, driver.Run("tap Market"));
                Player p = Tm.CurrentPlayer;
                // Built before the slideshow, because the statistics page shows the values as they
                // are at the win.
                string stats = "  Statistics: Cash=" + p.Cash + " | Day=" + p.Day + " | Quests=" + Tm.FinishedQuests + "/" + Tm.TotalQuests
                    + " | Maps=" + p.Maps + " | People=" + p.People + " | Carts=" + p.Carts + " | Diamonds=" + p.AmountOfDiamonds + " | Points=" + Tm.TotalPoints + "\n";
                int points = Tm.TotalPoints;
                string screen = driver.Run("tap Back");
                for (int i = 1; i <= 3; i++)
                {
                    Assert.Contains("--- win\n  Slideshow: " + Localization.current["WIN_" + i] + "\n", screen);
                    screen = driver.Run("tap Ok");
                }
                Assert.Contains(stats, screen);
                Assert.Contains("level menu\n", driver.Run("tap Ok"));
                string board = "[leaderboards] " + Platform.leaderBoardsIds[(int)LeaderboardID.Score] + " ";
                // The stub platform prints each board and its best score when the leaderboards are
                // shown.
                Assert.Contains("[leaderboards] 1 reported\n" + board + points + "\n", driver.Run("tap Leaderboards"));

                // Lose: the diamonds sold, cash below any fare, and a refused trip.
                driver = DeveloperGame(false);
                CloseHints(driver, driver.Run("tap Cantor"));
                driver.Run("tap Diamonds");
                // With the diamonds sold there is nothing left to sell for a fare.
                driver.Run("tap SellDiamonds");
                p = Tm.CurrentPlayer;
                // One gold is left, below any fare.
                ConsoleLine(driver, "money -" + (p.Cash - 1));
                string map = CloseHints(driver, driver.Run("tap Back"));
                // Leaving the cantor may not land on the map, so the map is opened if needed.
                if (!map.Contains("--- game: Map\n"))
                {
                    CloseHints(driver, driver.Run("tap Map"));
                }
                driver.Run("tap " + Tm.CurrentPlaceConnections[0].targetID);
                driver.Run("tap Travel");
                // A refused trip with no diamonds and no fare ends the game.
                Assert.True(Tm.IsGameOver);
                screen = driver.Run("tap Ok");
                for (int i = 1; i <= 3; i++)
                {
                    Assert.Contains("--- lose\n  Slideshow: " + Localization.current["LOSE_" + i] + "\n", screen);
                    screen = driver.Run("tap Ok");
                }
                // The lost game is still on day 0 with the single gold left.
                Assert.Contains("  Statistics: Cash=1 | Day=0 | ", screen);
                Assert.Contains(" | Diamonds=0 | Points=1\n", screen);
                Assert.Contains("level menu\n", driver.Run("tap Ok"));
            }
            finally
            {
                Social.Active = social;
                Environment.SetEnvironmentVariable("TRADER_DEVELOPER", null);
            }
        }

        [Fact]
        public void EscapeInTheMenuQuitsButNotInADialogOrTheGame()
        {
            Driver driver = Play.NewGame();
            // Escape in the town does not quit.
            string town = driver.Run("key Escape");
            Assert.Contains("--- game: Town\n", town);
            Assert.False(driver.Quit);

            driver = new Driver();
            driver.Start(Levels.Splash);
            driver.Run("tap Help");
            // In the menu, Escape first closes the open help dialog; only the next Escape quits.
            Assert.Contains("--- menu: MainButtons\n", driver.Run("key Escape"));
            Assert.False(driver.Quit);
            driver.Run("key Escape");
            Assert.True(driver.Quit);
        }
    }
}
