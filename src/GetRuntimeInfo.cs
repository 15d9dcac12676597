using UnityEngine;

/// <summary>
/// Pressing 1 logs the projection matrix of the assigned camera, or of the main camera when none is
/// set.
/// </summary>
public class GetRuntimeInfo : MonoBehaviour {
	public Camera cam;

	// Use this for initialization
	void Start () {
		if (cam == null)
		{	
			// Camera.main is null when no enabled camera is tagged MainCamera, and then a later
			// dump would throw.
			cam = Camera.main;		
		}		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			DumpMatrixes();
		}				
	}
	 
	void DumpMatrixes() 
	{
		Debug.Log(cam.projectionMatrix);
	}
}
