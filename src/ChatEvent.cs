/*
 * Chat event whose type is one of these string constants for PvP lobby channels or battle mode,
 * with public fields that callers fill in for server, player, lobby JSON and opponent.
 */
using UnityEngine;

namespace Dorrefen
{
	public class ChatEvent : GlobalEvent
	{
		//globals
		public const string PVP_LOBBY_DATA_RECEIVED = "PVP_LOBBY_DATA_RECEIVED";

		public const string LEAVE_PVP_LOBBY_DATA_CHANNEL = "LEAVE_PVP_LOBBY_DATA_CHANNEL";
		public const string JOIN_PVP_LOBBY_DATA_CHANNEL = "JOIN_PVP_LOBBY_DATA_CHANNEL";

		public const string ENABLE_BATTLE_MODE_WITH_HUMAN_PLAYER = "ENABLE_BATTLE_MODE_WITH_HUMAN_PLAYER";
		public const string ENABLE_BATTLE_MODE = "ENABLE_BATTLE_MODE";
		public string serverId; 
		public string debugPlayerId;
		/// <summary>
		/// Raw JSON text, stored unparsed.
		/// </summary>
		public string pvpCompleteLobbyDataJSONString;
		public string battleOpponentUserId;
		public string battleOpponentUserName;
		
		public ChatEvent (string type) : base (type, null)
		{
		}
	}
}
