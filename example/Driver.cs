using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: loads a level, gives taps, drags and keys to the engine's
/// Input, steps the player loop until the screen is still and prints the screen. Program and the
/// tests play the game through it.
/// </summary>
public class Driver {
	/// <summary>
	/// Frames the screen must stay the same (with nothing unrolling or playing) to count as still,
	/// and the most frames one command may take.
	/// </summary>
	public const int StillFrames = 4;
	public const int MaxFrames = 1800;
	public const int DragFrames = 5;

	private StringBuilder output;
	private string level;

	public Driver() {
		Art.Register();
		Levels.Register();
	}

	public bool Quit {
		get { return Application.quitRequested; }
	}

	/// <summary>
	/// Starts afresh with the named level and returns what the screen shows once it is still.
	/// </summary>
	public string Start(string name) {
		// A new Platform object takes over the settings already loaded; its own part is set up again.
		bool hadPlatform = (object)Platform._platform != null;
		PlayerLoop.Reset();
		if (hadPlatform) {
			Platform.Current.Initialize(null);
		}
		TraderManager.ReleaseInstance();
		GameScene.slot = -1;
		DebugConsole.IsOpen = false;
		Game.AllowConsoleToggle = false;
		level = "";
		return Capture("", delegate {
			Application.LoadLevel(name);
			NoteLevel();
			return null;
		});
	}

