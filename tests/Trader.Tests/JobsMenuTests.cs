/*
 * Tests the main menu's settings screens, the sign-in widget, the achievement banner and the
 * developer tools by sending text commands ("tap", "key", "wait", "drag", "console") to a Driver
 * and checking the screen text it returns, along with static state on Platform, Game, SoundSystem
 * and the scene's objects. Menu starts each menu test from the splash level. DeveloperGame leaves
 * the driver in the first town with the console open, which the Say calls rely on. Tests that
 * change shared settings (language, the audio flag, sign-in, the TRADER_DEVELOPER variable) undo
 * them in finally blocks, because the class shares the "Game" collection with other tests.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// The menu's jobs (language, sound, help, credits, the sign-in widget), the achievement
    /// banner, and the developer's console, diagnostic keys and cutscene player, played through
    /// the example's scenes.
    /// </summary>
    [Collection("Game")]
    public class JobsMenuTests
    {
        /// <summary>
        /// Starts a fresh Driver at the splash level and fails the test unless the first screen is
        /// the main menu, so each caller begins from the same menu state.
        /// </summary>
        private static Driver Menu()
        {
            Driver driver = new Driver();
            Assert.Contains("--- menu: MainButtons\n", driver.Start(Levels.Splash));
            return driver;
        }

        private static TraderMenu MenuController()
        {
            // FindObjectOfType returns null when no TraderMenu is loaded, so call this only while
            // the menu scene is up.
            return (TraderMenu)UnityEngine.Object.FindObjectOfType(typeof(TraderMenu));
        }

        /// <summary>
        /// The frame the screen shows on the named sprite.
        /// </summary>
        private static string Frame(string screen, string sprite)
        {
            // The leading space keeps a longer sprite name that ends in the same letters from
            // matching, and \S+ stops the frame at the next whitespace. Example: in "  sprites:
            // Language=7 Sound=3", Frame(screen, "Sound") gives "3".
            MatchCollection found = Regex.Matches(screen, " " + sprite + "=(\\S+)");
            Assert.NotEmpty(found);
            // When the name appears more than once, the value printed last is used.
            return found[found.Count - 1].Groups[1].Value;
        }

        /// <summary>
        /// From the menu of a developer build: taps with one finger on the language screen's cart
        /// do nothing, and three with three fingers allow the console only within a second of the
        /// first; then a new game to the first town, where BackQuote opens the console.
        /// </summary>
        private static void DeveloperGame(Driver driver)
        {
            driver.Run("tap Language");
            // Three one-finger taps must leave the console disabled; only the three-finger taps
            // below count.
            for (int i = 0; i < 3; i++)
            {
                driver.Run("tap Cart");
            }
            driver.Run("tap Cart 3");
            driver.Run("tap Cart 3");
            // Two three-finger taps and then a 1.5 s wait overrun the one-second window, so the
            // next tap starts a new count instead of completing the first.
            driver.Run("wait 1.5");
            driver.Run("tap Cart 3");
            // Only one tap falls in the new window so far, so the toggle is still off; two more
            // inside the second make three.
            Assert.False(Game.AllowConsoleToggle);
            driver.Run("tap Cart 3");
            driver.Run("tap Cart 3");
            Assert.True(Game.AllowConsoleToggle);
            driver.Run("tap Close");
            Play.FromMenu(driver);
            // The new game starts with the console closed, and BackQuote then opens it.
            Assert.False(DebugConsole.IsOpen);
            driver.Run("key BackQuote");
            Assert.True(DebugConsole.IsOpen);
        }

        /// <summary>
        /// Runs a console line and returns what the console printed.
        /// </summary>
        private static string Say(Driver driver, string line)
        {
            // The screen echoes "$ console <line>" and a newline, then the console's output, then
            // the screen headed by the first "\n--- ". Example: for "money 500" and the screen "$
            // console money 500\n> Current money: 1500\n--- game: Town", at points at the newline
            // before "---". The first Substring keeps text up to that newline and the second drops
            // the 20-character echo, leaving "> Current money: 1500\n". If there is no header, at
            // is -1 and the second Substring throws.
            string screen = driver.Run("console " + line);
            int at = screen.IndexOf("\n--- ");
            return screen.Substring(0, at + 1).Substring(("$ console " + line + "\n").Length);
        }

        [Fact]
        public void ChosenLanguageShowsItsFlagAndEveryMenuTextInIt()
        {
            Driver driver = Menu();
            // The English slot label is formatted before the switch, so later asserts can tell it
            // from the German one and check that it returns.
            string slotBefore = string.Format(Localization.current["M_SlotX"], 1);
            try
            {
                // The test expects to start in English; the finally block puts English back.
                Assert.Equal((int)GameLang.GB, Platform.LanguageID);
                string screen = driver.Run("tap Language");
                Assert.Contains("--- menu: LanguageSelect\n", screen);
                screen = driver.Run("tap LangDE");
                Assert.Equal((int)GameLang.DE, Platform.LanguageID);
                Assert.Contains("--- menu: MainButtons\n", screen);
                // The Language button's frame is the ButtonFrame value of the chosen flag, printed
                // as a number.
                Assert.Equal(((int)ButtonFrame.Flag_DE).ToString(), Frame(screen, "Language"));
                // At the next launch the chosen language wins over the system's.
                Platform.Load();
                Platform.SetLanguageHint();
                Assert.Equal((int)GameLang.DE, Platform.LanguageID);

                // The texts set when the menu's dialogs start are in the new language too.
                screen = driver.Run("tap Load");
                // Reading the format string again shows that Localization.current now holds the
                // German table.
                string slot = string.Format(Localization.current["M_SlotX"], 1);
                Assert.NotEqual(slotBefore, slot);
                Assert.Contains("  Slot1: " + slot + "\n", screen);
                driver.Run("tap Close");
                screen = driver.Run("tap Help");
                // The screen prints a text's newlines as " / ", so the expected help text is
                // flattened the same way.
                Assert.Contains("  HelpPopup: " + Localization.current["M_Help"].Replace("\n", " / ") + "\n", screen);
                driver.Run("key Escape");

                // Picking the language in use only closes the screen.
                driver.Run("tap Language");
                screen = driver.Run("tap LangDE");
                Assert.Contains("--- menu: MainButtons\n", screen);
                Assert.Equal((int)GameLang.DE, Platform.LanguageID);

                driver.Run("tap Language");
                screen = driver.Run("tap LangGB");
                Assert.Equal(((int)ButtonFrame.Flag_GB).ToString(), Frame(screen, "Language"));
                Assert.Equal(slotBefore, string.Format(Localization.current["M_SlotX"], 1));
            }
            finally
            {
                // Switches back only if a failed assert left another language selected; on success
                // the last step has already returned to GB.
                if (Platform.LanguageID != (int)GameLang.GB)
                {
                    Game.localization.ChangeLanguage((int)GameLang.GB);
                }
            }
        }

        [Fact]
        public void SoundButtonMutesAndTheSettingIsKeptInThePrefs()
        {
            Driver driver = Menu();
            try
            {
                // The test expects audio to be on at the start.
                Assert.True(Platform.IsFlagEnabled(PlayerPrefsFlags.AudioEnabled));
                string screen = driver.Run("tap Sound");
                Assert.Equal(((int)MobileButtonFrame.Sound_Off).ToString(), Frame(screen, "Sound"));
                // Muting sets the master volume to exactly 0.
                Assert.Equal(0f, SoundSystem.Instance.MasterVolume);
                // The settings read back from Trader.prefs, as at the next launch.
                Platform.Load();
                Assert.False(Platform.IsFlagEnabled(PlayerPrefsFlags.AudioEnabled));

                // A new Driver rebuilds the menu from the splash level, so the muted frame and
                // volume must come from the saved flag and not from the old menu.
                driver = Menu();
                screen = driver.Show();
                Assert.Equal(((int)MobileButtonFrame.Sound_Off).ToString(), Frame(screen, "Sound"));
                Assert.Equal(0f, SoundSystem.Instance.MasterVolume);

                screen = driver.Run("tap Sound");
                Assert.Equal(((int)MobileButtonFrame.Sound_On).ToString(), Frame(screen, "Sound"));
                // Unmuting restores 0.9, not 1, and the test checks that exact value.
                Assert.Equal(0.9f, SoundSystem.Instance.MasterVolume);
                Platform.Load();
                Assert.True(Platform.IsFlagEnabled(PlayerPrefsFlags.AudioEnabled));
            }
            finally
            {
                // Turns audio back on however the test ended, so later tests in the collection
                // start with sound.
                Platform.EnableFlag(PlayerPrefsFlags.AudioEnabled, true);
            }
        }

        [Fact]
        public void HelpScrollsByBarKnobAndDragWithinItsEnds()
        {
            Driver driver = Menu();
            string screen = driver.Run("tap Help");
            Assert.Contains("--- menu: HelpPopup\n  HelpPopup: " + Localization.current["M_Help"].Replace("\n", " / ") + "\n", screen);
            Assert.Equal("  buttons: Back ScrollKnob ScrollBar ScrollArea", Play.Buttons(screen));

            // GetDialog is indexed by the MenuDialog value cast to int.
            HelpPopup help = MenuController().GetDialog<HelpPopup>((int)MenuDialog.HelpPopup);
            Transform text = help.text.transform;
            // view is the distance from clampEdges[0] down to clampEdges[1]. end is top plus the
            // text's PixelSize.y divided by getWorldUnitsPerScreenPixel(), less the view. Example:
            // top 2 and bottom edge -3 give view 5; PixelSize.y 4 divided by 0.5 gives 8; end = 2
            // + 8 - 5 = 5.
            float top = help.clampEdges[0].transform.localPosition.y;
            float view = top - help.clampEdges[1].transform.localPosition.y;
            float end = top + help.text.PixelSize.y / help.text.getWorldUnitsPerScreenPixel() - view;
            Assert.Equal(top, text.localPosition.y);

            // A tap on the bar below the knob pages the text on by a page, one line fewer than the
            // view holds; a tap above it pages back as far.
            float line = help.text.characterSize * help.text.lineSpacing;
            float page = (Mathf.FloorToInt((top - help.scroller.scrollBounds[1].localPosition.y) / line) - 1) * line;
            driver.Run("tap ScrollBar");
            // The page scrolls over time, so the wait lets it settle; the trailing 2 compares the
            // positions to two decimal places.
            driver.Run("wait 1");
            Assert.Equal(top + page, text.localPosition.y, 2);

            // The knob dragged far down takes the text to its end and no further.
            driver.Run("drag ScrollKnob 0 -200");
            Assert.Equal(end, text.localPosition.y, 2);
            // With the knob now at the bottom, the bar tap lands above it and pages back.
            driver.Run("tap ScrollBar");
            driver.Run("wait 1");
            Assert.Equal(end - page, text.localPosition.y, 2);

            // Dragging the text down brings it back towards its start.
            driver.Run("drag ScrollArea 0 -30");
            // The drag must leave the text at or below top and at least one unit short of end.
            Assert.InRange(text.localPosition.y, top, end - 1);

            Assert.Contains("--- menu: MainButtons\n", driver.Run("tap Back"));
            driver.Run("tap Help");
            // Reopening the help resets the text to its top position.
            Assert.Equal(top, text.localPosition.y);
            Assert.Contains("--- menu: MainButtons\n", driver.Run("key Escape"));
        }

        [Fact]
        public void CreditsShowTheirTextAndCloseByBackOrEscape()
        {
            Driver driver = Menu();
            string screen = driver.Run("tap Credits");
            Assert.Contains("--- menu: CreditsPopup\n  CreditsPopup: " + Localization.current["M_Credits"].Replace("\n", " / ") + "\n", screen);
            // The credits fit their view: nothing to scroll.
            Assert.Equal("  buttons: Back", Play.Buttons(screen));
            // Back and Escape must each close the popup to the main buttons.
            Assert.Contains("--- menu: MainButtons\n", driver.Run("tap Back"));
            driver.Run("tap Credits");
            Assert.Contains("--- menu: MainButtons\n", driver.Run("key Escape"));
        }

        [Fact]
        public void SignInWidgetBoardsAndTheBannerOfAFinishedAchievement()
        {
            // Set before Menu() builds the game, because DeveloperGame below expects a developer
            // build; finally clears it again.
            Environment.SetEnvironmentVariable("TRADER_DEVELOPER", "1");
            try
            {
                Driver driver = Menu();
                GooglePlayGamesButton widget = (GooglePlayGamesButton)UnityEngine.Object.FindObjectOfType(typeof(GooglePlayGamesButton));
                // ShowButtons plays backwards (negative speed) while the buttons are hidden and
                // forwards once PlayGames is tapped.
                AnimationState pose = widget.anim["ShowButtons"];
                int gray = Shader.PropertyToID("_gray");
                Assert.True(pose.speed < 0);
                driver.Run("tap PlayGames");
                Assert.True(pose.speed > 0);
                // If the platform starts signed in, SignIn signs out and PlayGames shows the
                // buttons again, so both paths go on signed out.
                if (Platform.Current.Authenticated)
                {
                    driver.Run("tap SignIn");
                    driver.Run("tap PlayGames");
                }
                // The wait lets the widget's _gray value settle near 1 while signed out; signed
                // in, it settles near 0.
                driver.Run("wait 2");
                Assert.False(Platform.Current.Authenticated);
                Assert.True(widget.mat.GetFloat(gray) > 0.99f);

                // Signed in, the next launch signs in by itself.
                driver.Run("tap SignIn");
                Assert.True(Platform.Current.Authenticated);
                Assert.True(Platform.AutoLogin);
                bool told = false;
                // While signed in, the callback passed to Authenticate must report true.
                Platform.Current.Authenticate(ok => told = ok);
                Assert.True(told);
                // The bracketed markers in the screen show that each board was opened.
                Assert.Contains("[leaderboards] ", driver.Run("tap Leaderboards"));
                Assert.Contains("[achievements] ", driver.Run("tap Achievements"));
                driver.Run("wait 2");
                Assert.True(widget.mat.GetFloat(gray) < 0.01f);

                // Signing out turns that off and hides the buttons.
                driver.Run("tap SignIn");
                Assert.False(Platform.Current.Authenticated);
                Assert.False(Platform.AutoLogin);
                Assert.True(pose.speed < 0);

                // Signed out, the boards sign in first.
                driver.Run("tap PlayGames");
                string screen = driver.Run("tap Leaderboards");
                Assert.True(Platform.Current.Authenticated);
                Assert.Contains("[leaderboards] ", screen);

                // In game: cash reaching 150000 finishes Big Gun, and the top bar shows it.
                DeveloperGame(driver);
                int id = (int)AchievementID.BigGun;
                // BigGun is reset first, so the money command below has to finish it again rather
                // than find it already done.
                Say(driver, "ach reset BigGun");
                Assert.False(Platform.IsAchievementFinished(id));
                // Adds exactly the difference so that cash lands on 150000; if cash were already
                // higher, the amount would be negative.
                screen = driver.Run("console money " + (150000 - TraderManager.Instance.CurrentPlayer.Cash));
                // The banner shows the text at the achievement's index in achievments, and its
                // icon frame is "achi_" followed by the 1-based id.
                Assert.Contains("  Achievement: " + TraderGlobals.Instance.achievments[id] + "\n", screen);
                Assert.Equal("achi_" + (id + 1), Frame(screen, "AchievementIcon"));
                Assert.True(Platform.IsAchievementShown(id));
                Assert.True(Platform.Current.GetAchievement(AchievementID.BigGun).achieved);
            }
            finally
            {
                // Signed out again, as the tests after this one start.
                Platform.Current.SignOut();
                // A null value removes the variable, so tests that run later see no developer
                // build.
                Environment.SetEnvironmentVariable("TRADER_DEVELOPER", null);
            }
        }

        [Fact]
        public void ConsoleCommandsChangeAndReportTheGame()
        {
            Environment.SetEnvironmentVariable("TRADER_DEVELOPER", "1");
            try
            {
                Driver driver = Menu();
                DeveloperGame(driver);
                Player p = TraderManager.Instance.CurrentPlayer;
                // The starting values are read once; each expected line below adds the running
                // total of changes to them.
                int carts = p.Carts, crew = p.People, diamonds = p.GetQuantityOf(Goods.Diamonds), food = p.GetQuantityOf(Goods.Food), cash = p.Cash;

                // Each command adds its signed amount and prints the new total: +2 and then -1
                // leaves carts + 1.
                Assert.Equal("> Current carts: " + (carts + 2) + "\n", Say(driver, "carts 2"));
                Assert.Equal("> Current carts: " + (carts + 1) + "\n", Say(driver, "carts -1"));
                Assert.Equal("> Current crew: " + (crew + 2) + "\n", Say(driver, "crew 2"));
                Assert.Equal("> Current crew: " + (crew + 1) + "\n", Say(driver, "crew -1"));
                Assert.Equal("> Current diamonds: " + (diamonds + 3) + "\n", Say(driver, "diamonds 3"));
                Assert.Equal("> Current diamonds: " + (diamonds + 2) + "\n", Say(driver, "diamonds -1"));
                Assert.Equal("> Current [Food]: " + (food + 5) + "\n", Say(driver, "good Food 5"));
                Assert.Equal("> Current [Food]: " + (food + 3) + "\n", Say(driver, "good Food -2"));
                // The expected usage line shows that Gold is not accepted as a good.
                Assert.Equal("> Type proper good type after 'good'\n", Say(driver, "good Gold 1"));
                // goods prints every Goods value, one per line, numbered by its int value plus
                // one.
                Assert.Equal("> " + string.Join("\n", Array.ConvertAll((Goods[])Enum.GetValues(typeof(Goods)),
                    g => "(" + ((int)g + 1) + ") " + g)) + "\n", Say(driver, "goods"));
                Assert.Equal("> Current money: " + (cash + 500) + "\n", Say(driver, "money 500"));
                // Only the Tilebar line is checked here; it must end with the cash after +500 and
                // -100, which is cash + 400.
                Assert.EndsWith(" | " + (cash + 400) + "\n", Regex.Match(driver.Run("console money -100"), "  Tilebar: .*\n").Value);
                Assert.Equal("> Leaderboard set to 1234\n", Say(driver, "leaderboard 1234"));

                Assert.StartsWith("> All ", Say(driver, "res"));
                Assert.Contains("Total mem: ", Say(driver, "res tex"));
                Assert.StartsWith("> Usage: res ", Say(driver, "res bad"));

                Assert.Equal("> Set Achievement 'SeaDog\n", Say(driver, "ach set SeaDog"));
                string achs = Say(driver, "achs");
                Assert.Contains("\n(1) SeaDog\n", achs);
                // SeaDog must appear in the player's list, the part from "Player achievements:"
                // on, not only in the full numbered list above it.
                Assert.Contains("\nSeaDog\n", achs.Substring(achs.IndexOf("Player achievements:")));
                Assert.Equal("> Reset Achievement 'SeaDog\n", Say(driver, "ach reset SeaDog"));
                achs = Say(driver, "achs");
                Assert.DoesNotContain("\nSeaDog\n", achs.Substring(achs.IndexOf("Player achievements:")));
                Assert.Equal("> Type proper command ('set' or 'reset') in 'ach'\n", Say(driver, "ach add SeaDog"));
                Assert.Equal("> Unknown command: fly\n", Say(driver, "fly 3"));

                // BackQuote closes the console. After that a console command prints only "the
                // console is closed" and changes nothing, which the unchanged cash confirms.
                driver.Run("key BackQuote");
                Assert.False(DebugConsole.IsOpen);
                Assert.StartsWith("$ console money 1\nthe console is closed\n", driver.Run("console money 1"));
                Assert.Equal(cash + 400, p.Cash);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TRADER_DEVELOPER", null);
            }
        }

        /// <summary>
        /// Runs a command and returns what the game logged meanwhile.
        /// </summary>
        private static string Logged(Driver driver, string line)
        {
            // Swaps Console.Error for a StringWriter so the game's log during one command is
            // captured; finally restores the old writer even if the command throws.
            TextWriter err = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                driver.Run(line);
            }
            finally
            {
                Console.SetError(err);
            }
            return log.ToString();
        }

        [Fact]
        public void KeysLogTheProjectionAndTheScriptsThatUpdate()
        {
            Driver driver = Play.NewGame();
            // Alpha1 must log the main camera's projection matrix first, in its ToString form.
            Assert.StartsWith(Camera.main.projectionMatrix.ToString(), Logged(driver, "key Alpha1"));

            // Counted before the key, so it matches the number that L logs on its first line.
            int scripts = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Length;
            string log = Logged(driver, "key L");
            Assert.StartsWith("MonoBehs " + scripts + "\n", log);
            // Each updating script is logged as its object's name in quotes followed by
            // Class.Update.
            Assert.Contains("\"Main Camera\" TraderGame.Update\n", log);
            Assert.Contains("\"Tilebar\" Tilebar.Update\n", log);
        }

        [Fact]
        public void Cutscene_TakesLoopTabSkipsSSlowsAndRestoresSpaceSpeedsUp()
        {
            Driver driver = new Driver();
            string screen = driver.Start("cutscene");
            CutsceneController cutscene = (CutsceneController)UnityEngine.Object.FindObjectOfType(typeof(CutsceneController));
            // The label prints the current time to four decimals.
            Assert.Contains("--- cutscene: Take1\n  label: Time: " + cutscene.currentTime.ToString("0.0000") + " / Total: ", screen);

            // Each take logs its time halfway through: take 1 at 1.5 s, take 2 (after Tab) at
            // take 1's length less the blend, plus 1.5 s.
            float half = 1.5f;
            string log = Logged(driver, "wait 1.5");
            // The logged time must be at least 1.5 s and at most one PlayerLoop.FrameTime past it.
            Assert.InRange(float.Parse(Regex.Match(log, "Take1: (\\S+)").Groups[1].Value), half, half + PlayerLoop.FrameTime);
            Assert.Contains("--- cutscene: Take2\n", driver.Run("key Tab"));
            // Example: a 4 s first take with a 0.5 s blend gives start 3.5, so Take2 must log
            // between 5 and 5 plus one frame.
            float start = cutscene.takes[0].animtionObject.clip.length - cutscene.blendMargin;
            log = Logged(driver, "wait 2");
            Assert.InRange(float.Parse(Regex.Match(log, "Take2: (\\S+)").Groups[1].Value), start + half, start + half + PlayerLoop.FrameTime);
            // After Take2 the player loops back to Take1.
            Assert.Contains("--- cutscene: Take1\n", driver.Run("wait 1.5"));

            // S toggles the time scale between 0.1 and 1.
            driver.Run("key S");
            Assert.Equal(0.1f, Time.timeScale);
            driver.Run("key S");
            Assert.Equal(1f, Time.timeScale);

            // Space runs ten times as fast while it is held: one frame here.
            float ahead = Time.time - Time.realtimeSinceStartup;
            driver.Run("key Space");
            Assert.Equal(9 * PlayerLoop.FrameTime, Time.time - Time.realtimeSinceStartup - ahead, 3);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
