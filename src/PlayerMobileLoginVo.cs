using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A stored login that ties a player name to the server it lives on.
	/// </summary>
	public class PlayerMobileLoginVo
	{
		public string playerName { get; set; }

		public string serverId { get; set; }

		public string serverUrl { get; set; }

		public string dateCreated { get; set; }
		
		public PlayerMobileLoginVo()
		{
		}
	}
}
