/*
 * Carries a success flag plus nested data with player data and a message.
 */
namespace Dorrefen {
	public class SelectNameVo {

		public bool success { get; set; }
		public SelectNameVo.InnerDataClass data { get; set; }

		public SelectNameVo() {
			
		}

		public class InnerDataClass {

			public PlayerDataVo playerVo { get; set; }
			public string message { get; set; }

			public InnerDataClass() {
			
			}

		}

	}

}
