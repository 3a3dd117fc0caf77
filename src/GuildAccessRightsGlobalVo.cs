using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Flags for guild-wide actions of the local player, as opposed to the per-member rights in
	/// GuildVo.rightsAgainstMemberMap.
	/// </summary>
	public class GuildAccessRightsGlobalVo
	{
		public bool seeLastOnlineState { get; set; }
		public bool inviteMembers { get; set; }
		public bool changeNameAndDescription { get; set; }
		public bool disbandGuild { get; set; }
		public bool transferGuildLeaderShip { get; set; }
		public bool leaveGuild { get; set; }
		public bool requestJoin { get; set; }
		public bool deleteAllMessages { get; set; }
		
		public bool showGuildLeaderReplacements { get; set; }
		public bool claimGuildLeaderRank { get; set; }
		
		public GuildAccessRightsGlobalVo ()
		{
		}
	}
}
