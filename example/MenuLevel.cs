using UnityEngine;

/// <summary>
/// The menu level: the controller on the main camera, the sign-in widget and the six dialogs in
/// MenuDialog order.
/// </summary>
public static class MenuLevel {
	public static void Build() {
		GameObject cam = Make.MainCamera();
		TraderMenu menu = cam.AddComponent<TraderMenu>();
		cam.AddComponent<BelvilorSoundSystem>();

		// The help and credits texts are scene texts in the language of the settings.
		Platform platform = Platform.Current;
		Localization strings = Localization.current != null ? Localization.current : new Localization();

		menu._dialogs = new GameObject[] {
			MainScreen(PlayGames()).gameObject,
			Help(MenuDialog.CreditsPopup, strings["M_Credits"]).gameObject,
			Make.AddPopupFrame<LoadGamePopup>(MenuDialog.LoadGamePopup.ToString(), "Close", "Slot1", "Slot2", "Slot3", "Load", "Back").gameObject,
			Languages().gameObject,
			NewGameQuestion(strings["M_NewGameQuestion"]).gameObject,
			Help(MenuDialog.HelpPopup, strings["M_Help"]).gameObject
		};
	}

	/// <summary>
	/// Buttons[1] is Continue and Buttons[5] the language button with its flag; the sound
	/// button's sprite is the sound icon. Of the platform buttons only the Android one (the
	/// sign-in widget) shows on this platform; the standalone one is Exit.
	/// </summary>
	private static MainButtons MainScreen(GameObject playGames) {
		MainButtons main = Make.Dialog<MainButtons>(MenuDialog.MainButtons.ToString(), false);
		Transform t = main.transform;
		main.Buttons = Make.Grid(t, 400, "NewGame", "Continue", "Load", "Credits", "Help", "Language", "Sound");
		main.Buttons[5].bkg = Make.AddSprite(main.Buttons[5].transform, "Language", 0, 0).gameObject;
		main.soundIcon = Make.AddSprite(main.Buttons[6].transform, "Sound", 0, 0);
		main.Buttons[6].bkg = main.soundIcon.gameObject;
		main.objs = new GameObject[] { Make.AddSprite(t, "Title", 640, 600).gameObject };
		main.buyNowButton = Make.AddButton(t, "BuyNow", "Button_BuyNow", 640, 200);
		main.platformButtons = new GameObject[] { playGames, Make.Obj("Amazon", t, 0, 0), Make.Obj("Windows8", t, 0, 0),
			Make.AddButton(t, "Exit", "Button_Exit", 640, 140).gameObject };
		return main;
	}

	/// <summary>
	/// The sign-in widget: show/hide, leaderboards, achievements and sign in/out, in ButtonID order.
	/// </summary>
	private static GameObject PlayGames() {
		GameObject root = Make.Obj("GooglePlayGames", null, 0, 0, Make.ScreenZ);
		GooglePlayGamesButton widget = root.AddComponent<GooglePlayGamesButton>();
		widget.anim = Make.Anim(root, "ShowButtons", 0.5f, WrapMode.Once);
		widget.mat = new Material(Shader.Find("PlayGames"));
		string[] names = { "PlayGames", "Leaderboards", "Achievements", "SignIn" };
		widget.buttons = new BroadcastCollider[names.Length];
		for (int i = 0; i < names.Length; i++) {
			widget.buttons[i] = Make.AddCollider(Make.Obj(names[i], root.transform, 1220, 640 - i * 60, -1), 100, 44);
		}
		return root;
	}

	/// <summary>
	/// The question whether the game saved in slot 0 may be overwritten, a scene text.
	/// </summary>
	private static NewGamePopup NewGameQuestion(string text) {
		NewGamePopup popup = Make.AddPopupFrame<NewGamePopup>(MenuDialog.NewGamePopup.ToString(), "Close", "Yes", "No");
		popup.text.Text = text;
		return popup;
	}

	/// <summary>
	/// The view between the clamp edges is three lines high: the help text is longer and scrolls,
	/// the credits fit.
	/// </summary>
	private static HelpPopup Help(MenuDialog id, string text) {
		HelpPopup help = Make.Dialog<HelpPopup>(id.ToString(), false);
		Transform t = help.transform;
		help.Buttons = Make.Grid(t, 100, "Back");
		help.backgrounds = new GameObject[0];
		help.clampEdges = new GameObject[] { Make.Obj("clampTop", t, 280, 620), Make.Obj("clampBottom", t, 280, 540) };
		help.text = Make.AddText(t, "text", 280, 620, text);
		help.scroller = Make.AddTextScroller(t, help.text, 620, 540);
		return help;
	}

	/// <summary>
	/// The language buttons, and the cart whose three-finger taps unlock the console toggle.
	/// </summary>
	private static LangSelectPopup Languages() {
		LangSelectPopup langs = Make.Dialog<LangSelectPopup>(MenuDialog.LanguageSelect.ToString(), false);
		langs.Buttons = Make.Grid(langs.transform, 300, "LangGB", "LangDE", "LangES", "LangFR", "LangPL", "Close");
		langs.backgrounds = new GameObject[0];
		langs.clampEdges = new GameObject[0];
		langs.cartCollider = Make.AddButton<ButtonBase>(langs.transform, "Cart", "Button_LangSelectInput", 640, 550, 200, 120);
		return langs;
	}
}
