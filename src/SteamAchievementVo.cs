using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Maps one achievement to its ids on each store, together with its trigger conditions.
	/// </summary>
	public class SteamAchievementVo
	{
		//the name used in the steam sdk
		public string apiName;
		
		//the matching google play achievement id
		public string googleAchievementId;
		
		//the matching apple appstore achievement id
		public string iosAchievementId;
		
		//determines if the trigger condition is a challenge (X times something) or a boolean (yes/no)
		public string type;
		
		//the quest this achievement triggers on
		public int requiredQuestId;
		
		//the card this achievement triggers on
		public int requiredCardId;
		
		//the faction this achievement triggers on
		public int requiredFactionId;
		
		//only triggers if this faction value (reputation) is reached
		public int requiredFactionValue;
		
		//the cardset this achievement triggers on
		public int requiredCardSetId;
		
		//only triggers if the deck exactly has this size
		public int requiredCardSetSize;
		
		//some type of triggers depend on this value
		public int requiredNumberValue;
	}
}
