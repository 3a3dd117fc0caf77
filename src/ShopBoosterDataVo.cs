using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A booster for sale, with a normal price and an optional second price.
	/// </summary>
	public class ShopBoosterDataVo
	{
		public int boosterId { get; set; }
		public bool lightBooster { get; set; }
		public string name { get; set; }
		public string unityImage { get; set; }

		public int merchantBoosterId { get; set; }
		public int itemIdCurrency { get; set; }
		public int prizeCurrency { get; set; }
		
		/// <summary>
		/// The second price fields are objects so that a missing value stays null; read them
		/// through the AsInt properties.
		/// </summary>
		public object prizeCurrency2 = null;
		public object itemIdCurrency2 = null;
		public object merchantBoosterId2 = null;
		
		/// <summary>
		/// Gives -1 when the field is null, so -1 means there is no second price. Any other value
		/// goes through Convert.ToInt32, which throws if it cannot be converted.
		/// </summary>
		public int prizeCurrency2AsInt {
			get {
				if (prizeCurrency2 == null) {
				    return -1;
				}
				return System.Convert.ToInt32 (prizeCurrency2);
			}
		}

		public int itemIdCurrency2AsInt {
			get {
				if (itemIdCurrency2 == null) {
				    return -1;
				}
				return System.Convert.ToInt32 (itemIdCurrency2);
			}
		}

		public int merchantBoosterId2AsInt {
			get {
				if (merchantBoosterId2 == null) {
				    return -1;
				}
				return System.Convert.ToInt32 (merchantBoosterId2);
			}
		}

		public bool limitedDeal { get; set; }

		public ShopBoosterDataVo()
		{
		}
	}
}
