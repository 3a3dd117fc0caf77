/*
 * Row for a guild join request: one label holds a guild or player name, with cancel, accept and
 * decline buttons and its GuildJoinRequestVo.
 */
using UnityEngine;

namespace Dorrefen
{
    public class GuildJoinRequestEntryViewBindings : MonoBehaviour
    {
		public UISprite spriteBackground;
		public UISprite spriteEloRankIcon;
		public UILabel labelGuildNameOrPlayerName;
		public UILabel labelComment;
		public UIButton buttonCancelRequest;
		public UIButton buttonAcceptRequest;
		public UIButton buttonDeclineRequest;

		public GuildJoinRequestVo joinRequestVo;
    }
}
