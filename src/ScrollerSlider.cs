/*
 * Scrollbar track. While the scroller is active, a press on it passes the point from
 * TraceCollider.Instance.Hit to CheckSliderHit, which pages one step toward that point. Awake
 * records the track's scale and local y for Reset, and drag and release add nothing beyond the
 * ButtonBase behaviour.
 */
using UnityEngine;

public class ScrollerSlider : ButtonBase {
	
	private BaseScroller scroller;
	
	private float startScaleY = 0;
	private float startPosY = 0;
	
	private bool awaked = false;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		startScaleY = transform.localScale.y;
		startPosY = transform.localPosition.y;
		awaked = true;
	}
	
	public void Reset ()
	{
		if (!awaked) { Awake(); return; }
		
		Vector3 scale = transform.localScale;
		scale.y = startScaleY;
		Vector3 pos = transform.localPosition;
		pos.y = startPosY;
		transform.localScale = scale;
		transform.localPosition = pos;
	}
	
	public void OnInitialize (BaseScroller scroller)
	{
		this.scroller = scroller;
	}
	
	public override void SetEnable (bool state)
	{
		base.SetEnable(state);
		
		gameObject.SetActive(state);
	}
	
	protected override void OnBegin ()
	{
		base.OnBegin ();
		
		if (scroller.IsActive)
			scroller.CheckSliderHit(TraceCollider.Instance.Hit.point);
	}
	
	protected override void  OnEnded ()
	{
		base.OnEnded ();
	}
	
	protected override void  OnDrag (Vector3 position)
	{
		base.OnDrag (position);
	}
}
