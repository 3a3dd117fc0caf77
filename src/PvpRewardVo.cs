using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A card unlocked at a PvP rating threshold.
	/// </summary>
	public class PvpRewardVo
	{
		public int cardId { get; set; }
		public bool locked { get; set; }
		public int requiredPvpRating { get; set; }
		
		public PvpRewardVo()
		{
		}
	}
}
