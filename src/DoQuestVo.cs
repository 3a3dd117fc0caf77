/*
 * Carries a success flag plus nested data with a message, an out-of-energy flag, the turn number,
 * combat events and a reload flag.
 */
namespace Dorrefen {
	public class DoQuestVo {

		public bool success { get; set; }
		public DoQuestVo.InnerDataClass data { get; set; }

		public DoQuestVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public bool noEnergy { get; set; }
			public int turn { get; set; }
			public GenericCombatEventVo[] combatEvents { get; set; }
			public bool forceReload { get; set; }


			public InnerDataClass() {
				
			}

		}

	}

}
