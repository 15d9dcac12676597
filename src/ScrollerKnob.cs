/*
 * Scrollbar knob that both shows and sets the scroll offset. Awake records its starting scale,
 * local y and collider height, which Reset restores. SetUpParameters resizes the knob to the
 * visible fraction and derives its travel limits and the ratio between knob motion and scroll
 * distance. UpdatePosition places it from the scroller's 0..1 value, and a drag sets CurrentY
 * directly through that ratio, with no smoothing and no fling on release.
 */
using UnityEngine;

public class ScrollerKnob : ButtonBase {
	public Transform scroll;

	private float multiValue = 1.0f;
	
	private float startScaleY = 0;
	private float startPosY = 0;
	private float startHeight = 0;
	public float StartPosY { get { return startPosY; } }
	
	public void UpdateStartParams ()
	{
		startScaleY = scroll.localScale.y;
		startPosY = scroll.localPosition.y;
		startHeight = broadcast.collider.bounds.size.y;
	}
	
	public void Reset ()
	{
		// Before Awake has run, the current pose is taken as the baseline instead of being
		// restored.
		if (!awaked) { Awake(); return; }
		
		Vector3 scale = scroll.localScale;
		scale.y = awakeScaleY;
		Vector3 pos = scroll.localPosition;
		pos.y = awakePosY;
		scroll.localScale = scale;
		scroll.localPosition = pos;
		startHeight = broadcast.collider.bounds.size.y;
	}
	
	public float StartScaleY { get { return startScaleY; } }
	
	public float StartHeight { get { return startHeight; } }
	
	private float awakeScaleY = 0;
	private float awakePosY = 0;
	private float awakeHeight = 0;
	public float AwakeHeight { get { return awakeHeight; } }
	
	
	protected override void Awake ()
	{
		base.Awake ();
		
		startScaleY = scroll.localScale.y;
		startPosY = scroll.localPosition.y;
		startHeight = broadcast.collider.bounds.size.y;
		
		awakeScaleY = startScaleY;
		awakePosY = startPosY;
		awakeHeight = startHeight;
		awaked = true;
	}
	
	private BaseScroller scroller;
	
	public void OnInitialize (BaseScroller scroller)
	{	
		this.scroller = scroller;
	}
	
	public override void SetEnable (bool state)
	{
		base.SetEnable(state);
		
		gameObject.SetActive(state);
	}
	
	private bool awaked = false;
	public void SetUpParameters (float textHeight, float btnMin, float btnMax, float scale)
	{
		scroll.localScale = new Vector3(scroll.localScale.x,startScaleY * scale,scroll.localScale.z);
		
		// Half the knob's height after scaling, read from broadcast's collider bounds.
		float height = broadcast.collider.bounds.size.y / 2;
		
		// The limits are pulled in by half a knob so its edges stay within btnMin..btnMax.
		this.btnMin = btnMin + height;
		this.btnMax = btnMax - height;
		
		float sBtnHeight = btnMax  - btnMin - height * 2;
		// E.g. a range of 8, limits 0 and 5 and half height 0.5 leave 4 units of travel, so one
		// knob unit moves 2 scroll units.
		multiValue = textHeight / sBtnHeight;
	}
	
	private float btnMin, btnMax;
	public void UpdatePosition (float value)
	{
		Vector3 pos = scroll.transform.localPosition;
		// Value 0, the start of the scroll, sits at btnMax and value 1 at btnMin.
		pos.y = Mathf.Lerp(btnMax,btnMin,value);
		
		normalizedValue = value;
		
		scroll.transform.localPosition = pos;
	}
	
	private float normalizedValue = 0;
	
	private bool isDragging = false;
	private bool startDragging = false;
	private float startDrag = 0.0f;
	private float startY = 0.0f;

	
	
	private void StartDragging (Vector3 position)
	{
		startDrag = position.y;
		startY = scroller.CurrentY;
		
		startDragging = false;
		isDragging = true;
		
		scroller.ScrollBegin ();
		
	}
	
	private void StopDragging ()
	{
		isDragging = false;
		startDragging = false;
		
		scroller.ScrollEnd(0);
	}
	
	protected override void OnBegin ()
	{
		base.OnBegin ();
		
		startDragging = true;
	}
	
	protected override void  OnEnded ()
	{
		base.OnEnded ();
		
		StopDragging();
	}
	
	protected override void  OnDrag (Vector3 position)
	{
		base.OnDrag (position);
		
		if (startDragging) StartDragging(position);
		
		if (isDragging && scroller.IsActive) {
			
			float delta = startDrag - position.y;
			
			// Dragging down makes delta positive and raises the offset.
			scroller.CurrentY = startY + delta * multiValue;
		}
	}
}
