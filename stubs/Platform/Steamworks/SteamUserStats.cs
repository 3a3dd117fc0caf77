// Stand-in for Steamworks.NET's SteamUserStats: the local user's achievements are kept in memory;
// RequestCurrentStats answers through a queued UserStatsReceived_t. Every achievement name counts as
// defined for the game.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		/// <summary>The achievements the local user holds (stand-in state a test may read).</summary>
		public static readonly HashSet<string> Achieved = new HashSet<string>();

		public static bool RequestCurrentStats()
		{
			SteamAPI.Queue(new UserStatsReceived_t { m_nGameID = SteamAPI.AppId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = Achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			Achieved.Add(pchName);
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			Achieved.Remove(pchName);
			return true;
		}

		public static bool IndicateAchievementProgress(string pchName, uint nCurProgress, uint nMaxProgress)
		{
			return true;
		}
	}
}
