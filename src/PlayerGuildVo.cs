using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One guild member entry, used for both the members list and the leaderReplacements list in
	/// GuildVo.
	/// </summary>
	public class PlayerGuildVo
	{
		public int playerGuildId { get; set; }
		public int playerId { get; set; }
		public string memberType { get; set; }
		public string name { get; set; }
		public int levelId { get; set; }
		public int lastPlayedInterval { get; set; }
		public string pvpRatingIcon { get; set; }
		
		public PlayerGuildVo()
		{
		}
	}
}
