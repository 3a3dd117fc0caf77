/*
 * Carries a success flag plus nested data for a quest view: player data, decks, the current
 * location and all locations, quests, all completed quest ids, an order value, and reload and
 * captcha fields.
 */
namespace Dorrefen {
	public class ShowQuestScreenVo {

		public bool success { get; set; }
		public ShowQuestScreenVo.InnerDataClass data { get; set; }

		public ShowQuestScreenVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public DeckDataVo[] ownedDecks { get; set; }
			public LocationDataVo currentLocationVo { get; set; }
			public LocationDataVo[] locations { get; set; }
			public QuestDataVo[] quests { get; set; }
			public int[] allCompletedQuestIds {get;set;}
			public int lastNotOptionalQuestOrderValue { get; set; }
			public bool forceReload { get; set; }
			public bool captchaNeeded {get; set;}
			public string captchaQuestion {get;set;}

			public InnerDataClass() {
				
			}

		}

	}

}
