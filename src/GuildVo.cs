using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Full view of one guild as seen by the local player, who appears in ownMemberVo.
	/// </summary>
	public class GuildVo
	{
		public int guildId { get; set; }
		public string name { get; set; }
		public string description { get; set; }
		public int memberCount { get; set; }
		public int raidPoints { get; set; }
		
		public PlayerGuildVo ownMemberVo { get; set; }
		public PlayerGuildVo[] members { get; set; }
		public PlayerGuildVo[] leaderReplacements { get; set; }
		
		public GuildAccessRightsGlobalVo globalRights { get; set; }
		/// <summary>
		/// Keyed by a string member key, and each value holds the local player's rights against
		/// that member.
		/// </summary>
		public CustomDictionary<string, GuildAccessRightsAgainstMemberVo> rightsAgainstMemberMap { get; set; }
		
		public GuildJoinRequestVo[] joinRequestVos { get; set; }
		public GuildCommentVo[] comments { get; set; }
		public GuildAchievementVo[] achievements { get; set; }
	}
}
