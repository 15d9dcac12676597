/*
 * A layer mask with a distance that is infinite unless set.
 */
using UnityEngine;

[System.Serializable]
public class LayerData
{
	public LayerMask layerMask;
	public float distance = float.PositiveInfinity;
}
