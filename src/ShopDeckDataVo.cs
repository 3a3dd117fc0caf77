using System;

namespace Dorrefen
{	
	/// <summary>
	/// A deck for sale, with a normal price and an optional second price.
	/// </summary>
	public class ShopDeckDataVo
	{
		//Normal Pricing
		public int deckId { get; set; }
		public string unityImage { get; set; }
		public string name { get; set; }
		
		public string description { get; set; }
		public int orderValue { get; set; }
		
		public int merchantDeckId { get; set; }
		public int itemIdCurrency { get; set; }
		public int prizeCurrency { get; set; }

		//Extra Pricing
		public object merchantDeckId2 = null;

		public int merchantDeckId2AsInt {
			get {
				if (merchantDeckId2 == null) {
					return -1;
				}
				return System.Convert.ToInt32 (merchantDeckId2);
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
				
		public string deckCardsDescription { get; set; }
		public bool limitedDeal { get; set; }
		
		public ShopDeckDataVo()
		{
		}
	}
}
