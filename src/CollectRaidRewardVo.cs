/*
 * Carries a success flag plus nested data with player data, a ruby amount, a message, a reload
 * flag and a string-keyed map of integer quantities.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class CollectRaidRewardVo {

		public bool success { get; set; }
		public CollectRaidRewardVo.InnerDataClass data { get; set; }

		public CollectRaidRewardVo() {
			
		}

		public class InnerDataClass {

			public PlayerDataVo playerVo { get; set; }
			public Dictionary<string,int> rewardItemIdQuantityMap { get; set; }
			public int rewardRubies { get; set; }
			public bool forceReload { get; set; }
			public string message { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
