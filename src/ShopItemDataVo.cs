using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A shop item, with a normal price and an optional second price.
	/// </summary>
	public class ShopItemDataVo
	{
		//Normal Pricing
		public int itemId { get; set; }
		public int quantity { get; set; }
		
		public string image { get; set; }
		public string name { get; set; }
		public int orderValue { get; set; }
		
		public int merchantItemId { get; set; }
		public int itemIdCurrency { get; set; }
		public int prizeCurrency { get; set; }
		
		public string description { get; set; }
		public int requiredLevel { get; set; }
		public bool locked { get; set; }
		public bool owned { get; set; }
		
		//Extra Pricing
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
		
		public bool limitedDeal { get; set; }
		
		public ShopItemDataVo()
		{
		}
	}
}
