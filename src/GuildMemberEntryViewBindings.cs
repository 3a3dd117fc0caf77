/*
 * Row widgets for one guild member: name, online state and rank icons, degrade, promote and kick
 * buttons, and the PlayerGuildVo it represents.
 */
using UnityEngine;

namespace Dorrefen
{
	public class GuildMemberEntryViewBindings : MonoBehaviour
	{
		public UILabel labelPlayerName;
        public UILabel labelOnlineState;
        public UISprite spriteBackground;
        public UISprite spriteEloRankIcon;
        public UISprite spriteGuildRankIcon;
        public UISprite spriteOnlineIcon;
		public UIButton buttonDegradeMember;
		public UIButton buttonPromoteMember;
		public UIButton buttonKickMember;
		
		public PlayerGuildVo playerGuildVo;
	}
}
