using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game level: the controller, console commands and diagnostic keys on the main camera, the
/// tilebar, the cash emitter and dialogs 0-22 in GameDialogs order.
/// </summary>
public static class GameLevel {
	/// <summary>
	/// Where the market lies, far enough right that the camera of the other screens does not see it.
	/// </summary>
	private const float MarketX = 2000;

	public static void Build() {
		GameObject cam = Make.MainCamera();
		TraderGame game = cam.AddComponent<TraderGame>();
		cam.AddComponent<BelvilorSoundSystem>();
		cam.AddComponent<DebugCommands>();
		cam.AddComponent<GetRuntimeInfo>();
		cam.AddComponent<GetUpdateData>();

		game.bkg = Make.AddSprite(Make.Obj("Background", null, 0, 0, 90).transform, "Background", 640, 360).gameObject;
		game.tileBar = TopBar();
		game.cashEmitter = CashEmitter();
		game.map = MapScreen();

		List<GameObject> dialogs = new List<GameObject>();
		dialogs.Add(game.map.gameObject);
		dialogs.Add(TownScreen().gameObject);
		dialogs.Add(TavernScreen().gameObject);
		dialogs.Add(CantorScreen().gameObject);
		dialogs.Add(MarketScreen().gameObject);
		dialogs.Add(Keypad().gameObject);
		dialogs.Add(Popup<SellDiamondsPopup>(GameDialogs.SellDiamonds, "Close=Button_Credits_Close", "SellDiamonds"));
		dialogs.Add(Popup<BuyCartPopup>(GameDialogs.BuyCartPopup, "Close=Button_Credits_Close", "Buy1", "Buy2", "Buy5"));
		dialogs.Add(Popup<SellCartPopup>(GameDialogs.SellCartPopup, "Close=Button_Credits_Close", "Sell1", "Sell2", "Sell5"));
		dialogs.Add(Popup<FireManPopup>(GameDialogs.FireManPopup, "Close=Button_Credits_Close", "Fire1", "Fire2", "Fire5", "Ok=Button_OK"));
		dialogs.Add(Popup<HireManPopup>(GameDialogs.HireManPopup, "Close=Button_Credits_Close", "Hire1", "Hire2", "Hire5", "Ok=Button_OK"));
		dialogs.Add(BuyBeer());
		dialogs.Add(BeerBought());
		dialogs.Add(Popup<QuestLogPopup>(GameDialogs.QuestLogPopup, "Close"));
		dialogs.Add(SaveGame());
		dialogs.Add(QuestOffer());
		dialogs.Add(Travel());
		dialogs.Add(WithTitle(Make.AddPopupFrame<TitleAchievementPopup>(GameDialogs.TitleAchievementPopup.ToString(), "Close")));
		dialogs.Add(Popup<SearchPopup>(GameDialogs.SearchMineRuins, "Close"));
		dialogs.Add(SellBuyGoods());
		dialogs.Add(Popup<NoGoodsPopup>(GameDialogs.NoGoodsPopup, "Close", "Yes", "No", "Ok=Button_Close"));
		dialogs.Add(Tutorial());
		dialogs.Add(WithTitle(Make.AddPopupFrame<BuyFullVersionPopup>(GameDialogs.BuyFullVersion.ToString(), "Close", "BuyGame", "Menu")));
		game._dialogs = dialogs.ToArray();
	}

	private static GameObject Popup<T>(GameDialogs id, params string[] buttons) where T : BasePopup {
		return Make.AddPopupFrame<T>(id.ToString(), buttons).gameObject;
	}

	/// <summary>
	/// Day, place and cash, and the achievement banner (text 3 and the icon) that its parent's
	/// animation shows.
	/// </summary>
	private static Tilebar TopBar() {
		Tilebar bar = Make.Obj("Tilebar", null, 0, 0, 40).AddComponent<Tilebar>();
		GameObject banner = Make.Obj("Achievement", bar.transform, 0, 0);
		Make.Anim(banner, "banner", 2, WrapMode.Once);
		bar.achievementIcon = Make.AddSprite(banner.transform, "AchievementIcon", 400, 600);
		bar.texts = new SpriteText[] { Make.AddText(bar.transform, "text", 40, 700, ""), Make.AddText(bar.transform, "text", 500, 700, ""),
			Make.AddText(bar.transform, "text", 1100, 700, ""), Make.AddText(banner.transform, "text", 440, 600, "") };
		return bar;
	}

