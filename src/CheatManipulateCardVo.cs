/*
 * Carries a success flag plus nested data with a message, a card id and whether the own hand
 * changed.
 */
namespace Dorrefen {
	public class CheatManipulateCardVo {

		public bool success { get; set; }
		public CheatManipulateCardVo.InnerDataClass data { get; set; }

		public CheatManipulateCardVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public bool ownHandCardChanged { get; set; }
			public int cardId { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
