/*
 * Carries a success flag plus nested data for a raid view: player data, decks, locations, raid
 * quests, the own guild's id and name, a reload flag and per-key member progress.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class ShowRaidScreenVo {

		public bool success { get; set; }
		public ShowRaidScreenVo.InnerDataClass data { get; set; }

		public ShowRaidScreenVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public DeckDataVo[] ownedDecks { get; set; }
			public LocationDataVo currentRaidLocationVo { get; set; }
			public LocationDataVo[] locations { get; set; }
			public QuestDataVo[] raidQuests { get; set; }
			public int ownGuildId { get; set; }
			public string ownGuildName { get; set; }
			public bool forceReload { get; set; }
			/// <summary>
			/// The keys are strings, as JSON object keys are, and each key maps to a list of
			/// progress entries.
			/// </summary>
			public Dictionary<string,List<RaidMemberProgressVo>> questMemberProgressMap { get; set; }


			public InnerDataClass() {
				
			}

		}

	}

}
