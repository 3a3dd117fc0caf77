/*
 * Pairs a list of card ids with a purchase result object.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class BuyInfoVo {

		public List<int> cardIds { get; set; }
		public BuyItemResultVo result;

		public BuyInfoVo() {
			
		}

	}
}
