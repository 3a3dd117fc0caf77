/*
 * Carries a success flag plus nested data with a message, whether the answer was wrong, and
 * whether another captcha is needed along with its question text.
 */
namespace Dorrefen {
	public class AnswerCaptchaVo {

		public bool success { get; set; }
		public AnswerCaptchaVo.InnerDataClass data { get; set; }

		public AnswerCaptchaVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public bool wrongAnswer { get; set; }
			public bool captchaNeeded { get; set; }
			public string captchaQuestion { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
