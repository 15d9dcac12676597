// Stand-in for the Unity engine: Input and Touch, fed by the host for the coming Step.
using System.Collections.Generic;

namespace UnityEngine;

public struct Touch
{
	int m_FingerId, m_TapCount;
	Vector2 m_Position;
	TouchPhase m_Phase;

	public Touch(int fingerId, Vector2 position, TouchPhase phase)
	{
		m_FingerId = fingerId;
		m_Position = position;
		m_Phase = phase;
		m_TapCount = 1;
	}

	public int fingerId { get { return m_FingerId; } }
	public Vector2 position { get { return m_Position; } }
	public TouchPhase phase { get { return m_Phase; } }
	public int tapCount { get { return m_TapCount; } }
}

public static class Input
{
	static Touch[] nextTouches = new Touch[0], frameTouches = new Touch[0];
	static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

	// Kept as set; touches are not turned into mouse events here.
	public static bool simulateMouseWithTouches { get; set; } = true;

	// The touches of the next Step only.
	public static void SetTouches(params Touch[] touches) { nextTouches = (Touch[])touches.Clone(); }

	// GetKeyDown/GetKey during the next Step, GetKeyUp during the Step after.
	public static void PressKey(KeyCode key) { nextKeys.Add(key); }

	internal static void BeginFrame()
	{
		frameTouches = nextTouches;
		nextTouches = new Touch[0];
		keysUp = keysDown;
		keysDown = nextKeys;
		nextKeys = new HashSet<KeyCode>();
	}

	internal static void EndFrame() { frameTouches = new Touch[0]; }

	internal static void Reset()
	{
		nextTouches = frameTouches = new Touch[0];
		nextKeys = new HashSet<KeyCode>();
		keysDown = new HashSet<KeyCode>();
		keysUp = new HashSet<KeyCode>();
	}

	public static int touchCount { get { return frameTouches.Length; } }
	public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
	public static Touch GetTouch(int index) { return frameTouches[index]; }

	public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
	public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	public static bool anyKeyDown { get { return keysDown.Count > 0; } }

	// No mouse here: the host feeds touches.
	public static Vector3 mousePosition { get { return Vector3.zero; } }
	public static bool GetMouseButton(int button) { return false; }
	public static bool GetMouseButtonDown(int button) { return false; }
	public static bool GetMouseButtonUp(int button) { return false; }
}
