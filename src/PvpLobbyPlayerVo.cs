using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One player shown in the PvP lobby.
	/// </summary>
	public class PvpLobbyPlayerVo
	{
		public string playerServerId { get; set; }
		public int playerId { get; set; }
		public string playerName { get; set; }
		public string opponentName { get; set; }
		
		public PvpLobbyPlayerVo()
		{
		}
	}
}
