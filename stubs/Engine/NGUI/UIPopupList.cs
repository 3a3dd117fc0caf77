// Stand-in for NGUI's UIPopupList (NGUI 3.x): a click opens it; setting the value (as picking an
// item does) runs the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	static UIPopupList current;
	string selected;
	bool open;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Vector2 padding = new Vector2(4f, 4f);

	public string value
	{
		get { return selected; }
		set
		{
			selected = value;
			open = false;
			if (selected == null || current == this) return;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}

	public bool isOpen { get { return open; } }

	public void Close() { open = false; }

	void OnClick()
	{
		if (enabled && NGUITools.GetActive(gameObject) && items.Count > 0) open = !open;
	}
}
