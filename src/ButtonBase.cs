using System.Reflection;
using UnityEngine;

/// <summary>
/// A touchable object: it listens to the BroadcastCollider on its object, hands focus, begin, end
/// and drag on to its receiver, and calls its handler when a press ends on it without a drag.
/// </summary>
public class ButtonBase : MonoBehaviour {
	public BroadcastCollider broadcast;
	/// <summary>
	/// Name of the handler a tap calls, and the script that holds it; when no script is set, the
	/// nearest one up the tree that has a method of that name.
	/// </summary>
	public string method;
	public MonoBehaviour target;

	protected ButtonClickedEventHandler clicked;
	private IButton receiver;
	private int pointers = 0;
	private bool dragging = false;
	private bool dragStarted = false;
	private Vector3 dragStart;

	protected virtual void Awake() {
		if (broadcast == null) {
			broadcast = GetComponent<BroadcastCollider>();
		}
		broadcast.Input += new BroadcastCollider.InputEventHandler(OnInput);
		broadcast.DragInput += new BroadcastCollider.DragInputEventHandler(OnDragInput);
		BroadcastColliderManager.Instance.AddBroadcastCollider(broadcast);

		if (!string.IsNullOrEmpty(method)) {
			BindHandler();
		}
	}

	private void BindHandler() {
		Transform t = transform;
		while (t != null) {
			MonoBehaviour[] scripts = target != null ? new MonoBehaviour[] { target } : t.GetComponents<MonoBehaviour>();
			for (int i = 0; i < scripts.Length; i++) {
				MethodInfo mi = scripts[i].GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (mi != null && mi.GetParameters().Length == 1 && mi.GetParameters()[0].ParameterType.IsAssignableFrom(GetType())) {
					MonoBehaviour receiverScript = scripts[i];
					clicked = delegate(ButtonBase source) { mi.Invoke(receiverScript, new object[] { source }); };
					return;
				}
			}
			t = target != null ? null : t.parent;
		}
		Debug.LogError("No handler " + method + " for button " + name);
	}

	public void SetMessagesReceiver(IButton receiver) {
		this.receiver = receiver;
	}

	public virtual void SetEnable(bool state) {
		if (broadcast == null) {
			broadcast = GetComponent<BroadcastCollider>();
		}
		broadcast.EnableColliders(state);
	}

	private void OnInput(InputPhase phase, BroadcastCollider source) {
		switch (phase) {
		case InputPhase.InputBegan:
			pointers++;
			dragging = false;
			dragStarted = false;
			OnBegin();
			if (receiver != null) receiver.OnBegin(this);
			break;
		case InputPhase.InputFocusOn:
		case InputPhase.FocusOn:
			if (phase == InputPhase.InputFocusOn) pointers++;
			if (receiver != null) receiver.OnFocusOn(this);
			break;
		case InputPhase.InputFocusOff:
		case InputPhase.FocusOff:
			pointers = System.Math.Max(0, pointers - 1);
			if (receiver != null) receiver.OnFocusOff(this);
			break;
		case InputPhase.InputEnded:
			pointers = System.Math.Max(0, pointers - 1);
			OnEnded();
			if (receiver != null) receiver.OnEnded(this);
			// Several fingers on one button make one tap, when the last of them is lifted.
			if (pointers == 0 && !dragging && clicked != null) {
				clicked(this);
			}
			break;
		}
	}

	private void OnDragInput(Vector3 position) {
		if (!dragStarted) {
			dragStart = position;
			dragStarted = true;
		}
		if (!dragging) {
			float minimum = receiver != null ? receiver.MinimumDragLength : 0;
			dragging = (position - dragStart).magnitude > minimum;
		}
		OnDrag(position);
		// The receiver hears of the press moving only once it is a drag, so a tap stays a tap.
		if (receiver != null && dragging) receiver.OnDrag(position, this);
	}

	protected virtual void OnBegin() {
	}

	protected virtual void OnEnded() {
	}

	protected virtual void OnDrag(Vector3 position) {
	}
}
