using UnityEngine;

/// <summary>
/// The market's own camera: it joins the input cameras once the game has started them afresh, so
/// that taps reach the market's buttons through it.
/// </summary>
public class MarketCamera : MonoBehaviour {
	void Start() {
		ObjectManager.Instance.AddCamera(camera);
	}
}
