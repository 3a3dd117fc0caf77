// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar (NGUI 3.x): a value from 0 to 1 whose
// change runs the onChange delegates while the object is active.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	float barValue = 1f;
	bool notifying;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	public float value
	{
		get { return barValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (barValue == v) return;
			barValue = v;
			if (notifying || !NGUITools.GetActive(this)) return;
			notifying = true;
			try { EventDelegate.Execute(onChange); }
			finally { notifying = false; }
		}
	}

	// As NGUI: letting go of the slider ends a drag.
	void OnPress(bool isPressed)
	{
		if (!isPressed && onDragFinished != null) onDragFinished();
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