	private static ScoreEmitter CashEmitter() {
		ScoreEmitter emitter = Make.Obj("ScoreEmitter", null, 1100, 650, 40).AddComponent<ScoreEmitter>();
		emitter.textObject = Make.Obj("CashDelta", emitter.transform, 0, 0);
		Make.Anim(emitter.textObject, "delta", 1, WrapMode.Once);
		emitter.text = Make.AddText(emitter.textObject.transform, "text", 0, 0, "");
		emitter.coin = Make.AddSprite(emitter.transform, "Coin", -30, 0).gameObject;
		return emitter;
	}

	/// <summary>
	/// The map image spans two screen heights each way; each place's button "ID" sits at its map
	/// coordinates, with a highlight that pulses while the place can be reached. The buttons and the
	/// map drag the map.
	/// </summary>
	private static Map MapScreen() {
		const float scale = Make.Height;
		Map map = Make.Dialog<Map>(GameDialogs.Map.ToString(), false);
		map.scroll = Make.Obj("scroll", map.transform, 0, 0);
		map.bkg = Make.Obj("MapArea", map.scroll.transform, 0, 0);
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { Vector3.zero, new Vector3(2 * scale, 0, 0), new Vector3(2 * scale, 2 * scale, 0), new Vector3(0, 2 * scale, 0) };
		mesh.RecalculateBounds();
		map.bkg.AddComponent<MeshFilter>().sharedMesh = mesh;
		map.bkg.AddComponent<MeshRenderer>();
		map.mapBkgCollider = Make.AddCollider(map.bkg, 2 * scale, 2 * scale);
		map.mapBkgCollider.GetComponent<BoxCollider>().center = new Vector3(scale, scale, 0);
		Make.Draggable(map.mapBkgCollider);
		map.flag = Make.AddSprite(map.scroll.transform, "Flag", 0, 0).gameObject;

		int count;
		string[,] places = Map.GetTownsDescription(out count);
		map.Buttons = new Button[count];
		for (int i = 0; i < count; i++) {
			float x = float.Parse(places[i, 3], System.Globalization.CultureInfo.InvariantCulture) * scale;
			float y = float.Parse(places[i, 4], System.Globalization.CultureInfo.InvariantCulture) * scale;
			map.Buttons[i] = Make.AddButton(map.scroll.transform, i.ToString(), "Button_Destination", x, y);
			map.Buttons[i].GetComponent<BoxCollider>().size = new Vector3(60, 40, 1);
			Make.Draggable(map.Buttons[i]);
			GameObject highlight = Make.AddSprite(map.Buttons[i].transform, "highlight", 0, 0).gameObject;
			Make.Anim(highlight, "pulse", 1, WrapMode.Loop).playAutomatically = false;
			map.Buttons[i].objs = new GameObject[] { highlight };
		}
		Make.AddButton(map.transform, "Back", "Button_Back", 90, 670);
		return map;
	}

	/// <summary>
	/// The town screen's buttons (Map, Search, QuestLog, Options), one scene per place prefab named
	/// in the places table with the buildings of its kind, a mine and a ruin.
	/// </summary>
	private static Town TownScreen() {
		Town town = Make.Dialog<Town>(GameDialogs.Town.ToString(), false);
		Transform t = town.transform;
		town.buttons = Make.Grid(t, 60, "Map", "Search", "QuestLog", "Options");
		town.skyQuad = Make.AddSprite(t, "Sky", 640, 600).gameObject;
		town.mines = new GameObject[] { Make.AddSprite(t, "Mine", 640, 360).gameObject };
		town.ruins = new GameObject[] { Make.AddSprite(t, "Ruin", 640, 360).gameObject };

		List<LevelOptions> towns = new List<LevelOptions>(), villages = new List<LevelOptions>(), ports = new List<LevelOptions>();
		int count;
		string[,] places = Map.GetTownsDescription(out count);
		for (int i = 0; i < count; i++) {
			string type = places[i, 1], prefab = places[i, 2];
			List<LevelOptions> list = type == "town" ? towns : type == "vill" ? villages : type == "port" ? ports : null;
			if (list != null && list.Find(delegate(LevelOptions o) { return o.name == prefab; }) == null) {
				list.Add(PlaceScene(t, prefab, type != "vill"));
			}
		}
		town.towns = towns.ToArray();
		town.villages = villages.ToArray();
		town.ports = ports.ToArray();
		return town;
	}

