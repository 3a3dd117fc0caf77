/*
 * Row widgets for one guild in a list, with a details button and the GuildVo the row belongs to.
 */
using UnityEngine;

namespace Dorrefen
{
	public class GuildEntryViewBindings : MonoBehaviour
	{
		public UILabel labelGuildName;
		public UILabel labelGuildDescription;
		public UILabel labelMemberCount;
		public UILabel labelRaidPoints;
		public UIButton buttonShowGuildDetails;
		public UISprite backgroundRow;

		public GuildVo guildVo;
	}
}
