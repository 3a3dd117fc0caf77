/*
 * Carries a success flag plus nested data with owned cards, lobby players, a reload flag and a map
 * of lobby challenges keyed by string.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class PvpLobbyDefaultResponse {

		public bool success { get; set; }
		public PvpLobbyDefaultResponse.InnerDataClass data { get; set; }

		public PvpLobbyDefaultResponse() {
			
		}

		public class InnerDataClass {

			public DeckManagerCardDataVo[] ownedCards { get; set; }
			public PvpLobbyPlayerVo[] pvpLobbyPlayerVosList { get; set; }
			public Dictionary<string, PvpLobbyChallengeVo> pvpLobbyChallengeVosMap { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