	/// <summary>
	/// Every place has a market; towns and ports also have an exchange and a tavern. The carts
	/// "woz1".."woz5" show how many the player owns.
	/// </summary>
	private static LevelOptions PlaceScene(Transform parent, string name, bool allBuildings) {
		LevelOptions scene = Make.Obj(name, parent, 0, 0).AddComponent<LevelOptions>();
		Transform t = scene.transform;
		scene.Market = Make.AddButton(t, "Market", "Button_Market", 300, 360).gameObject;
		if (allBuildings) {
			scene.Kantor = Make.AddButton(t, "Cantor", "Button_Cantor", 640, 360).gameObject;
			scene.Bar = Make.AddButton(t, "Tavern", "Button_Tavern", 980, 360).gameObject;
		}
		for (int i = 1; i <= scene.carts.Length; i++) {
			scene.AddCart(Make.AddSprite(t, "woz" + i, 100 + i * 60, 180).gameObject, i);
		}
		return scene;
	}

	private static Tavern TavernScreen() {
		Tavern tavern = Make.Dialog<Tavern>(GameDialogs.Tavern.ToString(), false);
		tavern.buttons = Make.Grid(tavern.transform, 100, "Back", "BuyBeer", "FireMan", "HireMan", "Quest");
		tavern.headSprite = Make.AddSprite(tavern.transform, "Head", 640, 500);
		tavern.bodySprite = Make.AddSprite(tavern.transform, "Body", 640, 400);
		return tavern;
	}

	private static Cantor CantorScreen() {
		Cantor cantor = Make.Dialog<Cantor>(GameDialogs.Cantor.ToString(), false);
		cantor.buttons = Make.Grid(cantor.transform, 100, "Back", "Diamonds", "BuyCart", "SellCart", "Quest");
		cantor.scenery = new GameObject[0];
		cantor.headSprite = Make.AddSprite(cantor.transform, "Head", 640, 500);
		cantor.bodySprite = Make.AddSprite(cantor.transform, "Body", 640, 400);
		return cantor;
	}

	/// <summary>
	/// The price list, in the units its scripts take: rows 1.2 apart under a heading, a list area
	/// six rows high that the scroller moves the ten rows through, the knob and bar beside it, the
	/// wagon, the cart count and the load. It lies right of the other screens and has a camera of
	/// its own that shows just the list area, so rows scrolled out of it are off the screen or under
	/// the heading.
	/// </summary>
	private static Market MarketScreen() {
		const float top = 4.2f, bottom = -4.2f, line = 1.2f, listX = -1.8f, listWidth = 10.8f, barX = 4.4f;
		GameObject camera = new GameObject("MarketCamera");
		camera.transform.position = new Vector3(MarketX, 0, -100);
		camera.AddComponent<Camera>().orthographicSize = (top - bottom) / 2;
		camera.AddComponent<MarketCamera>();

		Market market = new GameObject(GameDialogs.Market.ToString()).AddComponent<Market>();
		Transform t = market.transform;
		t.position = new Vector3(MarketX, 0, Make.ScreenZ);
		market.buttons = new Button[] { MarketButton(t, "Back", 3.4f), MarketButton(t, "Quest", 2.2f) };
		market.scenery = new GameObject[] { Make.Obj("Stall", t, 0, 0), Make.Obj("Goods", t, 0, 0), Make.AddSprite(t, "Wagon", 6, -3).gameObject };
		market.minListPos = Make.Obj("listBottom", t, listX - listWidth / 2, bottom);
		market.maxListPos = Make.Obj("listTop", t, listX + listWidth / 2, top);
		market.bkgTransform = Make.Obj("listBackground", t, listX, 0).transform;
		market.btnTransform = Make.Obj("scrollButton", t, barX, 0).transform;
		market.numCarts = Make.AddText(t, "Carts", 5.4f, 0.6f, "");
		market.kgs = Make.AddText(t, "Load", 5.4f, -0.6f, "");

		GameObject list = Make.Obj("list", t, 0, 0);
		market.heading = Row(t, "heading", top);
		string[] captions = { "Goods", "Buy", "Sell", "Have", "Average" };
		for (int i = 0; i < captions.Length; i++) {
			market.heading.texts[i].Text = captions[i];
		}
		// The heading keeps taps from the rows scrolled under it.
		BoxCollider cover = market.heading.gameObject.AddComponent<BoxCollider>();
		cover.center = new Vector3(listX, -line / 2, -2);
		cover.size = new Vector3(listWidth, line, 1);
		market.items = new MarketListItem[(int)Goods.Diamonds];
		for (int i = 0; i < market.items.Length; i++) {
			MarketListItem row = Row(list.transform, ((Goods)i).ToString(), -line * i);
			row.button = Make.AddButton<ButtonBase>(row.transform, row.name, null, listX, -line / 2, listWidth, line);
			Make.Draggable(row.button);
			row.lines = new GameObject[] { Make.AddSprite(row.transform, "line", listX, 0).gameObject };
			row.dot = Make.AddSprite(row.transform, "dot", listX - listWidth / 2, -line / 2).gameObject;
			market.items[i] = row;
		}

		MarketScroller scroller = Make.Obj("scroller", t, 0, 0).AddComponent<MarketScroller>();
		scroller.market = market;
		scroller.autoScroll = false;
		scroller.scrollTransform = list.transform;
		scroller.scrollBounds = new Transform[] { market.minListPos.transform, market.maxListPos.transform };
		// The knob and the bar run the height of the list area below the heading.
		float mid = (bottom + top - line) / 2, height = top - line - bottom;
		scroller.scrollKnob = Make.AddButton<ScrollerKnob>(t, "ScrollKnob", null, barX, mid, 0.6f, height);
		scroller.scrollKnob.transform.localPosition += new Vector3(0, 0, -1);
		scroller.scrollKnob.scroll = scroller.scrollKnob.transform;
		scroller.scrollSlider = Make.AddButton<ScrollerSlider>(t, "ScrollBar", null, barX, mid, 0.6f, height);
		scroller.scrollBkg = Make.AddButton<ScrollerBkg>(t, "ScrollArea", null, listX, mid, listWidth, height);
		scroller.scrollBkg.transform.localPosition += new Vector3(0, 0, 1);
		scroller.scrollBkg.boxCollider = scroller.scrollBkg.GetComponent<BoxCollider>();
		Make.Draggable(scroller.scrollKnob);
		Make.Draggable(scroller.scrollBkg);
		market.scroller = scroller;
		foreach (SpriteText text in market.GetComponentsInChildren<SpriteText>()) {
			text.characterSize = 0.4f;
		}
		return market;
	}

