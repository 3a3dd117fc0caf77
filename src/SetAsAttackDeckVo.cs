/*
 * Carries a success flag plus nested data with a message and a reload flag.
 */
namespace Dorrefen {
	public class SetAsAttackDeckVo {

		public bool success { get; set; }
		public SetAsAttackDeckVo.InnerDataClass data { get; set; }

		public SetAsAttackDeckVo (){
			
		}
		
		public class InnerDataClass {

			public string message { get; set; }
			public bool forceReload{ get; set; }

			public InnerDataClass() {
			
			}
		
		}

	}

}
