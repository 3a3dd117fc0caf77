using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// Compact state of one card in a slot.
	/// </summary>
	public class ShortCardDataVo
	{
		public int cardId { get; set; }
		public int slot { get; set; }
		public bool active { get; set; }
		public int bloodlust { get; set; }
		public int decayCounter { get; set; }
		public int baseDamage { get; set; }
		
		public ShortCardDataVo()
		{
		}
	}
}