	/// <summary>
	/// Runs one typed command and returns the command, what the game printed meanwhile and the
	/// screen after it.
	/// </summary>
	public string Run(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) {
			return "";
		}
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "quit") {
			Application.Quit();
			return "$ quit\n";
		}
		return Capture("$ " + line + "\n", delegate {
			return Command(words, line.Substring(words[0].Length).Trim());
		});
	}

	/// <summary>
	/// Runs a command (which returns a message when it cannot be done), then the frames until the
	/// screen is still, and returns the levels loaded, the console output and the screen.
	/// </summary>
	private string Capture(string head, Func<string> command) {
		output = new StringBuilder(head);
		TextWriter stdout = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try {
			string error = command();
			if (error != null) {
				output.AppendLine(error);
			} else {
				Settle();
			}
		} finally {
			Console.SetOut(stdout);
		}
		output.Append(printed.ToString());
		output.Append(Show());
		return output.ToString();
	}

	/// <summary>
	/// Feeds one command to the engine; returns a message when it cannot be done.
	/// </summary>
	private string Command(string[] words, string rest) {
		float dx, dy, seconds;
		int fingers = 1;
		KeyCode key;
		switch (words[0]) {
		case "tap":
			if (words.Length < 2 || words.Length > 2 && !int.TryParse(words[2], out fingers)) {
				return "usage: tap NAME [FINGERS]";
			}
			return Press(words[1], fingers, Vector2.zero);
		case "drag":
			if (words.Length != 4 || !Number(words[2], out dx) || !Number(words[3], out dy)) {
				return "usage: drag NAME DX DY";
			}
			return Press(words[1], 1, new Vector2(dx, dy));
		case "key":
			if (words.Length != 2 || !Enum.TryParse(words[1], true, out key)) {
				return "unknown key: " + rest;
			}
			Input.PressKey(key);
			Step(1);
			return null;
		case "console":
			if (!DebugConsole.IsOpen) {
				return "the console is closed";
			}
			DebugConsole.Execute(rest);
			return null;
		case "wait":
			if (words.Length != 2 || !Number(words[1], out seconds)) {
				return "usage: wait SECONDS";
			}
			Step((int)Math.Round(seconds / PlayerLoop.FrameTime));
			return null;
		case "show":
			return null;
		default:
			return "unknown command: " + words[0] + " (tap, drag, key, console, wait, show, quit)";
		}
	}

	private static bool Number(string text, out float value) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	/// <summary>
	/// Touches the button with that many fingers at its point: a frame where they land, for a
	/// drag a few frames moving them by the distance (in pixels, y up), and a frame where they
	/// lift.
	/// </summary>
	private string Press(string name, int fingers, Vector2 distance) {
		Vector2 point;
		if (Find(name, out point) == null) {
			return "unknown button: " + name;
		}
		Touches(fingers, point, TouchPhase.Began);
		int moves = distance == Vector2.zero ? 0 : DragFrames;
		for (int i = 1; i <= moves; i++) {
			Touches(fingers, point + distance * ((float)i / moves), TouchPhase.Moved);
		}
		Touches(fingers, point + distance, TouchPhase.Ended);
		return null;
	}

	private void Touches(int fingers, Vector2 point, TouchPhase phase) {
		Touch[] touches = new Touch[fingers];
		for (int i = 0; i < fingers; i++) {
			touches[i] = new Touch(i, point, phase);
		}
		Input.SetTouches(touches);
		Step(1);
	}

	/// <summary>
	/// Steps the player loop and tells each level that loads meanwhile.
	/// </summary>
	private void Step(int frames) {
		for (int i = 0; i < frames; i++) {
			PlayerLoop.Step();
			NoteLevel();
		}
	}

	private void NoteLevel() {
		if (Application.loadedLevelName != level) {
			level = Application.loadedLevelName;
			output.AppendLine("level " + level);
		}
	}

	/// <summary>
	/// Steps frames until the screen has stayed the same for StillFrames, or MaxFrames have run.
	/// </summary>
	private void Settle() {
		string last = null;
		int still = 0;
		for (int frame = 0; frame < MaxFrames && still < StillFrames && !Quit; frame++) {
			Step(1);
			string now = Screen(false) + Lists();
			still = now == last && !Busy() ? still + 1 : 0;
			last = now;
		}
	}

	/// <summary>
	/// Where the scrolled lists stand on the screen of the camera that sees them, to the pixel: a
	/// list still gliding to where it was paged or flung has not come to rest.
	/// </summary>
	private static string Lists() {
		StringBuilder sb = new StringBuilder();
		TraceCollider tc = TraceCollider.Instance;
		foreach (BaseScroller scroller in UnityEngine.Object.FindObjectsOfType(typeof(BaseScroller))) {
			foreach (CameraData cd in tc != null && tc.cameras != null ? tc.cameras : new CameraData[0]) {
				Vector3 p = cd.camera.WorldToScreenPoint(scroller.scrollTransform.position);
				if (p.x >= 0 && p.x <= UnityEngine.Screen.width) {
					sb.Append(" ").Append(Math.Round(p.y));
				}
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Something is under way that the screen does not show yet: a level just loaded, a clip that
	/// plays to its end, a popup that unrolls. The cutscene's takes play on for ever.
	/// </summary>
	private static bool Busy() {
		if (Time.timeSinceLevelLoad < 0.5f) {
			return true;
		}
		if (UnityEngine.Object.FindObjectOfType(typeof(CutsceneController)) != null) {
			return false;
		}
		foreach (Animation anim in UnityEngine.Object.FindObjectsOfType(typeof(Animation))) {
			AnimationState state = anim.clip != null ? anim[anim.clip.name] : null;
			if (anim.enabled && state != null && state.enabled && state.wrapMode != WrapMode.Loop) {
				return true;
			}
		}
		foreach (BasePopup popup in UnityEngine.Object.FindObjectsOfType(typeof(BasePopup))) {
			if (popup.backgrounds[0].transform.localScale.x < 0.999f) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The screen: level and active dialogs, the visible texts by the object that holds them, the
	/// sprite frames the code set, the GUI labels and the buttons that can be tapped.
	/// </summary>
	public string Show() {
		return Screen(true);
	}

	private string Screen(bool labels) {
		StringBuilder sb = new StringBuilder("--- " + Application.loadedLevelName);
		string dialogs = string.Join(", ", ActiveDialogs().ToArray());
		sb.Append(dialogs.Length > 0 ? ": " + dialogs + "\n" : "\n");

		List<Transform> holders = new List<Transform>();
		Dictionary<Transform, List<string>> texts = new Dictionary<Transform, List<string>>();
		foreach (SpriteText st in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText))) {
			if (string.IsNullOrEmpty(st.Text)) {
				continue;
			}
			Transform holder = st.transform.parent != null ? st.transform.parent : st.transform;
			if (!texts.ContainsKey(holder)) {
				holders.Add(holder);
				texts[holder] = new List<string>();
			}
			string text = st.Text.Replace("\n", " / ");
			texts[holder].Add(st.name == "text" || st.name == holder.name ? text : st.name + "=" + text);
		}
		foreach (Transform holder in holders) {
			sb.Append("  ").Append(holder.name).Append(": ").AppendLine(string.Join(" | ", texts[holder].ToArray()));
		}

		List<string> frames = new List<string>();
		foreach (Sprite sprite in UnityEngine.Object.FindObjectsOfType(typeof(Sprite))) {
			if (sprite.frame != null && sprite.frameIdx != Art.blank) {
				frames.Add(sprite.name + "=" + sprite.frame.name);
			}
		}
		if (frames.Count > 0) {
			sb.Append("  sprites: ").AppendLine(string.Join(" ", frames.ToArray()));
		}
		string previous = null;
		foreach (string label in labels ? GUI.labels : new List<string>()) {
			if (label != previous) {
				sb.Append("  label: ").AppendLine(label.Replace("\n", " / "));
			}
			previous = label;
		}
		sb.Append("  buttons:");
		foreach (KeyValuePair<BroadcastCollider, Vector2> tappable in Tappable()) {
			sb.Append(" ").Append(tappable.Key.name);
		}
		sb.AppendLine();
		return sb.ToString();
	}

	/// <summary>
	/// The menu's and the game's active dialogs, or the cutscene's active takes.
	/// </summary>
	private static List<string> ActiveDialogs() {
		List<GameObject> dialogs = new List<GameObject>();
		TraderGame game = UnityEngine.Object.FindObjectOfType(typeof(TraderGame)) as TraderGame;
		TraderMenu menu = UnityEngine.Object.FindObjectOfType(typeof(TraderMenu)) as TraderMenu;
		CutsceneController cutscene = UnityEngine.Object.FindObjectOfType(typeof(CutsceneController)) as CutsceneController;
		if (game != null) {
			dialogs.AddRange(game._dialogs);
		} else if (menu != null) {
			dialogs.AddRange(menu._dialogs);
		} else if (cutscene != null) {
			foreach (Take take in cutscene.takes) {
				dialogs.Add(take.root);
			}
		}
		List<string> names = new List<string>();
		foreach (GameObject go in dialogs) {
			if (go.activeInHierarchy) {
				names.Add(go.name);
			}
		}
		return names;
	}

	/// <summary>
	/// The buttons that a touch reaches now, with their screen points: active, collider on, a point
	/// of the collider on the screen of a camera that takes input, and nothing in front of it. The
	/// point is the centre, or else one near the bottom or the top edge. A dialog's own collider
	/// only keeps taps from what lies below it, and is no button.
	/// </summary>
	private static List<KeyValuePair<BroadcastCollider, Vector2>> Tappable() {
		List<KeyValuePair<BroadcastCollider, Vector2>> found = new List<KeyValuePair<BroadcastCollider, Vector2>>();
		TraceCollider tc = TraceCollider.Instance;
		if (tc == null || tc.cameras == null) {
			return found;
		}
		foreach (BroadcastCollider bc in UnityEngine.Object.FindObjectsOfType(typeof(BroadcastCollider))) {
			Vector2 point;
			if (bc.collider != null && bc.collider.enabled && bc.GetComponent(typeof(IDialog)) == null && Reaches(tc, bc, out point)) {
				found.Add(new KeyValuePair<BroadcastCollider, Vector2>(bc, point));
			}
		}
		return found;
	}

	private static bool Reaches(TraceCollider tc, BroadcastCollider bc, out Vector2 point) {
		Bounds bounds = bc.collider.bounds;
		foreach (float offset in new float[] { 0, -0.4f, 0.4f }) {
			foreach (CameraData cd in tc.cameras) {
				Vector3 p = cd.camera.WorldToScreenPoint(bounds.center + new Vector3(0, bounds.size.y * offset, 0));
				if (p.x >= 0 && p.y >= 0 && p.x <= UnityEngine.Screen.width && p.y <= UnityEngine.Screen.height && TopAt(tc, p) == bc) {
					point = new Vector2(p.x, p.y);
					return true;
				}
			}
		}
		point = Vector2.zero;
		return false;
	}

	/// <summary>
	/// The BroadcastCollider a touch at that point reaches, found as TraceCollider finds it.
	/// </summary>
	private static BroadcastCollider TopAt(TraceCollider tc, Vector3 point) {
		foreach (CameraData cd in tc.cameras) {
			Ray ray = cd.camera.ScreenPointToRay(point);
			foreach (LayerData ld in cd.layerData) {
				RaycastHit hit;
				if (Physics.Raycast(ray.origin, ray.direction, out hit, ld.distance, ld.layerMask.value)) {
					BroadcastCollider bc = hit.collider.GetComponent<BroadcastCollider>();
					if (bc != null) {
						return bc;
					}
				}
			}
		}
		return null;
	}

	private static BroadcastCollider Find(string name, out Vector2 point) {
		foreach (KeyValuePair<BroadcastCollider, Vector2> tappable in Tappable()) {
			if (tappable.Key.name == name) {
				point = tappable.Value;
				return tappable.Key;
			}
		}
		point = Vector2.zero;
		return null;
	}
}
