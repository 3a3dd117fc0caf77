/*
 * Carries a success flag plus nested data for a round: combat events, the turn, player data,
 * winner and loser rewards, and several status flags.
 */
using LitJson;

namespace Dorrefen {
	public class NextRoundVo {

		public bool success { get; set; }
		public NextRoundVo.InnerDataClass data { get; set; }

		public NextRoundVo() {
			
		}

		public class InnerDataClass {

			public GenericCombatEventVo[] combatEvents { get; set; }
			public int turn { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public FightRewardDataVo fightRewardWinner { get; set; }
			public FightRewardDataVo fightRewardLoser { get; set; }
			public bool captchaNeeded { get; set; }
			public bool showTutorialPopup { get; set; }
			public bool exception { get; set; }
			public bool sessionLost { get; set; }
			public bool forceReload { get; set; }
			public bool clientCorrectionNecessary { get; set; }
			/// <summary>
			/// Kept as LitJson's untyped JsonData, so its contents are read by key with type checks
			/// rather than through typed properties.
			/// </summary>
			public JsonData missedCombatEventsMap { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
