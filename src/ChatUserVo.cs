/*
 * Holds a chat user's id, user name and guild id as strings.
 */
namespace Dorrefen {
	public class ChatUserVo {

		public string userId { get; set; }
		public string userName { get; set; }
		public string guildId { get; set; }


		public ChatUserVo() {
			
		}

	}

}
