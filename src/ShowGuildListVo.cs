/*
 * Carries a success flag plus nested data for a guild list: the guilds with their total count and
 * offset, the sort column, the own guild, the player's join requests, and guild-membership and
 * reload flags.
 */
namespace Dorrefen {
	public class ShowGuildListVo {

		public bool success { get; set; }
		public ShowGuildListVo.InnerDataClass data { get; set; }

		public ShowGuildListVo() {
			
		}

		public class InnerDataClass {

			public string message { get; set; }
			public int totalGuildCount { get; set; }
			public GuildVo[] guildList { get; set; }
			public int offset { get; set; }
			public bool isInGuild { get; set; }
			public GuildJoinRequestVo[] ownJoinRequestList { get; set; }
			public string sortColumn { get; set; }
			public bool forceReload { get; set; }
			public GuildVo ownGuild { get; set; }

			public InnerDataClass() {
				
			}

		}

	}

}
