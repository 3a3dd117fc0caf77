/*
 * Compact member row with a name label, click background, selected flag and PlayerGuildVo.
 */
using UnityEngine;

namespace Dorrefen
{
	public class GuildSmallMemberEntryViewBindings : MonoBehaviour
    {
		public UILabel labelPlayerName;
		public UISprite spriteClickBackground;
		public bool selected;

        public PlayerGuildVo playerGuildVo;
    }
}
