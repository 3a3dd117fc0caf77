using System;
using System.Collections.Generic;

namespace Dorrefen
{
	/// <summary>
	/// A card for sale, with its unlock requirements and an optional second price.
	/// </summary>
	public class ShopCardDataVo
	{
		public int itemId { get; set; }
		public string itemName { get; set; }
		public int rarityOrder { get; set; }
		
		public int requiredFactionId { get; set; }
		public string requiredFactionName { get; set; }
		public string requiredFactionImage { get; set; }
		public string requiredFactionUnityImageGraySmall { get; set; }
		public string requiredFactionLevelName { get; set; }
		public int requiredFactionLevelValue { get; set; }
		public string requiredQuestName { get; set; }
		public int requiredLevel { get; set; }
		public int requiredPvpRating { get; set; }
		public int orderValue { get; set; }
		public bool locked { get; set; }

		public int merchantItemId { get; set; }
		public int itemIdCurrency { get; set; }
		
		public int prizeCurrency { get; set; }
		public int level { get; set; }

		/// <summary>
		/// As object, this stays null when no second price is sent, and the AsInt property then
		/// gives -1.
		/// </summary>
		public object merchantItemId2 = null;
		public int merchantItemId2AsInt {
			get {
				if (merchantItemId2 == null) {
					return -1;
				}
				return System.Convert.ToInt32 (merchantItemId2);
			}
		}
		public object itemIdCurrency2 = null;
		public int itemIdCurrency2AsInt {
			get {
				if (itemIdCurrency2 == null) {
					return -1;
				}
				return System.Convert.ToInt32 (itemIdCurrency2);
			}
		}
		public object prizeCurrency2 = null;
		public int prizeCurrency2AsInt {
			get {
				if (prizeCurrency2 == null) {
					return -1;
				}
				return System.Convert.ToInt32 (prizeCurrency2);
			}
		}
		
		/// <summary>
		/// Keys are item ids held as strings, and values are the quantities needed for crafting.
		/// </summary>
		public Dictionary<string, int> craftingItemIdQuantityMap { get; set; }
		public bool limitedDeal { get; set; }

		public ShopCardDataVo()
		{
		}

		/// <summary>
		/// Ascending by orderValue, and equal values compare as 0. List.Sort is not stable, so
		/// cards with equal values may come out in any order.
		/// </summary>
		static Comparison<ShopCardDataVo> srtCompare = delegate(ShopCardDataVo c1, ShopCardDataVo c2) {
            if (c1.orderValue == c2.orderValue) {
                return 0;
            } else if (c1.orderValue > c2.orderValue) {
                return 1;
            } else {
                return -1;
			}
		};
		
		/// <summary>
		/// Sorts the list in place, and a null list throws.
		/// </summary>
		public static void SortCardDataVoListByOrderValue(List<ShopCardDataVo> cards) {
			cards.Sort(srtCompare);
		}
		
		/// <summary>
		/// Ascending by level, with the same rules as the orderValue comparison.
		/// </summary>
		static Comparison<ShopCardDataVo> cmpCompare = delegate(ShopCardDataVo c1, ShopCardDataVo c2) {
            if (c1.level == c2.level) {
                return 0;
            } else if (c1.level > c2.level) {
                return 1;
            } else {
                return -1;
			}
		};
		
		/// <summary>
		/// Sorts the list in place, and a null list throws.
		/// </summary>
		public static void SortCardDataVoListByLevel(List<ShopCardDataVo> cards) {
			cards.Sort(cmpCompare);
		}
	}
}
