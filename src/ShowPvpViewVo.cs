/*
 * Carries a success flag plus nested data for a PvP view: player data, owned decks, the season
 * number, a passive badge count, the current rank image and name, rewards and a reload flag.
 */
namespace Dorrefen {
	public class ShowPvpViewVo {

		public bool success { get; set; }
		public ShowPvpViewVo.InnerDataClass data { get; set; }

		public ShowPvpViewVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public DeckDataVo[] ownedDecks { get; set; }
			public int currentPvpSeason { get; set; }
			public int passiveBadgesEarned { get; set; }
			public bool forceReload { get; set; }
			public string currentRankImage { get; set; }
			public string currentRankName { get; set; }
			public PvpRewardVo[] pvpRewards { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
