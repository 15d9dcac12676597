using UnityEngine;

/// <summary>
/// Its Start and Update are empty, so it adds no behaviour.
/// </summary>
public class Scroll : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
