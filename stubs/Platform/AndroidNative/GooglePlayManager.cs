// Stand-in for the Android Native plugin's GooglePlayManager and its results: one fixed local
// Google account on the device; the signed-in player's achievements are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using com.google.android.gms.auth;
using UnityEngine;

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>The fixed local Google account on the device.</summary>
	public const string LocalAccount = "tester@account.example";

	/// <summary>The game's achievement ids as Google Play defines them for it (a setting; empty by default).</summary>
	public static readonly List<string> AchievementIds = new List<string>();

	/// <summary>The achievement ids the local player holds (stand-in state a test may read).</summary>
	public static readonly HashSet<string> Unlocked = new HashSet<string>();

	/// <summary>How often the achievements UI was shown (stand-in state a test may read).</summary>
	public static int AchievementsUIShown;

	static GooglePlayManager()
	{
		// the device's GoogleAuthUtil answers the game's Java call for the ID token
		EngineRuntime.JavaAnswers["com.google.android.gms.auth.GoogleAuthUtil.getToken"] = args => GoogleAuthUtil.getToken(args[0], (string)args[1], (string)args[2]);
	}

	public static Action<GooglePlayResult> ActionAchievementsLoaded;
	public static Action<GP_GamesResult> ActionAchievementUpdated;

	List<string> accounts = new List<string>();
	Dictionary<string, GPAchievement> loaded = new Dictionary<string, GPAchievement>();

	public List<string> deviceGoogleAccountList { get { return accounts; } }

	public Dictionary<string, GPAchievement> achievements { get { return loaded; } }

	public void RetrieveDeviceGoogleAccounts()
	{
		Later(() =>
		{
			accounts = new List<string> { LocalAccount };
			dispatch("availablee_device_accounts_loaded");
		});
	}

	public void LoadToken()
	{
	}

	public void LoadAchievements()
	{
		Later(() =>
		{
			loaded = AchievementIds.Union(Unlocked).ToDictionary(id => id, id => new GPAchievement(id));
			if (ActionAchievementsLoaded != null)
				ActionAchievementsLoaded(new GooglePlayResult());
		});
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		GPAchievement achievement;
		return loaded.TryGetValue(achievementId, out achievement) ? achievement : null;
	}

	public void UnlockAchievementById(string achievementId)
	{
		Unlocked.Add(achievementId);
		loaded[achievementId] = new GPAchievement(achievementId);
		Later(() =>
		{
			if (ActionAchievementUpdated != null)
				ActionAchievementUpdated(new GP_GamesResult { achievementId = achievementId });
		});
	}

	public void ResetAllAchievements()
	{
		Unlocked.Clear();
		loaded = loaded.Keys.ToDictionary(id => id, id => new GPAchievement(id));
	}

	public void ShowAchievementsUI()
	{
		AchievementsUIShown++;
	}
}

public enum GPAchievementState
{
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1
}

public class GPAchievement
{
	internal GPAchievement(string id)
	{
		this.id = id;
		name = id;
		state = GooglePlayManager.Unlocked.Contains(id) ? GPAchievementState.STATE_UNLOCKED : GPAchievementState.STATE_REVEALED;
	}

	public string id { get; private set; }

	public string name { get; private set; }

	public GPAchievementState state { get; private set; }
}

/// <summary>The device's answers always succeed.</summary>
public class GooglePlayResult
{
	public bool isSuccess { get { return true; } }

	public string message { get { return string.Empty; } }
}

public class GP_GamesResult : GooglePlayResult
{
	public string achievementId;
}
