/*
 * Lobby row with names and a challenge button; its PvpLobbyPlayerVo and index are internal, so
 * Unity does not serialize them.
 */
using UnityEngine;

namespace Dorrefen
{
	public class PvpLobbyPlayerEntryViewBindings : MonoBehaviour
	{
		public UISprite spriteBackground;
		public UILabel labelPlayerName;
		public UILabel labelVs;
		public UIButton buttonChallenge;
		public UILabel labelOpponentName;

		internal PvpLobbyPlayerVo lobbyPlayerVo;

        internal int index = 0;
    }
}
