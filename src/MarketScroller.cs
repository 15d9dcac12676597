/*
 * Scroller for a market list with a fixed content height of ten lines of 1.2 units, measured in
 * world coordinates from scrollBounds. The range starts one line above the lower bound and
 * background dragging is turned off. Page steps move targetCurrentY by three lines and wheel steps
 * by one line.
 */
using UnityEngine;

public class MarketScroller : BaseScroller {

	public Market market;
	
	private float lineHeight;
	private float textHeight;
	private int linesPerPage = 3;

	
	public override void RecalculateScroll ()
	{
		lineHeight = 1.2f;
		textHeight = 10.0f * lineHeight;
		
		viewHeight = scrollBounds[1].position.y - scrollBounds[0].position.y;
		
		scrollMin = scrollBounds[1].position.y - lineHeight;
		// E.g. bounds at world y 2 and 8 give viewHeight 6, scrollMin 6.8 and scrollMax 6.8 + 12 -
		// 6 + 1.2 = 14.
		scrollMax = scrollMin + textHeight - viewHeight + lineHeight;
		
		if (scrollMax < 0) scrollMax = 0;
		
		if (scrollMax <= scrollMin) {
			isScrollable = false;
			scrollMax = scrollMin;
			SetEnable(false);
		}
		else {
			isScrollable = true;
			SetEnable(true);
		}
		
		// Fraction used to size the knob, e.g. (6 - 1.2) / 12 = 0.4, kept within 0.1..1.
		float scale = (viewHeight - lineHeight) / textHeight;
		scale = Mathf.Clamp(scale,0.1f,1.0f);
		
		float upPos =  scrollKnob.StartPosY - scrollKnob.StartHeight * 0.5f;
		float downPos =  scrollKnob.StartPosY + scrollKnob.StartHeight * 0.5f;
		
		scrollKnob.SetUpParameters(scrollMax - scrollMin,upPos,downPos,scale);
		
		float distUp = Mathf.InverseLerp(0,30,scrollBounds[0].position.y);
		float distDown = Mathf.InverseLerp(0,30,scrollBounds[1].position.y);
		
		Vector4 minMax  = new Vector4(distDown,distDown,distUp,distUp);
		scrollBkg.SetEnable(false);
		
		currentY = scrollMin;
		targetCurrentY = currentY;
		
		SetOnPosition();
	}
	
	public override void ScrollBegin ()
	{
		base.ScrollBegin ();
		// Each drag start also calls market.UnSelectAll.
		market.UnSelectAll();
	}
	
	protected override void PageDown ()
	{
		// Three lines of 1.2 make a 3.6 unit page; LateUpdate eases toward the new target.
		targetCurrentY += linesPerPage * lineHeight;
		targetCurrentY = Mathf.Clamp(targetCurrentY,scrollMin,scrollMax);
		
		base.PageDown ();
	}
	
	protected override void PageUp ()
	{
		targetCurrentY -= linesPerPage * lineHeight;
		targetCurrentY = Mathf.Clamp(targetCurrentY,scrollMin,scrollMax);
		
		base.PageUp ();
	}
	


    protected override void MouseWheelUp ()
    {
        targetCurrentY -= lineHeight;
        targetCurrentY = Mathf.Clamp(targetCurrentY, scrollMin, scrollMax);
    }

    protected override void MouseWheelDown ()
    {
        targetCurrentY += lineHeight;
        targetCurrentY = Mathf.Clamp(targetCurrentY, scrollMin, scrollMax);
    }
	
}
