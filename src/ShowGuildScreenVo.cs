/*
 * Carries a success flag plus nested data with one guild, whether the player is in a guild, the
 * player's own join request and a reload flag.
 */
namespace Dorrefen {
	public class ShowGuildScreenVo {

		public bool success { get; set; }
		public ShowGuildScreenVo.InnerDataClass data { get; set; }

		public ShowGuildScreenVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public GuildVo guildVo { get; set; }
			public bool isInGuild { get; set; }
			public GuildJoinRequestVo ownJoinRequestVo { get; set; }
			public bool forceReload { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
