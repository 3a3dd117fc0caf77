/*
 * Carries a success flag plus nested data with a message and whether the tutorial was already
 * completed.
 */
namespace Dorrefen {
	public class SelectStartdeckVo {

		public bool success { get; set; }
		public SelectStartdeckVo.InnerDataClass data { get; set; }

		public SelectStartdeckVo() {
			
		}

		public class InnerDataClass {

			public bool tutorialAlreadyCompleted { get; set; }
			public string message { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
