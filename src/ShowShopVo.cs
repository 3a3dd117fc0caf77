/*
 * Carries a success flag plus nested data with a message, player data, owned cards, shop contents,
 * the shop type string and a reload flag.
 */
namespace Dorrefen {
	public class ShowShopVo {

		public bool success { get; set; }
		public ShowShopVo.InnerDataClass data { get; set; }

		public ShowShopVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public DeckManagerCardDataVo[] ownedCards { get; set; }
			public ShopContentDataVo[] shopContentDataList { get; set; }
			public string shopType { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
