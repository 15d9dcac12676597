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
            return driver;
        }

        /// <summary>
        /// The last "buttons:" line of a screen.
        /// </summary>
        public static string Buttons(string screen)
        {
            int at = screen.LastIndexOf("  buttons:");
            return screen.Substring(at, screen.IndexOf('\n', at) - at);
        }
    }
}