	private static Button MarketButton(Transform parent, string name, float y) {
		Button b = Make.AddButton<Button>(parent, name, "Button_" + name, 6, y, 2.4f, 1);
		b.text = Make.AddText(b.transform, name, 0, 0, "");
		return b;
	}

	private static MarketListItem Row(Transform parent, string name, float y) {
		MarketListItem row = Make.Obj(name, parent, 0, y).AddComponent<MarketListItem>();
		row.texts = new SpriteText[5];
		for (int i = 0; i < row.texts.Length; i++) {
			row.texts[i] = Make.AddText(row.transform, "text", -6.6f + i * 2.2f, -0.6f, "");
		}
		return row;
	}

	/// <summary>
	/// The keypad: digit buttons named "0".."9", the amount keys, OK and Back; the good's picture
	/// and the amount, weight and price.
	/// </summary>
	private static Calculator Keypad() {
		Calculator calc = Make.Dialog<Calculator>(GameDialogs.Calculator.ToString(), true);
		calc.buttons = Make.Grid(calc.transform, 320, "1=Button_Digit", "2=Button_Digit", "3=Button_Digit", "4=Button_Digit", "5=Button_Digit",
			"6=Button_Digit", "7=Button_Digit", "8=Button_Digit", "9=Button_Digit", "0=Button_Digit", "Plus", "Minus", "Clear", "Max", "Ok", "Back");
		calc.product = Make.AddSprite(calc.transform, "Product", 200, 550);
		calc.texts = Make.AddTexts(calc.transform, 3, 400, 600);
		return calc;
	}

	private static GameObject BuyBeer() {
		BuyBeerPopup popup = Make.AddPopupFrame<BuyBeerPopup>(GameDialogs.BuyBeerPopup.ToString(), "Close=Button_Credits_Close",
			"Beerman1", "Beerman2", "Beerman3", "Beer1", "Beer2", "Beer5");
		for (int i = 1; i <= 3; i++) {
			popup.Buttons[i].bkg = Make.AddSprite(popup.Buttons[i].transform, popup.Buttons[i].name, 0, 40).gameObject;
		}
		return popup.gameObject;
	}

	private static GameObject BeerBought() {
		BeerBoughtPopup popup = Make.Dialog<BeerBoughtPopup>(GameDialogs.BeerBoughtPopup.ToString(), true);
		Transform t = popup.transform;
		popup.Buttons = Make.Grid(t, 200, "Close", "Ok=Button_OK", "Yes", "No");
		popup.backgrounds = new GameObject[0];
		popup.clampEdges = new GameObject[0];
		popup.beerman = Make.AddSprite(t, "Beerman", 180, 500);
		popup.text = Make.AddText(t, "text", 280, 600, "");
		popup.scroller = Make.AddTextScroller(t, popup.text, 600, 280);
		return popup.gameObject;
	}

