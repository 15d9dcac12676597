using UnityEngine;

/// <summary>
/// Switches the game's scenes. Each scene's controller calls Initialize when it wakes; that enters
/// the scene the controller belongs to. ChangeScene and Slideshow leave the current scene and load
/// the level of the next one.
/// </summary>
public static class Game {
	public static bool AllowConsoleToggle = false;
	public static Rect screenRect;
	public static Localization localization;

	private static bool initialized = false;
	private static IScene current;

	public static void Initialize(MonoBehaviour controller) {
		if (!initialized) {
			initialized = true;
			Platform platform = Platform.Current;
			Localization.current = new Localization();
			localization = Localization.current;
			screenRect = new Rect(0, 0, Screen.width, Screen.height);
		}

		if (controller is TraderGame) {
			current = GameScene.CreateGameScene();
		} else if (controller is TraderMenu) {
			current = MenuScene.CreateMenuScene();
		} else {
			current = TraderSlideShowScene.CreateTraderSlideShowScene();
		}
		current.OnEnter();
	}

	public static void ChangeScene(string name) {
		if (current != null) {
			current.OnLeave();
			current = null;
		}
		Application.LoadLevel(name);
	}

	/// <summary>
	/// Plays the slideshow level of that name: "intro", "win" or "lose".
	/// </summary>
	public static void Slideshow(string name) {
		ChangeScene(name);
	}

	public static bool IsDeveloper() {
		return Debug.isDebugBuild;
	}

	/// <summary>
	/// A whole number from min up to max, max left out.
	/// </summary>
	public static int RandomRange(int min, int max) {
		return Random.Range(min, max);
	}
}
