/*
 * Pairs a camera with its per-layer settings for the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class CameraData
{
	public Camera camera;
	public LayerData[] layerData;

}
