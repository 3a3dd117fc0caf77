// Stand-in for NGUI's UIPopupList (NGUI 3.x): a click opens it (as NGUI, the open list is an object
// "Drop-down List" beside it, with a label "0", "1"... and a collider for each item; a click on an
// item picks it); setting the value (as picking an item does) closes it and runs the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	static UIPopupList current;
	string selected;
	bool open;
	GameObject child;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Vector2 padding = new Vector2(4f, 4f);

	public string value
	{
		get { return selected; }
		set
		{
			selected = value;
			Close();
			if (selected == null || current == this) return;
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}

	public bool isOpen { get { return open; } }

	public void Close()
	{
		open = false;
		if (child != null) NGUITools.Destroy(child);
		child = null;
	}

	void OnClick()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || items.Count == 0) return;
		if (open)
		{
			Close();
			return;
		}
		open = true;
		child = new GameObject("Drop-down List");
		child.transform.parent = transform.parent;
		for (int i = 0; i < items.Count; i++)
		{
			string item = items[i];
			UILabel label = NGUITools.AddWidget<UILabel>(child);
			label.gameObject.name = i.ToString();
			label.text = item;
			NGUITools.AddWidgetCollider(label.gameObject);
			UIEventListener.Get(label.gameObject).onClick = g => value = item;
		}
	}
}
