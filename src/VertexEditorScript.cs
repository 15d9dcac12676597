/*
 * Empty component with no fields and no behaviour, so attaching it does nothing.
 */
using UnityEngine;

public class VertexEditorScript : MonoBehaviour {
}
