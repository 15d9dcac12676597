/*
 * Presents the travel map as a dialog: a scroll object the player pans by dragging, which Update
 * eases toward a target position every frame. Initialize measures the background mesh to set the
 * pan limits, precomputes a centering position for each town button and subscribes to the
 * background collider. Town buttons feed the same press and drag handlers. UpdateGUI enables the
 * buttons of towns connected to the current place, plus the current town, and recenters on it. A
 * pressed button either returns to the town dialog or opens the travel popup. Initialize must run
 * before UpdateGUI, Show or any press.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour, IButton, IDialog {
	public GameObject bkg;				//Serialized, assigned from prefab
	public GameObject flag;				//Serialized, assigned from prefab
	public GameObject scroll;			//Serialized, it's the parent of towns assigned from prefab

	public string townsPath = "/map/scroll/mapa";
	public string townsParent = "towns";
	public string[] GetTownNames() {
		return new string[] {
			"Ragu Dos",
			"Naru Sen",
			"Zin Ta Ka",
			"Miindor",
			"Falves",
			"Kaume",
			"Rogash",
			"Kastukir",
			"Avisun",
			"Spive",
			"Laera",
			"Siminne",
			"Zahtei",
			"Tarkur",
			"Hiticor",
			"Bealash",
			"Shamogesh",
			"Xireta",
			"Volldis",
			"Ladema",
			"Rabacta",
			"Murrevorra",
			"Lackov",
			"Avosora",
			"Losidofa",
			"Ney Blov",
			"Kabe",
			"Hagnyi",
			"Skilendan",
			"Zanndar",
			"Ikkelinn",
			"Ordom",
			"Badembo"
		};
	}
	
	/// <summary>
	/// Returns town names, and thier path positions.
	/// Members for each town desription:{ ID, "Type", "Object name", NormalizedPosX, NormalizedPosY, "Name-for-description" }
	/// </summary>
	/// <returns>Descriptions.</returns>
	public static string[,] GetTownsDescription(out int townCount) {
		// Kept equal to the 33 rows below, TN_0 to TN_32; adding or removing a row needs this
		// count changed too.
		townCount = 33;
		
		return new string[,] {
			{"TN_0", "mine", "miasto1", "0.28", "1.879", "TD_0"},
			{"TN_1", "mine", "miasto1", "0.709", "1.896", "TD_1"},
			{"TN_2", "town", "miasto1", "0.123", "1.669", "TD_2"},
			{"TN_3", "vill", "wioska1", "0.452", "1.626", "TD_3"},
			{"TN_4", "vill", "wioska2", "0.879", "1.729", "TD_4"},
			{"TN_5", "vill", "wioska3", "1.156", "1.859", "TD_5"},
			{"TN_6", "town", "miasto2", "1.37", "1.755", "TD_6"},
			{"TN_7", "vill", "wioska4", "0.356", "1.255", "TD_7"},
			{"TN_8", "vill", "wioska5", "0.208", "1.103", "TD_8"},
			{"TN_9", "town", "miasto3", "0.12", "0.789", "TD_9"},
			{"TN_10", "vill", "wioska6", "0.095", "0.345", "TD_10"},
			{"TN_11", "vill", "wioska7", "0.27", "0.535", "TD_11"},
			{"TN_12", "ruins", "miasto1", "0.4", "0.764", "TD_12"},
			{"TN_13", "vill", "wioska9", "0.423", "1.02", "TD_13"},
			{"TN_14", "town", "miasto4", "0.605", "1.258", "TD_14"},
			{"TN_15", "port", "port1", "0.589", "0.764", "TD_15"},
			{"TN_16", "vill", "wioska14_latarnia", "0.722", "0.486", "TD_16"},
			{"TN_17", "town", "miasto5", "0.934", "0.667", "TD_17"},
			{"TN_18", "vill", "wioska10", "0.832", "0.952", "TD_18"},
			{"TN_19", "vill", "wioska11", "0.936", "1.147", "TD_19"},
			{"TN_20", "vill", "wioska12", "1.106", "1.469", "TD_20"},
			{"TN_21", "port", "port2", "1.375", "1.264", "TD_21"},
			{"TN_22", "town", "miasto6", "1.226", "0.943", "TD_22"},
			{"TN_23", "vill", "wioska13", "1.451", "0.814", "TD_23"},
			{"TN_24", "town", "miasto7", "1.548", "0.523", "TD_24"},
			{"TN_25", "ruins", "miasto1", "1.854", "0.641", "TD_25"},
			{"TN_26", "vill", "wioska8", "1.424", "0.419", "TD_26"},
			{"TN_27", "vill", "wioska14", "1.609", "0.223", "TD_27"},
			{"TN_28", "port", "port3", "1.392", "0.173", "TD_28"},
			{"TN_29", "port", "port4", "0.524", "0.206", "TD_29"},
			{"TN_30", "ruins", "miasto1", "0.782", "0.133", "TD_30"},
			{"TN_31", "ruins", "miasto1", "1.822", "1.650", "TD_31"},
			{"TN_32", "port", "port5", "1.812", "1.402", "TD_32"}
		};
	}
	
	/// <summary>
	/// UpdateGUI and SetFlag treat index i as town ID i, while Button_Destination and
	/// SetButtonsState read the ID from the GameObject name, so each button's name must be its
	/// index.
	/// </summary>
	public Button[] Buttons;		//Serialized; Assigned from code by scripted font
	public GameObject mapWater;
	
	protected int targetTownId = 0;
	
	public Camera cam;
	
	/// <summary>
	/// Pan limits for the scroll's local position; currentPos and the scroll are clamped into them
	/// on every write.
	/// </summary>
	protected Vector2 minBkgPos;
	protected Vector2 maxBkgPos;
	
	public int TargetTownId {
		get {
			return targetTownId;
		}
	}
	
	/// <summary>
	/// When true, Show moves currentPos onto the current town and Activate places the scroll there
	/// at once; Activate then clears it.
	/// </summary>
	[System.NonSerialized]
	public bool nextShowSmooth = false;
	
	private List<Button> activeBtns;

	
	/// <summary>
	/// A clamped scroll position for each button that brings it half a screen width and height in
	/// from the scroll parent's origin; UpdateGUI and Show copy the current town's entry into
	/// currentPos.
	/// </summary>
	protected Vector2[] centerPoints;
	
	private Vector2 currentPos;
	
	private Vector2 speed;

	public BroadcastCollider mapBkgCollider;
	public TraderGame traderGameCtrl;
	
	/// <summary>
	/// ctrl must be a TraderGame, or the as-cast leaves traderGameCtrl null for Activate and Show.
	/// Each call subscribes the collider handlers again, so repeated calls would handle every event
	/// more than once.
	/// </summary>
	public void Initialize(IDialogController ctrl) {
		if(cam == null) {
			cam = Camera.main;
		}

		traderGameCtrl = ctrl as TraderGame;
		
		Bounds bkgSize = bkg.GetComponent<MeshFilter>().sharedMesh.bounds;
				
		Vector3 lowestBackgroundPoint = scroll.transform.InverseTransformPoint(bkgSize.min);
		Vector3 highestBackgroundPoint = scroll.transform.InverseTransformPoint(bkgSize.max);
		
		float halfWidth = cam.aspect * cam.orthographicSize; 
		
		maxBkgPos = new Vector2(-0.1f, -0.1f);
		// Example: a 20 by 15 background, halfWidth 8, orthographicSize 5 and the map at local
		// (0,0) give minBkgPos (-11.9, -9.9), so scroll x ranges from -11.9 to -0.1.
		minBkgPos = new Vector2(-bkgSize.size.x + halfWidth - this.transform.localPosition.x + 0.1f, -bkgSize.size.y 
													+ cam.orthographicSize - this.transform.localPosition.y + 0.1f);
		
		currentPos = new Vector2(0f, 0f);


		activeBtns = new List<Button>();
		centerPoints = new Vector2[Buttons.Length];
		for(int i = 0; i < centerPoints.Length; ++i) {
			Buttons[i].SetMessagesReceiver(this);
			Vector3 targetPos = scroll.transform.InverseTransformPoint(Buttons[i].transform.position);
			

			// Example: a button at scroll x 3 with halfWidth 8 gives -3 + 8 = 5, which the clamp
			// turns into -0.1, so towns near the edge center only as far as the limits allow.
			centerPoints[i].x = Mathf.Clamp(-targetPos.x + cam.orthographicSize * cam.aspect, minBkgPos.x, maxBkgPos.x);
			centerPoints[i].y = Mathf.Clamp(-targetPos.y + cam.orthographicSize, minBkgPos.y, maxBkgPos.y);
		}

		mapBkgCollider.Input += new BroadcastCollider.InputEventHandler(mapBkgCollider_Input);
		mapBkgCollider.DragInput += new BroadcastCollider.DragInputEventHandler(mapBkgCollider_DragInput);

		scroll.SetActive(false);
	}

	/// <summary>
	/// Drag state shared by both handlers and Update: dragging picks the easing rate, and
	/// frameDelta and inertia feed the fling on release.
	/// </summary>
	bool			dragging = false;
	Vector3			startPos, startDragPos, dragPos, dragDelta, prevPos, frameDelta;
	float			inertia;
	int				overrideID;

	void mapBkgCollider_Input(InputPhase inputPhase, BroadcastCollider broadcastCollider) {
		if(!isActive) {
			return;
		}

		switch(inputPhase) {
			case InputPhase.InputBegan:
			
				inertia = 0f;
				break;
				
			case InputPhase.InputEnded:
				if(dragging) {	
					Vector2 deltaVec = frameDelta;
						 
					// Only a quick release flings: currentPos moves inertia units along the last
					// frame's motion, e.g. frameDelta (0.2, 0) with inertia 0.8 adds 0.8 to x
					// before clamping.
					if(inertia > 0.3f) {
						currentPos = currentPos + deltaVec.normalized * inertia * 1f;
					
						currentPos.x = Mathf.Clamp(currentPos.x, minBkgPos.x, maxBkgPos.x);
						currentPos.y = Mathf.Clamp(currentPos.y, minBkgPos.y, maxBkgPos.y);
					}
				
				
					dragging = false;
				}
				break;
		}
	}

	void mapBkgCollider_DragInput(Vector3 position) {
		if(!isActive) {
			return;
		}

		if(!dragging) {
			// Starting from the scroll's real position rather than the old target keeps the map
			// from jumping when a drag begins mid-ease; dragDelta is then measured from this first
			// sample.
			currentPos = scroll.transform.localPosition;
			startDragPos = position;
			prevPos = position;
			startPos = currentPos;
			dragging = true;
		}
		dragPos = position;
		dragDelta = dragPos - startDragPos;
		frameDelta = position - prevPos;
		prevPos = position;
		
		// Inertia eases toward eight times this frame's motion: at 60 fps t is about 0.33, so a
		// steady 0.1 per frame lifts it from 0 to 0.27, then 0.44, approaching 0.8.
		inertia = Mathf.Lerp(inertia, frameDelta.magnitude * 8f, Time.deltaTime * 20f);
		currentPos = startPos + dragDelta;

		currentPos.x = Mathf.Clamp(currentPos.x, minBkgPos.x, maxBkgPos.x);
		currentPos.y = Mathf.Clamp(currentPos.y, minBkgPos.y, maxBkgPos.y);
	}

	/// <summary>
	/// Updates GUI state.
	/// </summary>
	public void UpdateGUI() {
		// The current place ID indexes Buttons and centerPoints directly, so it must be below the
		// button count.
		int townIndex = TraderManager.Instance.CurrentPlace.ID;
		Vector4 btnNormalColor = Color.white;
		Vector4 activeBtnNormalColor = Color.green;

		Vector4 currentPlaceColor = Color.red;
		SetFlag(townIndex);
		
		List<Connection> destinations = TraderManager.Instance.CurrentPlaceConnections;

		activeBtns.Clear();
		for(int i = 0; i < Buttons.Length; i++) {
			bool isActive = false;

			for(int c = 0; c < destinations.Count; c++) {
				if(destinations[c].targetID == i) {
					isActive = true;
					break;
				}
			}

			Buttons[i].objs[0].renderer.enabled = isActive;

			Buttons[i].SetEnable(isActive);
			if(isActive) {
				Buttons[i].SetNormalFocusColor(ref activeBtnNormalColor);
				activeBtns.Add(Buttons[i]);
			}
			else {
				Buttons[i].SetNormalFocusColor(ref btnNormalColor);
			}
		}

		// The current town is added last and stays pressable and red but without highlight, so
		// pressing it returns to the town dialog through Button_Destination.
		activeBtns.Add(Buttons[townIndex]);
		Buttons[townIndex].SetEnable(true);
		Buttons[townIndex].SetNormalFocusColor(ref currentPlaceColor);
		Buttons[townIndex].objs[0].renderer.enabled = false;

		currentPos.x = centerPoints[townIndex].x;
		currentPos.y = centerPoints[townIndex].y;
	}

	/// <summary>
	/// Sets flag to targetTown.
	/// </summary>
	/// <param name="townId">Target town index.</param>
	public void SetFlag(int townId) {
		flag.transform.parent = Buttons[townId].transform;
		flag.transform.localPosition = Vector3.zero;
		
		Buttons[TraderManager.Instance.CurrentPlace.ID].objs[0].renderer.enabled = false;
	}
	
	public void Activate() {
		isActive = true;
		speed = Vector2.zero;
		
		// if new dialog will be visible, update position smootly
		if(nextShowSmooth) {
			// The scroll jumps straight to the clamped target, leaving Update nothing to animate;
			// it lands on the current town only if Show ran first with the flag still set.
			Vector3 scrollPos = scroll.transform.localPosition;
			scrollPos.x = Mathf.Clamp(currentPos.x, minBkgPos.x, maxBkgPos.x);
			scrollPos.y = Mathf.Clamp(currentPos.y, minBkgPos.y, maxBkgPos.y);
			scroll.transform.localPosition = scrollPos;
		}
		
		nextShowSmooth = false;

		// The map tutorial is offered only when the map is opened from the town.
		bool showMapTutorial = traderGameCtrl.LastDialog == (int)GameDialogs.Town;

		// Display tutorials.
		if(showMapTutorial && !TraderManager.Instance.IsTutorialFinished(Tutorials.Map)) {
			// Marked finished before the popup opens, so later openings from the town skip this
			// branch.
			TraderManager.Instance.SetTutorialFinished(Tutorials.Map);
			TutorialPopup popup = traderGameCtrl.GetDialog<TutorialPopup>((int)GameDialogs.TutorialPopup);
			popup.Setup((int)GameDialogs.Map, Tutorials.Map);
			traderGameCtrl.SetDialog((int)GameDialogs.TutorialPopup);

			SetButtonsState(false);
			return;
		}

	}
	
	public void Show() {
		scroll.SetActive(true);

		if(nextShowSmooth) {
			currentPos.x = centerPoints[TraderManager.Instance.CurrentPlace.ID].x;
			currentPos.y = centerPoints[TraderManager.Instance.CurrentPlace.ID].y;
		}
		
		gameObject.SetActiveRecursively(true);
		EnableButtons();
		traderGameCtrl.EnableBackround(false);
		traderGameCtrl.EnableTilebar(false);
		traderGameCtrl.OnDialogBecameVisible(this);
	}
	
	public void DisableButtons() {
		SetButtonsState(false);
	}
	
	public void EnableButtons() {
		SetButtonsState(true);
	}

	public void SetButtonsState(bool state) {
		if(activeBtns == null) {
			return;
		}
		// Names are compared as strings with the current ID: with ID 5, the button named "5" is
		// enabled but never highlighted.
		string ctid = TraderManager.Instance.CurrentPlace.ID.ToString();
		for(int i = 0; i < activeBtns.Count; i++) {
			bool highlight = state && ctid != activeBtns[i].gameObject.name;
			activeBtns[i].objs[0].renderer.enabled = highlight;
			activeBtns[i].SetEnable(state);
			if(highlight) {
				// Rewind, Play and Sample restart the highlight animation and apply its first
				// frame at once, instead of showing the old pose for a frame.
				activeBtns[i].objs[0].animation.Rewind();
				activeBtns[i].objs[0].animation.Play();
				activeBtns[i].objs[0].animation.Sample();
			}
			else {
				activeBtns[i].objs[0].animation.Stop();
			}
		}
		
	}

	void Update() {
		Vector3 tmp = scroll.transform.localPosition;
		float newx, newy;
		float lineSpeed = 12f;
		if(dragging) {
			lineSpeed = 30f;
		}
		else {
			lineSpeed = 10f;
		}
		// Each frame covers deltaTime times the rate of the remaining distance: at 60 fps about
		// half while dragging and a sixth otherwise. Lerp clamps t at 1, so a drag below 30 fps
		// snaps to the target.
		newx = Mathf.Lerp(scroll.transform.localPosition.x, Mathf.Clamp(currentPos.x, minBkgPos.x, maxBkgPos.x), Time.deltaTime * lineSpeed);
		newy = Mathf.Lerp(scroll.transform.localPosition.y, Mathf.Clamp(currentPos.y, minBkgPos.y, maxBkgPos.y), Time.deltaTime * lineSpeed);

		tmp.x = newx;
		tmp.y = newy;
		
		scroll.transform.localPosition = tmp;

	}

	#region IButton Members

	public void OnFocusOn(ButtonBase button) {
	}

	public void OnFocusOff(ButtonBase button) {
	}

	/// <summary>
	/// Button press, release and drag go to the background handlers, so a gesture starting on a
	/// town still pans and flings the map.
	/// </summary>
	public void OnBegin(ButtonBase button) {
		mapBkgCollider_Input(InputPhase.InputBegan, button.broadcast);
	}

	public void OnEnded(ButtonBase button) {
		mapBkgCollider_Input(InputPhase.InputEnded, button.broadcast);
	}

	public void OnDrag(Vector3 position, ButtonBase button) {
		mapBkgCollider_DragInput(position);
	}

	public float minDragLength = 0.2f;
	public float MinimumDragLength {
		get {
			return minDragLength;
		}
	}

	#endregion

	#region IButton and IDialog Members

	/// <summary>
	/// The pressed button's name is parsed as the town ID, which is exposed through TargetTownId; a
	/// non-numeric name ends the press. The current town returns to the town dialog, and any other
	/// town disables the buttons and opens the travel popup.
	/// </summary>
	public void Button_Destination(ButtonBase source) {
		targetTownId = -1;
		if(!int.TryParse(source.gameObject.name, out targetTownId)) {
			return;
		}

		if(targetTownId == TraderManager.Instance.CurrentPlace.ID) {
			traderGameCtrl.SetDialog((int)GameDialogs.Town);
		}
		else {
			DisableButtons();
			traderGameCtrl.SetDialog((int)GameDialogs.TravelPopup);
		}
	}
	
	/// <summary>
	/// source is never read, which lets OnEscapeKeyDown pass null.
	/// </summary>
	public void Button_Back(ButtonBase source) {
		BelvilorSoundSystem.Instance.PlaySfx(SFX.MapClose, false);
		// When opened from the intro the map object stays active; in every case it returns to the
		// town.
		if(traderGameCtrl.CurrentDialog != (int)GameDialogs.None) {
			ObjectManager.Instance.backgroundMoving = false;
			this.gameObject.SetActive(false);
		}
		
		traderGameCtrl.SetDialog((int)GameDialogs.Town);
	}

	private bool isActive = true;
	/// <summary>
	/// Deactivates this Dialog.
	/// </summary>
	public void Deactivate() {
		isActive = false;
	}
	
	public void Hide() {
		gameObject.SetActiveRecursively(false);
		traderGameCtrl.OnDialogBecameInvisible(this);
	}

	#endregion

	#region IDialog Members


	public bool IsPopup() {
		return false;
	}

	#endregion

	#region IDialog Members


	public void OnLeave() {
	}

	#endregion

	#region IDialog Members


	public void OnPlaceChange() {
	}

	#endregion

	#region IDialog Members


	public void OnEscapeKeyDown() {
		Button_Back(null);
	}

	#endregion
}
