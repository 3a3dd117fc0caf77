/*
 * Carries a success flag plus nested data on a surrender: whether it happened, the winner's player
 * id, winner and loser rewards, player data, and captcha, session-lost and reload flags.
 */
using LitJson;

namespace Dorrefen {
	public class SurrenderVo {

		public bool success { get; set; }
		public SurrenderVo.InnerDataClass data { get; set; }

		public SurrenderVo() {
			
		}

		public class InnerDataClass {

			public bool surrendered { get; set; }
			public int playerIdWinner { get; set; }
			public FightRewardDataVo fightRewardWinner { get; set; }
			public FightRewardDataVo fightRewardLoser { get; set; }
			public bool captchaNeeded { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public bool sessionLost { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
