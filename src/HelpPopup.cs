using UnityEngine;

/// <summary>
/// Help text dialog. The scroll range, knob size and slider size are fitted to the clamp edges each
/// time it is shown.
/// </summary>
public class HelpPopup : MonoBehaviour, IDialog
{
	public TextScroller scroller;
	
	/// <summary>
	/// Insert in the editor all Buttons used in the
	/// <c>this.gameObject.GetComponentsInChildren&lt;Button&gt;()</c>
	/// sorting.
	/// </summary>
	public Button[] Buttons;
	public GameObject[] backgrounds;
	
	/// <summary>
	/// Insert in the editor the clamping edges used by the scroller component.
	/// </summary>
	/// <remarks>
	/// The smaller one must be in index zero. The bigger one in index one.
	/// </remarks>
	public GameObject[] clampEdges;

	public SpriteText text;

	protected IDialogController ctrl;

	#region IDialog implementation

	public void Initialize(IDialogController ctrl)
	{
		this.ctrl = ctrl;
		gameObject.SetActive(false);
	}

	public void Activate()
	{
	}

	public void Deactivate()
	{
		scroller.SetActiveState(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		ctrl.OnDialogBecameVisible(this);
		
		// Layout is prepared before scroller.Initialize so the scroller starts from the new
		// positions and sizes.
		PrepareScrollers();
		scroller.Initialize();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		ctrl.OnDialogBecameInvisible(this);
	}


	public void OnLeave()
	{
	}


	public void OnPlaceChange()
	{
	}

	#endregion


	#region IDialog Members

	public bool IsPopup() {
		return false;
	}
	
	public void OnEscapeKeyDown() {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
	#endregion
	
	private void PrepareScrollers()
	{
		scroller.Reset();

		// Set scrolling text position
		text.transform.localPosition = clampEdges[0].transform.localPosition;

		// The text lenth in Unity Units
		float textLength = text.PixelSize.y / text.getWorldUnitsPerScreenPixel();
		// The space between the clamp edges in Unity Units
		float clampLength = clampEdges[0].transform.localPosition.y - clampEdges[1].transform.localPosition.y;

		// Calculates the ending position for the text object
		float topClampY = clampEdges[0].transform.localPosition.y;
		float startTextY = text.transform.localPosition.y;
		// topClampY equals clampEdges[0].y, so the last term is zero and end = start + textLength
		// - clampLength. For example, 10 units of text in a 4-unit window scrolls 6 units.
		float endTextY = startTextY + textLength - clampLength + 2*(clampEdges[0].transform.localPosition.y - topClampY);

		// Prepare the knob object
		Transform knobTr = scroller.scrollKnob.transform;
		
		// Set the start position
		Vector3 knobPos = knobTr.localPosition;
		// The knob is centered midway between the two clamp edges.
		float knobPos_y = clampEdges[1].transform.localPosition.y + (clampEdges[0].transform.localPosition.y - clampEdges[1].transform.localPosition.y) * 0.5f;
		knobPos.y = knobPos_y;
		knobTr.localPosition = knobPos;
		
		// Resize the knob along y
		Vector3 knobScl = knobTr.localScale;
		float knobAwakeY = scroller.scrollKnob.AwakeHeight;
		float clampHeight = clampEdges[0].transform.localPosition.y - clampEdges[1].transform.localPosition.y;
		// The ratio stretches the knob to span the clamp gap. For example, a gap of 4 with an
		// awake height of 2 doubles its y scale.
		float knobSclYRatio = clampHeight / knobAwakeY;
		knobScl.y = knobScl.y * knobSclYRatio;
		knobTr.localScale = knobScl;
		
		// Update knob`s startup parameters
		scroller.scrollKnob.UpdateStartParams();
		scroller.UpdateStartParams();
		
		// Prepare the slider object
		Transform sliderTr = scroller.scrollSlider.transform;
		
		// Set the start position
		Vector3 sliderPos = sliderTr.localPosition;
		sliderPos.y = knobPos_y;
		sliderTr.localPosition = sliderPos;
		
		// Resize and reposition the slider`s collider along y
		Vector3 sliderScl = sliderTr.localScale;
		// The slider gets the same center and ratio as the knob, so its collider covers the same
		// range.
		sliderScl.y = sliderScl.y * knobSclYRatio;
		sliderTr.localScale = sliderScl;
	}

	public void Button_Back(Button source) {
		ctrl.SetDialog((int)MenuDialog.MainButtons);
	}
}
