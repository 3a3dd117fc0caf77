/*
 * Carries a success flag plus nested data holding only a message and a product id string.
 */
namespace Dorrefen {
	public class ResponseWithProductIdVo {

		public bool success { get; set; }
		public ResponseWithProductIdVo.InnerDataClass data { get; set; }

		public ResponseWithProductIdVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public string productId { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
