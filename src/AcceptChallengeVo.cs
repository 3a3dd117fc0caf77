/*
 * Carries a success flag plus a nested data object describing a challenge acceptance: problem and
 * accepted flags, a game session id, the accepted challenge and a reload flag.
 */
namespace Dorrefen {
	public class AcceptChallengeVo {

		public bool success { get; set; }
		public AcceptChallengeVo.InnerDataClass data { get; set; }


		public AcceptChallengeVo() {
			
		}

		public class InnerDataClass {

			public bool problem { get; set; }
			public bool accepted { get; set; }
			public string gameSessionId { get; set; }
			public PvpLobbyChallengeVo acceptedChallengeVo { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
