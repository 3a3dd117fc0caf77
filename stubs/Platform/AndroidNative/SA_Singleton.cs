// Stand-in for the Android Native plugin's SA_Singleton<T>: the plugin's objects live on one
// GameObject each that survives scene loads. The device answers a call on a later frame, as the
// plugin's messages from Java arrive.
using System;
using System.Collections;
using UnionAssets.FLE;
using UnityEngine;

public abstract class SA_Singleton<T> : EventDispatcher where T : EventDispatcher
{
	static T _instance;

	public static T instance
	{
		get
		{
			if ((UnityEngine.Object)_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	/// <summary>Runs the device's answer on the next frame.</summary>
	protected void Later(Action answer)
	{
		StartCoroutine(Answer(answer));
	}

	IEnumerator Answer(Action answer)
	{
		yield return null;
		answer();
	}
}
