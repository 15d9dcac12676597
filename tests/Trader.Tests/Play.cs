using System;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// Steps the job tests share: they play through the example's scenes as a player would.
    /// </summary>
    static class Play
    {
        /// <summary>
        /// Starts the example at its splash level and plays a new game to the first town, with the
        /// first tutorial closed.
        /// </summary>
        public static Driver NewGame()
        {
            Driver driver = new Driver();
            driver.Start(Levels.Splash);
            FromMenu(driver);
            return driver;
        }

        /// <summary>
        /// From the main menu: a new game through the intro to the first town, with the first
        /// tutorial closed.
        /// </summary>
        public static void FromMenu(Driver driver)
        {
            string screen = driver.Run("tap NewGame");
            if (screen.Contains("--- menu: NewGamePopup\n"))
            {
                screen = driver.Run("tap Yes");
            }
            while (screen.Contains("--- intro\n"))
            {
                screen = driver.Run("tap Ok");
            }
            if (screen.Contains("--- game: Town, TutorialPopup\n"))
            {
                screen = driver.Run("tap Close");
            }
            Assert.Contains("--- game: Town\n", screen);
        }

        /// <summary>
        /// The last "buttons:" line of a screen.
        /// </summary>
        public static string Buttons(string screen)
        {
            int at = screen.LastIndexOf("  buttons:");
            return screen.Substring(at, screen.IndexOf('\n', at) - at);
        }

        public static string L(string key, params object[] args)
        {
            return string.Format(Localization.current[key], args);
        }

        /// <summary>
        /// Taps a button that must be on screen.
        /// </summary>
        public static string Tap(Driver driver, string name)
        {
            string screen = driver.Run("tap " + name);
            Assert.DoesNotContain("unknown button", screen);
            return screen;
        }

        /// <summary>
        /// Closes the tutorial hints on screen and returns the screen after them.
        /// </summary>
        public static string CloseHints(Driver driver, string screen)
        {
            while (screen.Contains(", TutorialPopup\n"))
            {
                screen = Tap(driver, "Close");
            }
            return screen;
        }

        /// <summary>
        /// The top bar for the game's state: day, place and cash.
        /// </summary>
        public static string Bar()
        {
            Player p = TraderManager.Instance.CurrentPlayer;
            return "  Tilebar: " + L("M_Day:X", p.Day) + " | " + TraderManager.Instance.CurrentPlace.Name + " | " + p.Cash + "\n";
        }

        /// <summary>
        /// From the town: a paid trip to a neighbouring place, back in its town with any hint closed.
        /// </summary>
        public static string Travel(Driver driver, int to)
        {
            CloseHints(driver, Tap(driver, "Map"));
            Tap(driver, to.ToString());
            Tap(driver, "Travel");
            Tap(driver, "Yes");
            string screen = CloseHints(driver, Tap(driver, "Ok"));
            Assert.Equal(to, TraderManager.Instance.CurrentPlaceId);
            return screen;
        }
    }
}
