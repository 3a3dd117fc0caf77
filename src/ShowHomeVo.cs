/*
 * Carries a success flag plus nested data for a home view: player data, latest and earlier news,
 * refill items, two shop contents, login rewards, a rank image, ongoing quest, raid and opponent
 * ids, owned cards, a message and several flags.
 */
namespace Dorrefen {
	public class ShowHomeVo {

		public bool success { get; set; }
		public ShowHomeVo.InnerDataClass data { get; set; }

		public ShowHomeVo() {
			
		}

		public class InnerDataClass {

			public PlayerDataVo playerVo { get; set; }
			public NewsDataVo latestNews { get; set; }
			public NewsDataVo[] previousNewsVo {get;set;}
			public ShopItemDataVo refillItem { get; set; }
			public ShopItemDataVo refillVengeanceItem { get; set; }
			public ShopContentDataVo premiumMerchantShopContentDataVo {get;set;}
			public ShopContentDataVo boosterMerchantShopContentDataVo {get;set;}
			public DailyLoginRewardResultVo loginRewards {get;set;}
			public string currentRankImage {get;set;}
			/// <summary>
			/// These ids are ints, so an id the data lacks reads as 0, the same as an actual id of
			/// 0.
			/// </summary>
			public int ongoingQuestId { get; set; }
			public int ongoingRaidQuestId { get; set; }

            public int ongoingPassivePvpOpponentId { get; set; }
            public bool christmasVisible { get; set; }
			public string pvpSeasonImageUrl { get; set; }
            public string energyGiftedFromFriendsMessage { get; set; }
            public bool showNewTos { get; set; }
			public DeckManagerCardDataVo[] ownedCards { get; set; }
			public bool forceReload { get; set; }
			public string message { get; set; }	

			public InnerDataClass() {
				
			}

		}

	}

}
