// Stand-in for the Android Native plugin's AndroidNativeUtility (device locale), AN_Locale and
// AndroidMessage (a native popup: it is logged).
using System;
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
	public static AndroidMessage Create(string title, string message)
	{
		Debug.Log("[AndroidMessage] " + title + ": " + message);
		return new AndroidMessage();
	}
}
