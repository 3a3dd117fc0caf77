/*
 * Carries a success flag plus nested data with abort and silent-abort flags, a game session id and
 * a reload flag.
 */
namespace Dorrefen {
	public class CheckIfOpponentFoundVo {

		public bool success { get; set; }
		public CheckIfOpponentFoundVo.InnerDataClass data { get; set; }

		public CheckIfOpponentFoundVo() {
			
		}

		public class InnerDataClass {

			public bool aborted { get; set; }
            public bool silentAbort { get; set; }
			public string gameSessionId { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
