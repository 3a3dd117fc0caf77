// Stand-in for NGUI's UIInput (NGUI 3.x): keeps its text, shows it on its label, and runs its
// onSubmit delegates when it receives OnSubmit (the player sends it after typing).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	string inputValue = "";

	public UILabel label;
	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public string value
	{
		get { return inputValue; }
		set
		{
			inputValue = value ?? "";
			if (label != null) label.text = inputValue;
		}
	}

	void OnSubmit()
	{
		if (NGUITools.GetActive(this)) EventDelegate.Execute(onSubmit);
	}
}
