/*
 * Component holding subtitle text assets, sprite texts and a camera.
 */
using UnityEngine;

public class Subtitles : MonoBehaviour {

	public TextAsset[] subtitles;
	public SpriteText[] texts;
	
	public Camera cam;
}
