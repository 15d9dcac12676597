using UnityEngine;

/// <summary>
/// Helpers that put scene objects together the way the scene files held them. One world unit is
/// one screen pixel and positions are given in screen pixels from the bottom left corner: the
/// camera looks at the middle of the screen, world (0, 0), so objects without a parent are moved
/// by half a screen. Screens lie at z 50, the tilebar at 40, popups at 20, and buttons one unit in
/// front of what holds them.
/// </summary>
public static class Make {
	public const float Width = 1280;
	public const float Height = 720;
	public const float ScreenZ = 50;
	public const float PopupZ = 20;

	public static GameObject Obj(string name, Transform parent, float x, float y) {
		return Obj(name, parent, x, y, 0);
	}

	public static GameObject Obj(string name, Transform parent, float x, float y, float z) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = parent != null ? new Vector3(x, y, z) : new Vector3(x - Width / 2, y - Height / 2, z);
		return go;
	}

	/// <summary>
	/// The pixel-perfect orthographic camera named "Main Camera", with the TraceCollider that
	/// turns touches into button input.
	/// </summary>
	public static GameObject MainCamera() {
		GameObject go = Obj("Main Camera", null, Width / 2, Height / 2, -100);
		go.AddComponent<Camera>().orthographicSize = Height / 2;
		go.AddComponent<TraceCollider>();
		return go;
	}

	public static BroadcastCollider AddCollider(GameObject go, float w, float h) {
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go.AddComponent<BroadcastCollider>();
	}

	/// <summary>
	/// Hands the moves of a press on to the collider's listeners, so that it drags what it holds.
	/// </summary>
	public static void Draggable(Component c) {
		BroadcastCollider bc = c.GetComponent<BroadcastCollider>();
		bc.Drag = true;
		bc.InsideDrag = false;
	}

	public static T AddButton<T>(Transform parent, string name, string method, float x, float y, float w, float h) where T : ButtonBase {
		GameObject go = Obj(name, parent, x, y, -1);
		AddCollider(go, w, h);
		T b = go.AddComponent<T>();
		b.method = method;
		return b;
	}

	/// <summary>
	/// A button with a label (empty until the code sets it) named after the button.
	/// </summary>
	public static Button AddButton(Transform parent, string name, string method, float x, float y) {
		Button b = AddButton<Button>(parent, name, method, x, y, 150, 44);
		b.text = AddText(b.transform, name, 0, 0, "");
		return b;
	}

	/// <summary>
	/// Buttons in rows of six from y down, each given as "Name" (handler Button_Name) or
	/// "Name=Handler".
	/// </summary>
	public static Button[] Grid(Transform parent, float y, params string[] specs) {
		Button[] buttons = new Button[specs.Length];
		for (int i = 0; i < specs.Length; i++) {
			string[] spec = specs[i].Split('=');
			int inRow = System.Math.Min(6, specs.Length - i / 6 * 6);
			float x = Width / 2 + (i % 6 - (inRow - 1) / 2f) * 170;
			buttons[i] = AddButton(parent, spec[0], spec.Length > 1 ? spec[1] : "Button_" + spec[0], x, y - i / 6 * 60);
		}
		return buttons;
	}

	public static SpriteText AddText(Transform parent, string name, float x, float y, string text) {
		GameObject go = Obj(name, parent, x, y, -0.5f);
		go.AddComponent<MeshRenderer>().sharedMaterial = Art.textMaterial;
		SpriteText st = go.AddComponent<SpriteText>();
		st.font = Art.font;
		st.characterSize = 24;
		st.Text = text;
		return st;
	}

	public static SpriteText[] AddTexts(Transform parent, int count, float x, float y) {
		SpriteText[] texts = new SpriteText[count];
		for (int i = 0; i < count; i++) {
			texts[i] = AddText(parent, "text", x, y - i * 40, "");
		}
		return texts;
	}

	/// <summary>
	/// A sprite of the atlas, made by the atlas's own CreateSpriteObject, showing the blank frame
	/// until the code picks another.
	/// </summary>
	public static Sprite AddSprite(Transform parent, string name, float x, float y) {
		Art.atlas.CreateSpriteObject(Art.blank, 1, parent);
		Transform t = parent.GetChild(parent.childCount - 1);
		t.name = name;
		t.localPosition = new Vector3(x, y, 0);
		return t.GetComponent<Sprite>();
	}

	public static Animation Anim(GameObject go, string clipName, float length, WrapMode mode) {
		AnimationClip clip = new AnimationClip();
		clip.name = clipName;
		clip.length = length;
		clip.wrapMode = mode;
		Animation anim = go.AddComponent<Animation>();
		anim.clip = clip;
		return anim;
	}

	/// <summary>
	/// The root of a dialog: a screen, or a popup whose collider over the whole screen keeps taps
	/// from the screens below, the market's camera too, as taps end at the first BroadcastCollider.
	/// </summary>
	public static T Dialog<T>(string name, bool popup) where T : MonoBehaviour {
		GameObject go = Obj(name, null, 0, 0, popup ? PopupZ : ScreenZ);
		if (popup) {
			AddCollider(go, Width, Height);
			go.GetComponent<BoxCollider>().center = new Vector3(Width / 2, Height / 2, 0);
		}
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A BasePopup with the scroll it unrolls (middle, left and right edge), its text and its
	/// buttons.
	/// </summary>
	public static T AddPopupFrame<T>(string name, params string[] buttons) where T : BasePopup {
		T popup = Dialog<T>(name, true);
		Transform t = popup.transform;
		popup.backgrounds = new GameObject[] { AddSprite(t, "scroll", 640, 400).gameObject, Obj("left", t, 240, 400), Obj("right", t, 1040, 400) };
		popup.text = AddText(t, "text", 280, 600, "");
		popup.Buttons = Grid(t, 200, buttons);
		return popup;
	}

	/// <summary>
	/// A scroller with its knob, slider and drag area beside the content; bound 0 at (280, y0),
	/// bound 1 at (1000, y1).
	/// </summary>
	public static T AddScroller<T>(Transform parent, Transform content, float y0, float y1) where T : BaseScroller {
		T s = Obj("scroller", parent, 0, 0).AddComponent<T>();
		s.scrollTransform = content;
		s.scrollBounds = new Transform[] { Obj("bound0", parent, 280, y0).transform, Obj("bound1", parent, 1000, y1).transform };
		float mid = (y0 + y1) / 2, height = System.Math.Abs(y0 - y1);
		s.scrollKnob = AddButton<ScrollerKnob>(parent, "ScrollKnob", null, 1080, mid, 30, 60);
		s.scrollKnob.transform.localPosition += new Vector3(0, 0, -1);
		s.scrollKnob.scroll = s.scrollKnob.transform;
		s.scrollSlider = AddButton<ScrollerSlider>(parent, "ScrollBar", null, 1080, mid, 30, height);
		s.scrollBkg = AddButton<ScrollerBkg>(parent, "ScrollArea", null, 640, mid, 720, height);
		s.scrollBkg.transform.localPosition += new Vector3(0, 0, 1);
		s.scrollBkg.boxCollider = s.scrollBkg.GetComponent<BoxCollider>();
		Draggable(s.scrollKnob);
		Draggable(s.scrollBkg);
		return s;
	}

	public static TextScroller AddTextScroller(Transform parent, SpriteText text, float top, float bottom) {
		TextScroller s = AddScroller<TextScroller>(parent, text.transform, top, bottom);
		s.text = text;
		return s;
	}
}
