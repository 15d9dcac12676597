using UnityEngine;

/// <summary>
/// Keeps the input cameras of the scene: the TraceCollider's camera takes the GUI buttons, and each
/// camera added sends its taps through the TraceCollider to the BroadcastColliders it sees.
/// </summary>
public class ObjectManager {
	private static ObjectManager instance;

	public static ObjectManager Instance {
		get {
			if (instance == null) {
				instance = new ObjectManager();
			}
			return instance;
		}
	}

	public Camera ButtonsCamera;
	public bool backgroundMoving;
	private Rect[] layerClips = new Rect[32];

	/// <summary>
	/// Starts a scene's input afresh: no camera takes taps until it is added.
	/// </summary>
	public void InitButtons() {
		TraceCollider tc = TraceCollider.Instance;
		ButtonsCamera = tc.camera;
		tc.cameras = new CameraData[0];
	}

	public void AddCamera(Camera camera) {
		TraceCollider tc = TraceCollider.Instance;
		for (int i = 0; i < tc.cameras.Length; i++) {
			if (tc.cameras[i].camera == camera) {
				return;
			}
		}
		CameraData data = new CameraData();
		data.camera = camera;
		data.layerData = new LayerData[] { new LayerData() };
		data.layerData[0].layerMask = camera.cullingMask;
		// A negative distance is widened by InitCameras to the camera's whole clip range.
		data.layerData[0].distance = -1;

		CameraData[] cameras = new CameraData[tc.cameras.Length + 1];
		tc.cameras.CopyTo(cameras, 0);
		cameras[tc.cameras.Length] = data;
		tc.cameras = cameras;
		tc.InitCameras(cameras);
	}

	/// <summary>
	/// Keeps the screen rect that a layer is drawn in.
	/// </summary>
	public void SetLayerClip(int layer, Rect rect) {
		layerClips[layer] = rect;
	}
}
