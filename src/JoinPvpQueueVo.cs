/*
 * Carries a success flag plus nested data saying whether the player was already in the queue and
 * whether to reload.
 */
namespace Dorrefen {
	public class JoinPvpQueueVo {

		public bool success { get; set; }
		public JoinPvpQueueVo.InnerDataClass data { get; set; }

		public JoinPvpQueueVo() {
			
		}

		public class InnerDataClass {

			public bool alreadyInQueue { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
