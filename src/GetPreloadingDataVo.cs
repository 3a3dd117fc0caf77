/*
 * Carries a success flag plus nested data listing the available card ids, along with string-keyed
 * maps of string arrays for booster, quest, location, preconstructed deck and faction images.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class GetPreloadingDataVo {

		public bool success { get; set; }
		public GetPreloadingDataVo.InnerDataClass data { get; set; }

		public GetPreloadingDataVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public int[] availableCardIds { get; set; }
			/// <summary>
			/// Each map that is never assigned stays null rather than empty, so check it before
			/// lookups.
			/// </summary>
			public Dictionary<string, string[]> availableBoosterImagesMap { get; set; }
			public Dictionary<string, string[]> availableQuestImagesMap { get; set; }
			public Dictionary<string, string[]> availableLocationImagesMap { get; set; }
			public Dictionary<string, string[]> availablePreconstructedDeckImagesMap { get; set; }
			public Dictionary<string, string[]> availableFactionImagesMap { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