	/// <summary>
	/// Buttons 1-2 are Stats and Save&amp;Exit, 3-5 the slots, 6-7 Yes and No; texts 1-2 are the
	/// statistics, text 3 the slot to overwrite.
	/// </summary>
	private static GameObject SaveGame() {
		SaveGamePopup popup = Make.AddPopupFrame<SaveGamePopup>(GameDialogs.SaveGamePopup.ToString(), "Close", "Stats", "SaveExit",
			"Slot1", "Slot2", "Slot3", "Yes", "No");
		popup.texts = Make.AddTexts(popup.transform, 5, 280, 560);
		return popup.gameObject;
	}

	private static GameObject QuestOffer() {
		QuestPopup popup = Make.AddPopupFrame<QuestPopup>(GameDialogs.QuestPopup.ToString(), "Ok=Button_OK", "No=Button_NO");
		popup.beerman = Make.AddSprite(popup.transform, "Person", 180, 500);
		popup.scroller = Make.AddTextScroller(popup.transform, popup.text, 600, 280);
		return popup.gameObject;
	}

	/// <summary>
	/// Three parts: the destination with Travel, the cost with Yes and No, the journey's outcome
	/// with its picture and OK.
	/// </summary>
	private static GameObject Travel() {
		TravelPopup popup = Make.AddPopupFrame<TravelPopup>(GameDialogs.TravelPopup.ToString(), "Close");
		Transform t = popup.transform;
		popup.parts = new GameObject[] { Make.Obj("Destination", t, 0, 0), Make.Obj("Cost", t, 0, 0), Make.Obj("Journey", t, 0, 0) };
		Button[] buttons = { popup.Buttons[0], Make.Grid(popup.parts[0].transform, 140, "Travel")[0] };
		popup.Buttons = Concat(buttons, Make.Grid(popup.parts[1].transform, 140, "Yes=Button_Travel_Yes", "No=Button_Travel_No"),
			Make.Grid(popup.parts[2].transform, 140, "Ok=Button_Travel_Ok"));
		popup.texts = Concat(Make.AddTexts(popup.parts[0].transform, 2, 280, 560), Make.AddTexts(popup.parts[1].transform, 1, 280, 480),
			Make.AddTexts(popup.parts[2].transform, 1, 280, 440));
		popup.eventPic = Make.AddSprite(popup.parts[2].transform, "EventPic", 640, 540);
		return popup.gameObject;
	}

	/// <summary>
	/// The title picture as the fourth background.
	/// </summary>
	private static GameObject WithTitle(BasePopup popup) {
		popup.backgrounds = Concat(popup.backgrounds, new GameObject[] { Make.AddSprite(popup.transform, "Title", 640, 500).gameObject });
		return popup.gameObject;
	}

	private static GameObject SellBuyGoods() {
		SellBuyGoodsPopup popup = Make.AddPopupFrame<SellBuyGoodsPopup>(GameDialogs.SellBuyGoodsPopup.ToString(), "Close", "Buy", "Sell");
		popup.spriteGoods = Make.AddSprite(popup.transform, "Goods", 180, 500);
		PrefabRow(popup.transform, 260, popup.Buttons[1], popup.Buttons[2]);
		return popup.gameObject;
	}

	/// <summary>
	/// A row whose x is in the prefab's units, where the code sets it (SetLocalPosition_XOffset):
	/// 20 is the middle of the screen and 7 units are half a button's spacing, so 13 and 27 put
	/// two buttons side by side. The buttons keep their size.
	/// </summary>
	private static void PrefabRow(Transform parent, float y, params Button[] buttons) {
		const float unit = 85 / 7f;
		Transform row = Make.Obj("row", parent, Make.Width / 2 - 20 * unit, y).transform;
		row.localScale = new Vector3(unit, 1, 1);
		foreach (Button b in buttons) {
			b.transform.parent = row;
			b.transform.localScale = new Vector3(1 / unit, 1, 1);
			b.transform.localPosition = new Vector3(20, 0, -1);
		}
	}

	private static GameObject Tutorial() {
		TutorialPopup popup = Make.AddPopupFrame<TutorialPopup>(GameDialogs.TutorialPopup.ToString(), "Close");
		popup.icon = Make.AddSprite(popup.transform, "Icon", 180, 500);
		popup.iconMap = Make.AddSprite(popup.transform, "MapIcon", 180, 500).gameObject;
		return popup.gameObject;
	}

	private static T[] Concat<T>(params T[][] arrays) {
		List<T> all = new List<T>();
		foreach (T[] a in arrays) {
			all.AddRange(a);
		}
		return all.ToArray();
	}
}
