/*
 * Holds an inspector-assigned array of point transforms; has no behaviour of its own.
 */
using UnityEngine;

public class PolygonCollider : MonoBehaviour {
	public Transform[] points;
}
