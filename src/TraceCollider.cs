/*
 * Turns touch and mouse input into input phases on BroadcastCollider components once per
 * LateUpdate. A screen point is raycast through the configured cameras and their layers, and the
 * first hit carrying a BroadcastCollider wins. Two dictionaries keyed by finger ID, or by
 * mouseButtonID for the mouse, hold the state: collidersById remembers the collider a press began
 * on, and detectedColliderDict holds the collider that currently has focus. A press records both,
 * movement either forwards a drag or moves focus, and a release sends InputEnded or FocusOff and
 * clears the entries. Touches are read first; the mouse path runs only when no touch is present
 * and MouseEmulation is on, which Start switches off.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraceCollider : MonoBehaviour {
	private Ray ray;
	private RaycastHit raycastHit;
	private BroadcastCollider detectedCollider = null;
	public Dictionary<int, BroadcastCollider> detectedColliderDict;
	[HideInInspector]
	public bool MouseEmulation = true;
	public bool MouseButtonPressedFocus = true;
	public bool MouseButtonReleasedFocus = true;
	public bool TouchEmulation = true;
	/// <summary>
	/// Touches are read while their index is at most this value, so the default 5 handles indices 0
	/// to 5, six touches in all.
	/// </summary>
	public int IncludedTouchCount = 5;
	public bool TouchFoucs = true;
	public bool StationaryDrag = false;
	public CameraData[] cameras;

	/// <summary>
	/// Shared empty array whose identity marks input as disabled; DisableInput and IsDisabled
	/// compare references, so a newly made empty array would not count as disabled.
	/// </summary>
	public static CameraData[] NullCameraData = new CameraData[0];

	private static TraceCollider instance = null;
	private static InputType detectedInputDevice = InputType.None;
	/// <summary>
	/// Found by a scene search on first use and cached; stays null while no TraceCollider exists.
	/// </summary>
	public static TraceCollider Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(TraceCollider)) as TraceCollider;
			}
			return instance;
		}
	}


	public RaycastHit Hit {
		get {
			return raycastHit;
		}
	}

	public readonly int mouseButtonID = 10;
	public int UsedMouseButtonNumber = 0;

	private int touchID = -1;
	private float lastTime = 0;
	/// <summary>
	/// A second press counts as a double click when it lands under one pixel (squared distance
	/// below 1) from the previous press and less than 0.3 seconds after it.
	/// </summary>
	public static readonly float DoubleClickSqrDistance = 1;
	public static readonly float DoubleClickMaximumInterval = 0.3f;
	private Vector3 lastPosition = Vector3.zero;
	private bool isDoubleClick = false;
	[System.NonSerialized]
	public Vector3 lastTouchPos = Vector3.zero;

	private Touch touch;

	/// <summary>
	/// Collider each press began on, by input ID; a press that hits nothing sets an existing entry
	/// to null, which no later collider can match.
	/// </summary>
	private Dictionary<int, BroadcastCollider> collidersById = new Dictionary<int, BroadcastCollider>();

	public enum RaycastResult {
		BroadcastColliderDetected, NothingDetected, OtherColliderDetected
	}
	void Awake () {
		// Stops Unity from also reporting touches as mouse button 0, which the mouse path would
		// otherwise handle as a second input.
		Input.simulateMouseWithTouches = false;
	}
	// Use this for initialization
	void Start () {
		CheckAllValues();
	}

	/// <summary>
	/// A negative layer distance means the camera's whole clip range: near 0.3 and far 1000 give
	/// 999.7. The arrays passed in are changed in place, and cameras itself is not assigned.
	/// </summary>
	public void InitCameras(CameraData[] cameraData) {
		for(int i = 0; i < cameraData.Length; i++) {
			for(int j = 0; j < cameraData[i].layerData.Length; j++) {
				if(cameraData[i].layerData[j].distance < 0) {
					cameraData[i].layerData[j].distance = cameraData[i].camera.farClipPlane - cameraData[i].camera.nearClipPlane;
				}
			}
		}
	}

	private void CheckAllValues () {
		detectedInputDevice = InputType.None;

		if(cameras == null) {
			cameras = NullCameraData;
		}
		
		if(detectedColliderDict == null) {
			detectedColliderDict = new Dictionary<int, BroadcastCollider>();
		}

	
		// detectedInputDevice is forced to Touch just before the switch, so the Touch case always
		// runs and the result is mouse off, touch on.
		MouseEmulation = false;
		TouchEmulation = true;
		
		detectedInputDevice = InputType.Touch;
		
		switch(detectedInputDevice) {
		case InputType.Mouse:
			MouseEmulation = true;
			TouchEmulation = false;
			break;
		case InputType.Touch:
			MouseEmulation = false;
			TouchEmulation = true;
			break;
		case InputType.TouchScript:
			MouseEmulation = false;
			TouchEmulation = false;
			break;
		case InputType.TouchMouse:
			MouseEmulation = true;
			TouchEmulation = true;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Cameras are tried in array order and, within one camera, its layers in order; a hit without
	/// a BroadcastCollider sets detectedCollider to null and the search goes on. On success
	/// detectedCollider and Hit hold the winner, and only BroadcastColliderDetected or
	/// NothingDetected is returned.
	/// </summary>
	private RaycastResult ScreenPointToRay(Vector3 point) {
		if(cameras == null) {
			return RaycastResult.NothingDetected;
		}
		
		for(int i = 0 ; i < cameras.Length; i++){
			ray = cameras[i].camera.ScreenPointToRay(point);
			for(int j = 0 ; j < cameras[i].layerData.Length; j++){
				if(Physics.Raycast(ray.origin, ray.direction, out raycastHit, cameras[i].layerData[j].distance, cameras[i].layerData[j].layerMask.value)) {
					if((detectedCollider = raycastHit.collider.GetComponent(typeof(BroadcastCollider)) as BroadcastCollider) != null ) {
						return RaycastResult.BroadcastColliderDetected;
					}
				}
			}
		}

		return  RaycastResult.NothingDetected;
	}
	/// <summary>
	/// Hands an active press from source to target under the same ID and double-click flag. The
	/// Remove empties the key, so target is added and gets InputBegan once SetInputType accepts.
	/// collidersById keeps the original collider, which EndedMonitor compares at release.
	/// </summary>
	public void TransferColliderID(BroadcastCollider source, BroadcastCollider target){
		int id = source.fingerId;
		detectedColliderDict.Remove(id);
		detectedCollider = target;
		InputType t = source.GetInputType();
		detectedCollider.fingerId = id;
		detectedCollider.isDoubleClick = isDoubleClick;

		if(detectedCollider.SetInputType(t)) {
			if(detectedColliderDict.ContainsKey(id)) {
				if(detectedColliderDict[id].FindInputPhase(InputPhase.FocusOn)) {
					detectedColliderDict[id] = detectedCollider ;
					detectedCollider.AddInputPhase(InputPhase.InputBegan, true);
				}
			}
			else {
				detectedColliderDict.Add(id, detectedCollider );
				detectedCollider.AddInputPhase(InputPhase.InputBegan, true);
			}
		}
	}

	/// <summary>
	/// A collider whose SetInputType rejects the input type is ignored, and both dictionaries stay
	/// unchanged.
	/// </summary>
	private void BeganMonitor(InputType inputType, Vector3 point, int inputID) {
		if(ScreenPointToRay(point) == RaycastResult.BroadcastColliderDetected) {
			detectedCollider.fingerId = inputID;
			detectedCollider.isDoubleClick = isDoubleClick;
			if(detectedCollider.SetInputType(inputType)) {
				if(collidersById.ContainsKey(inputID)) {
					collidersById[inputID] = detectedCollider;
				}
				else {
					collidersById.Add(inputID, detectedCollider);
				}

				// An existing holder, such as a hovered collider, is replaced only while it is in
				// FocusOn; otherwise it keeps focus and no InputBegan is sent.
				if(detectedColliderDict.ContainsKey(inputID)) {
					if(detectedColliderDict[inputID].FindInputPhase(InputPhase.FocusOn)) {
						detectedColliderDict[inputID] = detectedCollider ;
						detectedCollider.AddInputPhase(InputPhase.InputBegan, true);
					}
				}
				else {
					detectedColliderDict.Add(inputID, detectedCollider );
					detectedCollider.AddInputPhase(InputPhase.InputBegan, true);
				}
			}
		}
		else {
			if(collidersById.ContainsKey(inputID)) {
				collidersById[inputID] = null;
			}
		}

	}

	/// <summary>
	/// Both entries for the ID are removed, and the manager's colliders for this input type are
	/// cleared even when no entry existed. Example with non-drag colliders: a press on A and a
	/// release on B give A FocusOff, while a press and release on A give A InputEnded.
	/// </summary>
	private void EndedMonitor(InputType inputType, Vector3 point, int inputID) {
		if(detectedColliderDict.ContainsKey(inputID)) {
			// Ended only when the release ray lands on the collider the press began on; any other
			// release sends FocusOff. A dragged collider keeps the focus to the end.
			if(collidersById.ContainsKey(inputID) && (detectedColliderDict[inputID].Drag || ScreenPointToRay(point) == RaycastResult.BroadcastColliderDetected) && (collidersById[inputID] == detectedCollider)) {
				detectedColliderDict[inputID].AddInputPhase(InputPhase.InputEnded, true);
			}
			else {
				detectedColliderDict[inputID].AddInputPhase(InputPhase.FocusOff, true);
			}
			
			if(collidersById.ContainsKey(inputID)) {
				collidersById.Remove(inputID);
			}
			detectedColliderDict.Remove(inputID);
		}
		
		BroadcastColliderManager.Instance.ClearBroadcastColliders(inputType);
	}

	private void InputMoveMonitor(InputType inputType, Vector3 point, int inputID) {
		if(DragMonitor(point, inputID)) {
			return;
		}
		
		if(inputType == InputType.Mouse && !MouseButtonPressedFocus ||
			inputType == InputType.Touch && !TouchFoucs){
			return;
		}
		if(ScreenPointToRay(point) == RaycastResult.BroadcastColliderDetected) {
			if(detectedColliderDict.ContainsKey(inputID)) {
				// On moving onto a different focusable collider, the holder gets InputFocusOff. It
				// is swapped for the new collider, with InputFocusOn, only when the new one is
				// where the press began; otherwise the entry keeps the old holder.
				if(!detectedColliderDict[inputID].Equals(detectedCollider) && detectedCollider.InputFocus) {
					if(detectedCollider.SetInputType(inputType)) {
						if(collidersById.ContainsKey(inputID) && collidersById[inputID] == detectedCollider) {
							detectedColliderDict[inputID].AddInputPhase(InputPhase.InputFocusOff, true);
							detectedColliderDict[inputID]  = detectedCollider ;
							detectedColliderDict[inputID].AddInputPhase(InputPhase.InputFocusOn, true);
						}
						else {
							detectedColliderDict[inputID].AddInputPhase(InputPhase.InputFocusOff, true);
						}
					}
				}
			}else {
				// With no holder, for example after the pointer left every collider, returning
				// onto the pressed collider registers it again with InputFocusOn, and other
				// colliders get nothing.
				if(detectedCollider.InputFocus ) {
					if(detectedCollider.SetInputType(inputType)) {
						if(collidersById.ContainsKey(inputID) && collidersById[inputID] == detectedCollider) {
							detectedColliderDict.Add(inputID, detectedCollider );
							detectedColliderDict[inputID].AddInputPhase(InputPhase.InputFocusOn, true);
						}
					}
				}
			}
		}
		else {
			// Off every collider, a focusable holder gets InputFocusOff and its entry is removed,
			// so a release there finds no entry and EndedMonitor sends nothing.
			if(detectedColliderDict.ContainsKey(inputID)) {
				if(detectedColliderDict[inputID].InputFocus ) {
					if(detectedColliderDict[inputID].SetInputType(inputType)) {
						detectedColliderDict[inputID].AddInputPhase(InputPhase.InputFocusOff, true);
						detectedColliderDict.Remove(inputID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Mouse hover with no button held, keyed by mouseButtonID; it uses FocusOn, FocusOff and the
	/// NoInputFocus flag, apart from the pressed-pointer InputFocus phases.
	/// </summary>
	private void NoInputMoveMonitor() {
		if(!MouseButtonReleasedFocus) {
			return;
		}
		
		if(ScreenPointToRay(Input.mousePosition) == RaycastResult.BroadcastColliderDetected) {
			if(detectedColliderDict.ContainsKey(mouseButtonID)) {
				if(!detectedColliderDict[mouseButtonID].Equals(detectedCollider) && detectedCollider.NoInputFocus) {
					if(detectedCollider.SetInputType(InputType.Mouse)) {
						detectedColliderDict[mouseButtonID].AddInputPhase(InputPhase.FocusOff, true);
						detectedColliderDict[mouseButtonID] = detectedCollider;
						detectedColliderDict[mouseButtonID].AddInputPhase(InputPhase.FocusOn, true);
					}
				}
			}else {
				if(detectedCollider.NoInputFocus ) {
					if(detectedCollider.SetInputType(InputType.Mouse)) {
						detectedColliderDict.Add(mouseButtonID, detectedCollider );
						detectedColliderDict[mouseButtonID].AddInputPhase(InputPhase.FocusOn, true);
					}
				}
			}
		}
		else {
			if(collidersById.ContainsKey(mouseButtonID)) {
				collidersById.Remove(mouseButtonID);
			}
			
			if(detectedColliderDict.ContainsKey(mouseButtonID)) {
				if(detectedColliderDict[mouseButtonID].NoInputFocus ) {
					if(detectedColliderDict[mouseButtonID].SetInputType(InputType.Mouse)) {
						detectedColliderDict[mouseButtonID].AddInputPhase(InputPhase.FocusOff, true);
						detectedColliderDict.Remove(mouseButtonID);
					}
				}
			}
		}
	}

	/// <summary>
	/// Forwards the point to a Drag holder still in its InputBegan phase; returning true skips
	/// focus tracking for that frame.
	/// </summary>
	private bool DragMonitor(Vector3 point, int inputID) {
		if(detectedColliderDict.ContainsKey(inputID) && detectedColliderDict[inputID].FindInputPhase(InputPhase.InputBegan) && detectedColliderDict[inputID].Drag) {
			detectedColliderDict[inputID].OnDragInput(point);
			return true;
		}
		return false;
		
	}

	private void RaycastMouseMonitor() {
		if(!MouseEmulation) {
			return;
		}
		
		lastTouchPos = Input.mousePosition;
		
		if(Input.GetMouseButtonDown(UsedMouseButtonNumber)) {
			// Example: presses at 1.00 s and 1.25 s on the same pixel give 0.25 < 0.3, so the
			// second is a double click.
			isDoubleClick = ((lastPosition - Input.mousePosition).sqrMagnitude < DoubleClickSqrDistance) && ((Time.timeSinceLevelLoad - lastTime) < DoubleClickMaximumInterval);
			lastTime = Time.timeSinceLevelLoad;
			lastPosition = Input.mousePosition;
			
			BeganMonitor(InputType.Mouse, Input.mousePosition, mouseButtonID);
			InputMoveMonitor(InputType.Mouse, Input.mousePosition, mouseButtonID);
		}
		else if (Input.GetMouseButton(UsedMouseButtonNumber)) {
			InputMoveMonitor(InputType.Mouse, Input.mousePosition, mouseButtonID);
		}
		else if(Input.GetMouseButtonUp(UsedMouseButtonNumber)) {
			InputMoveMonitor(InputType.Mouse, Input.mousePosition, mouseButtonID);
			EndedMonitor(InputType.Mouse, Input.mousePosition, mouseButtonID);
		}
		else {
			NoInputMoveMonitor();
		}
	}

	private bool RaycastTouchMonitor() {
		if(!TouchEmulation) {
			return false;
		}
		
		// Any touch makes this return true, which skips the mouse path for the frame; Canceled is
		// ended like Ended, and a tapCount above 1 marks a double tap.
		if(Input.touchCount > 0) {
			for(int i = 0; i < Input.touchCount; i++){
				if(i > IncludedTouchCount) {
					break;
				}
				
				touch = Input.touches[i];
				lastTouchPos = touch.position;
				switch(touch.phase) {
				case TouchPhase.Began:
					isDoubleClick = touch.tapCount > 1;
					BeganMonitor(InputType.Touch, touch.position, touch.fingerId);
					InputMoveMonitor(InputType.Touch, touch.position, touch.fingerId);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					InputMoveMonitor(InputType.Touch, touch.position, touch.fingerId);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					InputMoveMonitor(InputType.Touch, touch.position, touch.fingerId);
					EndedMonitor(InputType.Touch, touch.position, touch.fingerId);
					break;
				default:
					break;
				}
			}
			return true;
		}

		return false;
	}

	private void ToggleEmulation() {
		if(MouseEmulation) {
			MouseEmulation = false;
			TouchEmulation = true;
		} else {
			MouseEmulation = true;
			TouchEmulation = false;
		}
	}

	private CameraData[] _saveCameraData = null;

	protected virtual void LateUpdate() {
		if(!RaycastTouchMonitor()) {
			RaycastMouseMonitor();
		}
	}
	
	/// <summary>
	/// Repeated calls keep the first saved set, because the empty array is never saved. Raycasts
	/// then find nothing, yet presses already in progress still reach EndedMonitor and DragMonitor
	/// through their dictionary entries.
	/// </summary>
	public void DisableInput() {
		if( cameras != NullCameraData ) {
			_saveCameraData = cameras;
		}
		
		cameras = NullCameraData;
	}

	/// <summary>
	/// Without an earlier DisableInput the saved set is null, so this call leaves the empty array
	/// in place and input stays disabled.
	/// </summary>
	public void EnableInput() {
		cameras = _saveCameraData;
		if( cameras == null ) {
			cameras = NullCameraData;
		}
	}

	public bool IsDisabled() {
		return cameras == NullCameraData;
	}

    public bool isLockTC() {
        return IsDisabled();
    }

    public void unlockTC() {
        EnableInput();
    }
}
