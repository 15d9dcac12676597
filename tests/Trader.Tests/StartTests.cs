using System;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// The start: the example's splash level leads to the main menu, and taps start a new game
    /// through the intro to the first town.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void SplashLeadsToTheMenuAndNewGameGoesThroughTheIntroToTheFirstTown()
        {
            Driver driver = new Driver();
            string screen = driver.Start(Levels.Splash);
            Assert.StartsWith("level splash\nlevel loading\nlevel menu\n--- menu: MainButtons\n", screen);
            Assert.Contains(" NewGame ", Play.Buttons(screen));

            screen = driver.Run("tap NewGame");
            if (screen.Contains("--- menu: NewGamePopup\n"))
            {
                // A game saved in slot 0 by an earlier run is overwritten only when the player says so.
                Assert.Equal("  buttons: Close Yes No", Play.Buttons(screen));
                screen = driver.Run("tap Yes");
            }
            for (int i = 1; i <= 4; i++)
            {
                string text = Localization.current.GetMessage("INT_" + i);
                if (i == 3)
                {
                    text = string.Format(text, TraderManager.Instance.GetWinCashAmount());
                }
                Assert.Contains("--- intro\n  Slideshow: " + text + "\n", screen);
                Assert.Equal("  buttons: Ok", Play.Buttons(screen));
                screen = driver.Run("tap Ok");
            }

            Assert.Contains("level game\n--- game: Town", screen);
            if (screen.Contains("--- game: Town, TutorialPopup\n"))
            {
                screen = driver.Run("tap Close");
            }
            TraderManager tm = TraderManager.Instance;
            Assert.Equal(2, tm.CurrentPlaceId);
            string bar = string.Format(Localization.current["M_Day:X"], tm.CurrentPlayer.Day) + " | " + tm.CurrentPlace.Name + " | " + tm.CurrentPlayer.Cash;
            Assert.StartsWith("$ tap Close\n--- game: Town\n  Tilebar: " + bar + "\n", screen);
            Assert.Equal("  buttons: Map QuestLog Options Market Cantor Tavern", Play.Buttons(screen));
        }
    }
}
