/*
 * Carries a success flag plus nested data holding only a message string.
 */
namespace Dorrefen {
	public class ResponseWithoutDataVo {

		public bool success { get; set; }
		public ResponseWithoutDataVo.InnerDataClass data { get; set; }

		public ResponseWithoutDataVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
