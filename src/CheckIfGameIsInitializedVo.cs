/*
 * Carries a success flag plus nested data telling whether the game was aborted or initialized,
 * with its session id, a first-turn flag, any combat events and a reload flag.
 */
namespace Dorrefen {
	public class CheckIfGameIsInitializedVo {

		public bool success { get; set; }
		public CheckIfGameIsInitializedVo.InnerDataClass data { get; set; }

		public CheckIfGameIsInitializedVo() {
			
		}

		public class InnerDataClass {

			public bool aborted { get; set; }
			public bool initialized { get; set; }
			public string gameSessionId { get; set; }
			public bool firstTurn { get; set; }
			public GenericCombatEventVo[] combatEvents { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
