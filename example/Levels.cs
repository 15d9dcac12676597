using UnityEngine;

/// <summary>
/// Registers the game's levels under the names the code loads them by, and builds the small ones:
/// the splash, the loading screen, the slideshows and the cutscene.
/// </summary>
public static class Levels {
	public const string Splash = "splash";

	public static void Register() {
		Application.RegisterLevel(Splash, BuildSplash);
		Application.RegisterLevel("loading", BuildLoading);
		Application.RegisterLevel(MenuScene.SCENE_MAINMENU, MenuLevel.Build);
		Application.RegisterLevel(GameScene.SCENE_GAME, GameLevel.Build);
		Application.RegisterLevel(TraderSlideShowScene.SLIDESHOW_SCENE, delegate { BuildSlideshow(TargetScene.Game, "INT_", 4, false); });
		Application.RegisterLevel("win", delegate { BuildSlideshow(TargetScene.Menu, "WIN_", 3, true); });
		Application.RegisterLevel("lose", delegate { BuildSlideshow(TargetScene.Menu, "LOSE_", 3, true); });
		Application.RegisterLevel("cutscene", BuildCutscene);
	}

	/// <summary>
	/// The logo, and two nodes (a logo each) whose clips report their end through OnFinished.
	/// </summary>
	private static void BuildSplash() {
		SplashScene splash = Make.Obj("Splash", null, 0, 0, Make.ScreenZ).AddComponent<SplashScene>();
		splash.nextSceneName = MenuScene.SCENE_MAINMENU;
		splash.logoAnim = Make.Anim(Make.AddSprite(splash.transform, "Logo", 640, 360).gameObject, "logo", 2, WrapMode.Once);

		for (int i = 1; i <= 2; i++) {
			GameObject node = Make.Obj("Node" + i, splash.transform, 640, 360);
			node.AddComponent<SplashNode>();
			Make.AddSprite(node.transform, "Logo" + i, 0, 0);
			AnimationEvent finished = new AnimationEvent();
			finished.time = 1;
			finished.functionName = "OnFinished";
			Make.Anim(node, "node" + i, 1, WrapMode.Once).clip.AddEvent(finished);
		}
	}

	private static void BuildLoading() {
		Loading loading = Make.Obj("Loading", null, 0, 0, Make.ScreenZ).AddComponent<Loading>();
		loading.spriteIcon = Make.AddSprite(loading.transform, "Icon", 640, 360);
	}

	/// <summary>
	/// Slides whose texts are the keys prefix1..prefixN, one OK button for all of them, and for
	/// the end of a game the statistics popup.
	/// </summary>
	private static void BuildSlideshow(TargetScene target, string prefix, int count, bool stats) {
		TraderSlideShow show = Make.MainCamera().AddComponent<TraderSlideShow>();
		show.targetScene = target;
		Transform root = Make.Obj("Slideshow", null, 0, 0, Make.ScreenZ).transform;
		show.spriteText = Make.AddText(root, "text", 200, 300, "");
		Button ok = Make.AddButton(root, "Ok", "Button_OK", 640, 100);
		ok.target = show;
		show.slides = new SlideShowItem[count];
		for (int i = 0; i < count; i++) {
			show.slides[i] = new SlideShowItem();
			show.slides[i].pic = Make.AddSprite(root, "Slide" + (i + 1), 640, 500).gameObject;
			show.slides[i].text = prefix + (i + 1);
			show.slides[i].button = ok;
		}
		if (stats) {
			TraderStatsPopup popup = Make.Obj("Statistics", root, 0, 0, -10).AddComponent<TraderStatsPopup>();
			string[] names = { "Cash", "Day", "Quests", "Maps", "People", "Carts", "Diamonds", "Points" };
			popup.texts = new SpriteText[names.Length];
			for (int i = 0; i < names.Length; i++) {
				popup.texts[i] = Make.AddText(popup.transform, names[i], 400, 600 - i * 50, "");
			}
			popup.btnOK = Make.AddButton(popup.transform, "Ok", "Button_OK", 640, 100);
			show.nextPopup = popup.gameObject;
		}
	}

	/// <summary>
	/// Two takes, each with its clip, camera and fading material; the middle of each take is
	/// logged through TimeCheck.
	/// </summary>
	private static void BuildCutscene() {
		GameObject cam = Make.Obj("Main Camera", null, Make.Width / 2, Make.Height / 2, -100);
		cam.AddComponent<Camera>().orthographicSize = Make.Height / 2;
		cam.AddComponent<AudioSource>().clip = Resources.Load("Music/1") as AudioClip;
		CutsceneController cutscene = cam.AddComponent<CutsceneController>();
		cutscene.takes = new Take[2];
		for (int i = 0; i < cutscene.takes.Length; i++) {
			GameObject root = Make.Obj("Take" + (i + 1), null, 0, 0, Make.ScreenZ);
			root.AddComponent<TimeCheck>();
			Animation anim = Make.Anim(root, "take" + (i + 1), 3, WrapMode.Once);
			AnimationEvent check = new AnimationEvent();
			check.time = 1.5f;
			check.functionName = "CheckCurrentTime";
			check.stringParameter = root.name;
			anim.clip.AddEvent(check);
			Camera takeCam = Make.Obj("Camera", root.transform, Make.Width / 2, Make.Height / 2, -100).AddComponent<Camera>();
			takeCam.orthographicSize = Make.Height / 2;
			cutscene.takes[i] = new Take(root, anim, anim.clip.name, takeCam, new Material[] { new Material(Shader.Find("Take")) });
		}
	}
}
