/*
 * Carries a success flag plus nested data for a game update: combat events, the turn, rewards,
 * player data, and flags for combat end, surrender, abort, lost session, client correction, needed
 * update or next turn, exceptions and reload.
 */
using LitJson;

namespace Dorrefen {
	public class UpdateGameStateVo {

		public bool success { get; set; }
		public UpdateGameStateVo.InnerDataClass data { get; set; }

		public UpdateGameStateVo() {
			
		}

		public class InnerDataClass {

			public GenericCombatEventVo[] combatEvents { get; set; }
			public bool combatEnded { get; set; }
			public int turn { get; set; }
			public FightRewardDataVo fightRewardWinner { get; set; }
			public FightRewardDataVo fightRewardLoser { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public bool surrendered { get; set; }
			public bool aborted { get; set; }
			public bool sessionLost { get; set; }
			public bool clientCorrectionNecessary { get; set; }
			public bool updateNecessary { get; set; }
			public bool nextTurnNecessary { get; set; }
			/// <summary>
			/// Stays as LitJson's untyped JsonData, so its contents are read by key rather than
			/// through typed properties.
			/// </summary>
			public JsonData missedCombatEventsMap { get; set; }
			public bool exception { get; set; }
			public bool forceReload { get; set; }


			public InnerDataClass() {
				
			}

		}

	}

}
