/*
 * Carries a success flag plus nested data saying whether a challenge was declined, timed out or
 * accepted, along with the session id, the accepted challenge and a reload flag.
 */
namespace Dorrefen {
	public class UpdateChallengeStateVo {

		public bool success { get; set; }
		public UpdateChallengeStateVo.InnerDataClass data { get; set; }

		public UpdateChallengeStateVo() {
			
		}

		public class InnerDataClass {

			public bool declined { get; set; }
			public bool timeout { get; set; }
			public bool accepted { get; set; }
			public string gameSessionId { get; set; }
			public PvpLobbyChallengeVo acceptedChallengeVo { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
