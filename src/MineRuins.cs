/*
 * Holds inspector-assigned button and scenery arrays; has no behaviour of its own.
 */
using UnityEngine;

public class MineRuins : MonoBehaviour {
	public Button[] buttons;
	public GameObject[] scenography;
}
