using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// One guild member's progress on a raid quest.
	/// </summary>
	public class RaidMemberProgressVo
	{
		public int playerId { get; set; }
		public string playerName { get; set; }
		public int level { get; set; }
		public bool isLootCollected { get; set; }
		public int numSuccess { get; set; }
		
		public RaidMemberProgressVo()
		{
		}
	}
}
