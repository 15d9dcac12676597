/*
 * Background hit area that drags the scroller's content. A press arms dragging, and the first drag
 * event records the start point and calls ScrollBegin. Each later drag eases CurrentY toward the
 * pointer while smoothing per-frame motion into inertia. Release hands that inertia to ScrollEnd
 * as a fling speed.
 */
using UnityEngine;

public class ScrollerBkg : ButtonBase {
	public BoxCollider boxCollider;
	
	private BaseScroller scroller;
	
	private bool isDragging = false;
	private bool startDragging = false;
	private float inertia = 0.0f;
	private float startDrag = 0.0f;
	private float startY = 0.0f;
	private float lastDelta = 0.0f;
	
	public void OnInitialize (BaseScroller scroller)
	{
		this.scroller = scroller;
	}
	
	public void Resize (Transform[] scrollBounds)
	{
		float newWidth = Mathf.Abs(scrollBounds[0].localPosition.x - scrollBounds[1].localPosition.x);
		float newHeight = Mathf.Abs(scrollBounds[0].localPosition.y - scrollBounds[1].localPosition.y);
		  
		// Bound 0 is the top-left corner: bounds (0,10) and (4,2) give a 4 by 8 box centred at
		// (2,6).
		Vector3 newPosition = new Vector3(scrollBounds[0].localPosition.x + newWidth / 2,
											scrollBounds[0].localPosition.y - newHeight / 2,
											transform.localPosition.z);
		boxCollider.size = new Vector3(newWidth,newHeight,0.1f);
		transform.localPosition = newPosition;
	}
	
	public override void SetEnable (bool state)
	{
		base.SetEnable(state);
		
		gameObject.SetActive(state);
	}
	
	private void StartDragging (Vector3 position)
	{
		startDrag = position.y;
		startY = scroller.CurrentY;
		startDragging = false;
		lastDelta = 0;
		inertia = 0;
		isDragging = true;
		
	
		scroller.ScrollBegin ();
	}
	
	private void StopDragging ()
	{
		isDragging = false;
		startDragging = false;
		
		scroller.TargetCurrentY = scroller.CurrentY;
		// Moving the pointer up makes delta and inertia negative, so the negated value flings
		// toward larger offsets, matching the drag direction.
		scroller.ScrollEnd(-inertia * 100);
		
	}
	
	protected override void OnBegin ()
	{
		base.OnBegin ();
		
		startDragging = true;
		inertia = 0;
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
			
			inertia = Mathf.Lerp(inertia,delta - lastDelta,Time.deltaTime * 30);
			lastDelta = delta;
			
			// Eases rather than jumps, so the content trails the pointer slightly.
			scroller.CurrentY = Mathf.Lerp(scroller.CurrentY,startY - delta,Time.deltaTime * 15); 
		}
	}
}
