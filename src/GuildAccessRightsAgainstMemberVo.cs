using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Each flag says whether the local player may do that action to one particular guild member.
	/// </summary>
	public class GuildAccessRightsAgainstMemberVo
	{
		public bool kickMember { get; set; }
		public bool promoteToOfficer { get; set; }
		public bool degradeOfficier { get; set; }
		
		public GuildAccessRightsAgainstMemberVo()
		{
		}
	}
}
