// Stand-in for Steamworks.NET's SteamManager MonoBehaviour: Steam counts as started while it lives,
// and its Update delivers the queued Steam callbacks (SteamAPI.RunCallbacks).
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager instance;

	public static bool Initialized { get { return instance != null; } }

	void Awake()
	{
		// a new Steam session: nothing of an earlier one is delivered
		SteamAPI.Shutdown();
		instance = this;
	}

	void Update()
	{
		SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			SteamAPI.Shutdown();
		}
	}
}
