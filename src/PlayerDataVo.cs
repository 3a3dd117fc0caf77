using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// The player's account state as sent by the server, with levels, energy, currencies and
	/// settings.
	/// </summary>
	public class PlayerDataVo
	{
		public int id { get; set; }
		public string externalUserId { get; set; }
		public string sessionId { get; set; }
		public string name { get; set; }
		
		public int xp { get; set; }
		public int level { get; set; }
		public int nextLevelXp { get; set; }
		public int xpPercentage { get; set; }

		public int energy { get; set; }
		public int maxEnergy { get; set; }
		/// <summary>
		/// Energy refill timing is in seconds, and secondsToNextEnergyRefresh counts down to the
		/// next refill.
		/// </summary>
		public int energyRegenerationIntervalSec { get; set; }
		public int secondsToNextEnergyRefresh { get; set; }

		public int pvpEnergy { get; set; }
		public int maxPvpEnergy { get; set; }
		public int pvpEnergyRegenerationIntervalSec { get; set; }
		public int secondsToNextPvpEnergyRefresh { get; set; }
		
		public int pvpRating { get; set; }
		public int numPvpWins { get; set; }

		public int botCounter { get; set; }

		public bool banned { get; set; }
		public bool needsUpdate { get; set; }

		public int numPearls { get; set; }
		public int numRubies { get; set; }
		public int numDiamonds { get; set; }
		public int numBadges { get; set; }
		public int numEpicTokens { get; set; }
		
		public int currentLocationId { get; set; }
		public int currentRaidLocationId { get; set; }
		public string currentLocationImageHomeScreen { get; set; }
		
		public int additionalDeckSlots { get; set; }
		public int additionalMaxEnergy { get; set; }
		public List<int> ownedUpgradeItemIds { get; set; }
		
		public bool soundEnabled { get; set; }
		public bool musicEnabled { get; set; }
		public string battleScreenColor { get; set; }
		public int soundVolume { get; set; }
		public int musicVolume { get; set; }
		public int gameSpeed { get; set; }
		public bool tutorialCompleted { get; set; }
		public bool payingUser { get; set; }
		
		public string locale { get; set; }
		public int autoplayVideoCounter { get; set; }
		
		public List<string> specialData { get; set; }
		
		public bool finishGameLock { get; set; }
		
		public PlayerDataVo()
		{
		}
	}
}
