using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// Plain data object built from a fight's result reply; it holds no logic, so every value is
	/// only as complete as the reply that filled it.
	/// </summary>
	public class FightRewardDataVo
	{
		// FIGHT ANALTIC EVENT
		public bool noRewardsFight { get; set; }
		public int playerId { get; set; }
		
		// REWARDS REPORT
		public int xp { get; set; }
		public int xpPlayer { get; set; }
		public int newLevelReached { get; set; }
		public int newLevelRewardCardId { get; set; }
		public int levelRewardPearls { get; set; }
		public int nextLevelRequiredXp { get; set; }
		public int xpPercentage { get; set; }
		
		public int questPercentageProgress { get; set; }
		public bool questCompleted { get; set; }
		public int questId { get; set; }
		
		/// <summary>
		/// pvpRating and playerPvpRating sit side by side and are separate values, so keep them
		/// distinct when mapping fields.
		/// </summary>
		public int pvpRating { get; set; }
		public int playerPvpRating { get; set; }
		public int unlockedPvpRewardCardId { get; set; }
		
		public string factionUnityImageBigCyan { get; set; }
		public string factionUnityImageCyan { get; set; }
		public string factionUnityImageGray { get; set; }
		public int factionId { get; set; }
		public int factionPlayerLevelValue { get; set; }
		public string factionName { get; set; }
		public int factionPoints { get; set; }
		public string newFactionLevelName { get; set; }
		public int unlockedFactionRewardCardId { get; set; }
		
		public int pearls { get; set; }
		public int rubies { get; set; }
		public int badges { get; set; }
		
		//BATTLE REPORT
		public int turn { get; set; }
		public bool won { get; set; }
		
		public bool maxRoundsExceeded { get; set; }
		public bool levelCapReached { get; set; }
		
		//POP UP AND NEW QUESTS
		public string levelTrackingUrl { get; set; }
		public int unlockedLocationId { get; set; }
		public string questName { get; set; }
		public string questImageUrl { get; set; }
		/// <summary>
		/// Keys are item ids held as strings, and values are quantities.
		/// </summary>
		public Dictionary<string, int> rewardItemIdQuantityMap { get; set; }
		public Dictionary<string, int> lootItemIdQuantityMap { get; set; }
		
		// Internal Reward Data
		public bool aborted { get; set; }
		public bool surrendered { get; set; }
		
		public FightRewardDataVo()
		{
			
		}
	}
}
