/*
 * Carries a success flag plus nested data holding a chat user id, a chat guild id and a chat
 * access token, all as strings.
 */
namespace Dorrefen {
	public class CreateNewChatAccessTokenVo {

		public bool success { get; set; }
		public CreateNewChatAccessTokenVo.InnerDataClass data { get; set; }


		public CreateNewChatAccessTokenVo() {
			
		}

		public class InnerDataClass {

			public string chatUserId { get; set; }
			public string chatGuildId { get; set; }
			public string chatAccessToken { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
