using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Trader.Tests
{
    /// <summary>
    /// Buttons and scene switching as the game joins them: touches go through TraceCollider,
    /// BroadcastCollider and Button to the handler named on the button.
    /// </summary>
    [Collection("Game")]
    public class GuiTests
    {
        /// <summary>
        /// Lands and lifts a finger at the object's screen point, as the player's touch would.
        /// </summary>
        private static void Touch(string name)
        {
            GameObject go = GameObject.Find(name);
            Vector3 point = Camera.main.WorldToScreenPoint(go.GetComponent<Collider>().bounds.center);
            Input.SetTouches(new UnityEngine.Touch(0, point, TouchPhase.Began));
            PlayerLoop.Step();
            Input.SetTouches(new UnityEngine.Touch(0, point, TouchPhase.Ended));
            PlayerLoop.Step(30);
        }

        private static Driver OpenMap()
        {
            Driver driver = Play.NewGame();
            string screen = driver.Run("tap Map");
            if (screen.Contains("TutorialPopup"))
            {
                driver.Run("tap Close");
            }
            return driver;
        }

        [Fact]
        public void ATapReachesTheHandlerOfAnEnabledButtonOnly()
        {
            Driver driver = OpenMap();
            List<Connection> routes = TraderManager.Instance.CurrentPlaceConnections;
            int far = 0;
            while (far == TraderManager.Instance.CurrentPlaceId || routes.Exists(c => c.targetID == far))
            {
                far++;
            }

            // A place with no route from here is disabled: its button takes no tap.
            Touch(far.ToString());
            Assert.Equal((int)GameDialogs.Map, TraderGame.Instance.CurrentDialog);

            Touch(routes[0].targetID.ToString());
            Assert.Equal((int)GameDialogs.TravelPopup, TraderGame.Instance.CurrentDialog);
            Assert.Equal(routes[0].targetID, TraderGame.Instance.GetDialog<Map>(GameDialogs.Map).TargetTownId);
            Assert.Contains("Destination: " + TraderManager.Instance.GetPlaceById(routes[0].targetID).Name, driver.Show());
        }

        [Fact]
        public void ADragOnTheMapMovesItWithoutTapping()
        {
            Driver driver = OpenMap();
            string town = TraderManager.Instance.CurrentPlaceConnections[0].targetID.ToString();
            Transform scroll = TraderGame.Instance.GetDialog<Map>(GameDialogs.Map).scroll.transform;
            Vector3 before = scroll.localPosition;

            string screen = driver.Run("drag " + town + " -200 0");

            Assert.Contains("--- game: Map\n", screen);
            Assert.Equal((int)GameDialogs.Map, TraderGame.Instance.CurrentDialog);
            Assert.NotEqual(before, scroll.localPosition);
        }

        /// <summary>
        /// Each entry into the game runs TraderGame.Start once: one handler on the player's cash,
        /// however often the scene is left and entered.
        /// </summary>
        [Fact]
        public void ChangeSceneLeavesOneSceneAndEntersTheNextOnce()
        {
            Driver driver = Play.NewGame();
            Assert.Equal(1, CashHandlers());

            driver.Run("tap Options");
            string screen = driver.Run("tap SaveExit");
            Assert.Contains("level menu\n--- menu: MainButtons\n", screen);
            Assert.True(TraderGame.Instance == null);

            screen = driver.Run("tap Continue");
            Assert.Contains("level game\n", screen);
            Assert.Equal(1, CashHandlers());
        }

        private static int CashHandlers()
        {
            FieldInfo field = typeof(Player).GetField("CashChanged", BindingFlags.Instance | BindingFlags.NonPublic);
            Delegate handlers = (Delegate)field.GetValue(TraderManager.Instance.CurrentPlayer);
            return handlers.GetInvocationList().Length;
        }
    }
}
