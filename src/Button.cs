using UnityEngine;

/// <summary>
/// A button with a label, a background sprite and extra objects (highlights); its colour in the
/// normal state and its idle animation are set by the dialogs.
/// </summary>
public class Button : ButtonBase {
	public SpriteText text;
	public GameObject bkg;
	public GameObject[] objs;

	private Vector4 normalColor = Color.white;

	public void SetNormalFocusColor(ref Vector4 color) {
		normalColor = color;
		if (renderer != null) {
			renderer.material.color = normalColor;
		}
	}

	/// <summary>
	/// Plays the idle animation; an offset one starts half way through, so neighbours move apart.
	/// </summary>
	public void PlayRandomAnimation(bool offset) {
		if (animation == null || animation.clip == null) {
			return;
		}
		animation.Play();
		if (offset) {
			animation[animation.clip.name].normalizedTime = 0.5f;
		}
	}

	public void SetLocalPosition_XOffset(float x) {
		Vector3 pos = transform.localPosition;
		pos.x = x;
		transform.localPosition = pos;
	}
}
