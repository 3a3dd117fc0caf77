// Stand-in for the Android Native plugin's AndroidNativeUtility (device locale), AN_Locale and
// AndroidMessage (a native popup: it is logged and remembered).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNativeUtility : SA_Singleton<AndroidNativeUtility>
{
	public Action<AN_Locale> LocaleInfoLoaded;

	public void LoadLocaleInfo()
	{
		Later(() =>
		{
			if (LocaleInfoLoaded != null)
				LocaleInfoLoaded(new AN_Locale { CountryCode = "US" });
		});
	}
}

public class AN_Locale
{
	public string CountryCode;
}

public class AndroidMessage
{
	/// <summary>"title: message" of each popup shown (stand-in state a test may read).</summary>
	public static readonly List<string> Shown = new List<string>();

	public static AndroidMessage Create(string title, string message)
	{
		Shown.Add(title + ": " + message);
		Debug.Log("[AndroidMessage] " + title + ": " + message);
		return new AndroidMessage();
	}
}
