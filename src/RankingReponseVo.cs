/*
 * Carries a success flag plus nested data with ranking entries, the seconds until the next update
 * is possible, and a reload flag.
 */
namespace Dorrefen {
	public class RankingReponseVo {

		public bool success { get; set; }
		public RankingReponseVo.InnerDataClass data { get; set; }

		public RankingReponseVo() {
			
		}

		public class InnerDataClass {

			public PlayerRankingsVo[] rankings { get; set; }
			public int nextUpdatePossibleInSec { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
