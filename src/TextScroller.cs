/*
 * Scroller for a SpriteText block, taking the text's local y at Awake as the top offset.
 * RecalculateScroll derives the range, page size and knob scale from the text height. It then
 * writes the bounds' normalized heights into the text material's _MinMax vector.
 */
using UnityEngine;

public class TextScroller : BaseScroller {

	public SpriteText text;
	
	private float lineHeight;
	private int linesPerPage = 1;

	
	protected override void Awake ()
	{
		base.Awake();
		UpdateStartParams();
	}
	
	public void UpdateStartParams ()
	{
		startY = text.transform.localPosition.y;
	}
	
	public override void RecalculateScroll ()
	{		
		float textHeight = text.PixelSize.y / text.getWorldUnitsPerScreenPixel();
		
		scrollMin = startY;
		// Adds the gap between the top bound and the text top at both ends, e.g. startY 4, top
		// bound 5, viewHeight 8 and text height 20 give 4 + 20 - 8 + 2 = 18.
		scrollMax = scrollMin + textHeight - viewHeight + 2.0f * (scrollBounds[0].localPosition.y - startY);
		
		lineHeight = text.characterSize * text.lineSpacing;
		// One line fewer than fits, e.g. 8 units at 1 unit per line pages 7 lines.
		linesPerPage = Mathf.FloorToInt((scrollBounds[0].localPosition.y - scrollBounds[1].localPosition.y) / lineHeight) - 1;
		
		if (scrollMax <= scrollMin) {
			isScrollable = false;
			scrollMax = scrollMin;
			SetEnable(false);
		}
		else {
			isScrollable = true;
			SetEnable(true);
		}
		
		// With the same numbers, 8 / 22 gives about 0.36.
		float scale = (viewHeight) / (textHeight + 2.0f * (scrollBounds[0].localPosition.y - startY));
		scale = Mathf.Clamp(scale,0.1f,1.0f);
		
		float upPos =  scrollKnob.StartPosY - scrollKnob.StartHeight * 0.5f;
		float downPos =  scrollKnob.StartPosY + scrollKnob.StartHeight * 0.5f;
		
		scrollKnob.SetUpParameters(scrollMax - scrollMin,upPos,downPos,scale);
		
		float _max = TraceCollider.Instance.camera.orthographicSize * 2.0f;
		float distUp = Mathf.InverseLerp(0,_max,scrollBounds[0].position.y);
		float distDown = Mathf.InverseLerp(0,_max,scrollBounds[1].position.y);
		
		// Bound heights are normalized to 0..1 of the orthographic view height, with the inner
		// pair inset by 0.05.
		Vector4 minMax  = new Vector4(distDown,distDown + 0.05f,distUp - 0.05f, distUp);
		text.transform.renderer.material.SetVector(shaderMinMax,minMax);
		
		scrollBkg.Resize(scrollBounds);
		
		currentY = scrollMin;
		targetCurrentY = currentY;
		
		base.RecalculateScroll ();
	}
	
	protected override void PageDown ()
	{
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
		targetCurrentY = Mathf.Clamp(targetCurrentY,scrollMin,scrollMax);
	}
	
	protected override void MouseWheelDown ()
	{
		targetCurrentY += lineHeight;
		targetCurrentY = Mathf.Clamp(targetCurrentY,scrollMin,scrollMax);
	}
}
