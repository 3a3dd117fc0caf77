using UnityEngine;

namespace Dorrefen
{
	public class MobileGameWorldVo
	{
		public string serverId { get; set; }

		public string serverUrl { get; set; }
		
		public bool testServer { get; set; }
		
		public MobileGameWorldVo () {
		}
	}
}
