/*
 * Carries a success flag plus nested data with a message, an out-of-energy flag, a reload flag,
 * and a captcha flag together with its question.
 */
namespace Dorrefen {
	public class CheckQuestVo {

		public bool success { get; set; }
		public CheckQuestVo.InnerDataClass data { get; set; }

		public CheckQuestVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public bool noEnergy { get; set; }
			public bool forceReload { get; set; }
			public bool captchaNeeded { get; set; }
			public string captchaQuestion { get; set; }


			public InnerDataClass() {
				
			}

		}

	}

}
