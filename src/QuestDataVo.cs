using UnityEngine;
using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// One quest on a location map, where x and y place it on the map.
	/// </summary>
	public class QuestDataVo
	{
		public int id { get; set; }
		public string name { get; set; }
		public int orderValue { get; set; }
		public int questLevel { get; set; }
		public int numRequiredSuccessfulQuests { get; set; }
		public int numSuccessfulQuests { get; set; }
		public int rewardXp { get; set; }
		public int rewardPearls { get; set; }
		public int completionRewardRubies { get; set; }
		public int rewardFactionPoints { get; set; }
		public int energyCost { get; set; }
		public bool hasNoFollowUpQuest { get; set; }
		
		public bool isLocked { get; set; }
		public bool isOptional { get; set; }
		public bool isRaidQuest { get; set; }
		
		public bool isCompleted { get; set; }
		public bool isLootCollected { get; set; }
		
		public string unityImageSmall { get; set; }
		public string unityImageBig { get; set; }
		public int x { get; set; }
		public int y { get; set; }	
		
		public string[] lootItems { get; set; }
		public string[] rewardItems { get; set; }
		
		public string requiredQuest { get; set; }
		/// <summary>
		/// Keys are item ids held as strings, and values are quantities.
		/// </summary>
		public Dictionary<string, int> lootItemQuantityMap { get; set; }
		public Dictionary<string, int> rewardItemQuantityMap { get; set; }
		
		public QuestDataVo ()
		{
		}
	}
}
