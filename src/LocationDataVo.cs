using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Data for one map location, its faction progress and what it unlocks.
	/// </summary>
	public class LocationDataVo
	{
		public int id { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public string imageTravel { get; set; }
		
		public string unityImageQuestBackgroundHd { get; set; }
		/// <summary>
		/// Derived, never set: the video name is the HD image name with "_hd" swapped for "_video",
		/// so "loc3_hd.jpg" gives "loc3_video.jpg". Every "_hd" in the name is replaced, and null
		/// stays null.
		/// </summary>
		public string unityMovieQuestBackgroundHd {
			get {
				if (unityImageQuestBackgroundHd != null) {
					return unityImageQuestBackgroundHd.Replace ("_hd", "_video");
				}
				return null;
			}
		}
		
		public string factionUnityImageBigCyan { get; set; }
		public string factionUnityImageCyan { get; set; }
		public string factionUnityImageGray { get; set; }
		public string factionUnityImageGraySmall { get; set; }
		
		public string unlockQuestName { get; set; }
		public bool locked { get; set; }
		public int nextUnlockedLocationId { get; set; }
		
		public FactionRewardDataVo[] factionRewards { get; set; }
		public int factionId { get; set; }
		public string factionName { get; set; }
		public int factionProgressPercentage { get; set; }
		public int requiredFactionLevelValueCurrentLevel { get; set; }
		public int factionLevelValue { get; set; }
		public int factionLevelValueNextLevel { get; set; }
		public string factionLevelName { get; set; }
		public string nextFactionLevelName { get; set; }
		
		public string followUpLocationName { get; set; }
		
		public LocationDataVo()
		{
		}
	}
}
