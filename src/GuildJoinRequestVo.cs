using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A pending request by a player to join a guild.
	/// </summary>
	public class GuildJoinRequestVo
	{
		public int requestId { get; set; }
		public string comment { get; set; }
		public string playerName { get; set; }
		public int playerId { get; set; }
		public string guildName { get; set; }
		public int guildId { get; set; }
		public int playerLevelId { get; set; }
		public string playerPvpRatingIcon { get; set; }
		
		public GuildJoinRequestVo()
		{
		}
	}
}
