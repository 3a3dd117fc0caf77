/*
 * Carries a success flag plus nested data with a message, player data, purchase info and a reload
 * flag.
 */
namespace Dorrefen {
	public class BuyItemVo {

		public bool success { get; set; }
		public BuyItemVo.InnerDataClass data { get; set; }

		public BuyItemVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public BuyInfoVo buyInfo { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
