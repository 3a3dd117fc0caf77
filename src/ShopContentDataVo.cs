using System;
using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// One merchant's stock and the time until it refreshes.
	/// </summary>
	public class ShopContentDataVo
	{
		public int merchantId{ get; set; }
		public string merchantName { get; set; }
		
		public List<ShopCardDataVo> soldCards { get; set; }
		public List<ShopBoosterDataVo> soldBoosters { get; set; }
		public List<ShopItemDataVo> soldItems { get; set; }
		public List<ShopDeckDataVo> soldDecks { get; set; }
		
		/// <summary>
		/// The refresh time comes in three separate parts, hours, minutes and seconds, each -1 when
		/// left out, so 1, 30 and 0 means 1h30m0s.
		/// </summary>
		public object nextUpdateInH = null;
		public int nextUpdateInHAsInt {
			get {
				if (nextUpdateInH == null) {
					return -1;
				}
				return System.Convert.ToInt32 (nextUpdateInH);
			}
		}
		
		public object nextUpdateInMin = null;
		public int nextUpdateInMinAsInt {
			get {
				if (nextUpdateInMin == null) {
					return -1;
				}
				return System.Convert.ToInt32 (nextUpdateInMin);
			}
		}
		
		public object nextUpdateInSec = null;
		public int nextUpdateInSecAsInt {
			get {
				if (nextUpdateInSec == null) {
					return -1;
				}
				return System.Convert.ToInt32 (nextUpdateInSec);
			}
		}
		
		public List<int> ownedItemIds { get; set; }

		public ShopContentDataVo()
		{
		}
	}
}
