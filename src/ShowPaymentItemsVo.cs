/*
 * Carries a success flag plus nested data with a message, player data, a starter-pack flag, a
 * reload flag, and payment offers grouped into lists under string keys.
 */
using System.Collections.Generic;

namespace Dorrefen {
	public class ShowPaymentItemsVo {

		public bool success { get; set; }
		public ShowPaymentItemsVo.InnerDataClass data { get; set; }

		public ShowPaymentItemsVo() {
			
		}
		
		public class InnerDataClass {

			public string message { get; set; }
			public PlayerDataVo playerVo { get; set; }
			public bool starterPackBought { get; set; }
			public Dictionary<string, List<PaymentOfferDataVo>> providerIdPaymentOfferMap { get; set; }
			public bool forceReload { get; set; }


			public InnerDataClass() {
				
			}

		}

	}

}
