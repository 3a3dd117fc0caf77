/*
 * Row for a PvP challenge with accept, decline and timer widgets; the challenge data and index are
 * internal, so Unity does not serialize them.
 */
using UnityEngine;

namespace Dorrefen
{
	public class PvpChallengeEntryViewBindings : MonoBehaviour
    {
		public UISprite spriteBackground;
		public UILabel labelPlayerName;
		public UIButton buttonAccept;
		public UILabel labelTimer;
		public UIButton buttonDecline;
		public UISprite spriteStartRule;

		internal PvpLobbyChallengeVo challengeVo;

        internal int index = 0;
    }
}
