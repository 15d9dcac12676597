/*
 * Drives a vertical scroll view. It keeps a scroll offset, currentY, between scrollMin and
 * scrollMax. While the view is scrollable, each LateUpdate writes that offset to scrollTransform's
 * local y and reports the 0..1 fraction to the knob. The knob, background and slider get a back
 * reference in Initialize and feed drags and page clicks in through CurrentY, TargetCurrentY,
 * ScrollBegin, ScrollEnd and CheckSliderHit, while subclasses set the range in RecalculateScroll.
 * When idle, the offset eases toward targetCurrentY and then glides at a speed that decays toward
 * speedTarget, which auto-scroll raises to 1 after autoScrollDelay seconds.
 */
using UnityEngine;

public class BaseScroller : MonoBehaviour {

	public IDialog dialog;
	
	public Transform scrollTransform;
	public ScrollerKnob scrollKnob;
	public ScrollerBkg scrollBkg;
	public ScrollerSlider scrollSlider;

	public bool autoScroll = true;
	public float autoScrollDelay = 2.0f;
	
	public Transform[] scrollBounds;
	
	protected int shaderMinMax;
	protected float scrollMin = 0.0f;
	protected float scrollMax = 0.0f;
	
	protected float viewHeight = 0.0f;
	
	protected float startY = 0.0f;
	protected float currentY = 0.0f;
	/// <summary>
	/// Reads are clamped to the range but writes are stored raw; SetOnPosition clamps the stored
	/// value on its next run.
	/// </summary>
	public float CurrentY { 
		get {
			return Mathf.Clamp(currentY,scrollMin,scrollMax);
		}
		set {
			currentY = value;
		}
	}
	
	protected bool isActive = false;
	protected bool isEnabled = false;
	
	protected bool isScrollable = false;
	
	protected float targetCurrentY = 0.0f;
	protected bool isScrolling = false;
	protected float speed = 0.0f;
	protected float waitDelay = 0.0f;
	protected float speedTarget = 0.0f;
	
	// Use this for initialization
	protected virtual void Awake () 
	{		
		isEnabled = false;
		isScrollable = false;
		
		shaderMinMax = Shader.PropertyToID("_MinMax");
		
		// Requires scrollKnob, scrollBkg and scrollSlider to be assigned, since SetEnable forwards
		// to all three.
		SetEnable(true);
	}
	
	public void SetOnTopPosition ()
	{
		currentY = scrollMin;
		targetCurrentY = currentY;
		isScrolling = false;
		waitDelay = autoScrollDelay;
		speed = 0;
		speedTarget = 0;
		
		SetOnPosition();
	}
	
	public void Reset ()
	{
		scrollKnob.Reset();
		scrollSlider.Reset();
	}
	
	public virtual void Initialize ()
	{
		// Local y of the first bound minus the second, so bound 0 is the top edge.
		viewHeight = scrollBounds[0].localPosition.y - scrollBounds[1].localPosition.y;
		
		// Back references are handed out before RecalculateScroll so subclass overrides can
		// already use the parts.
		scrollKnob.OnInitialize(this);
		scrollBkg.OnInitialize(this);
		scrollSlider.OnInitialize(this);
		
		RecalculateScroll();
		
		isScrolling = false;
		targetCurrentY = currentY;
		speed = 0;
		speedTarget = 0;
		
		if (autoScroll)
			waitDelay = autoScrollDelay;
	}
	
	public bool IsEnabled
	{
		get {
			return isEnabled;
		}
	}
	
	public void SetEnable (bool state)
	{
		isEnabled = state;
		SetActiveState(state);
		
		scrollKnob.SetEnable(state);
		scrollBkg.SetEnable(state);
		scrollSlider.SetEnable(state);
	}
	
	public bool IsActive
	{
		get {
			return isActive;
		}
	}
	
	public void SetActiveState (bool state)
	{
		isActive = state;
	}
	
	public bool IsScrollable
	{
		get {
			return isScrollable;
		}
	}
	
	public virtual void RecalculateScroll ()
	{
		SetOnPosition();
	}
	
	public void CheckSliderHit (Vector3 position)
	{
		// Zeroes any fling speed, then pages toward the side of the knob the hit lies on: a point
		// below the knob's world y pages down.
		ScrollEnd(0);
		if (position.y < scrollKnob.scroll.position.y) PageDown();
		else PageUp();
	}
	
	public float TargetCurrentY
	{
		set {
			targetCurrentY = value;
		}
	}
	
	protected virtual void PageDown ()
	{			
		SetOnPosition();
	}
	
	protected virtual void PageUp ()
	{			
		SetOnPosition();
	}
	
	public virtual void ScrollBegin ()
	{
		isScrolling = true;
		speedTarget = 0;
	}
	
	public virtual void ScrollEnd (float speed)
	{	
		this.speed = speed;
		isScrolling = false;
		waitDelay = autoScrollDelay;
		speedTarget = 0;
	}
	
	protected virtual void MouseWheelUp ()
	{
	}
	
	protected virtual void MouseWheelDown ()
	{
	}
	
	public void StartAutoScrollNow ()
	{
		autoScroll = true;
		waitDelay = 0;
		speedTarget = 1;
	}
	
	protected virtual void LateUpdate ()
	{		
		
		if (isScrollable) {
			if (isScrolling) {
				// While dragging, the target tracks the dragged value so that release does not
				// snap the content back.
				targetCurrentY = currentY;
				targetCurrentY = Mathf.Clamp(targetCurrentY,scrollMin,scrollMax);
			}
			else {
				
				if (autoScroll && waitDelay > 0)  {
					waitDelay -= Time.deltaTime;
					// Fires only on the frame the countdown drops below zero; after that, speed
					// eases toward 1 unit per second.
					if (waitDelay < 0) speedTarget = 1;
				}
				
				if (!Mathf.Approximately(targetCurrentY,currentY)) {
					// Covers about dt*8 of the remaining gap per frame, e.g. 0.133 at 60 fps;
					// Approximately ends this phase.
					currentY = Mathf.Lerp(currentY,targetCurrentY,Time.deltaTime * 8);
				}
				else {
					speed = Mathf.Lerp(speed,speedTarget,Time.deltaTime * 5);
					
					currentY += Time.deltaTime * speed;
					// Keeping the target equal to the glided value keeps this branch selected on
					// the next frame.
					targetCurrentY = Mathf.Clamp(currentY,scrollMin,scrollMax);
				}
			}
			
			SetOnPosition();
		}
	}
	
	protected void SetOnPosition ()
	{
		currentY = Mathf.Clamp(currentY,scrollMin,scrollMax);
		
		// Maps the offset to 0..1 for the knob, e.g. min 2, max 12 and current 7 give 0.5.
		float value = Mathf.InverseLerp(scrollMin,scrollMax,currentY);
		scrollKnob.UpdatePosition(value);
		
		Vector3 pos = scrollTransform.localPosition;
		pos.y = currentY;
		scrollTransform.localPosition = pos;
	}
}
