using UnityEngine;

namespace Dorrefen
{
	/// <summary>
	/// A purchasable payment offer, where price and quantity are kept as display strings.
	/// </summary>
	public class PaymentOfferDataVo
	{
		public int providerId { get; set; }
		public int offerPriceId { get; set; }
		
		public string image { get; set; }
		public string name { get; set; }
		public string quantity { get; set; }
		public string price { get; set; }
		public string priceCurrencyPrefix { get; set; }
		
		public string currencyCode { get; set; }
		public string currencySymbol { get; set; }
		public string languageCode { get; set; }
		
		public bool isStarterPackage { get; set; }
		public bool isSmallSalesPackage { get; set; }
		public bool isBigSalesPackage { get; set; }
		
		/// <summary>
		/// Held as object because the reply may leave it out; read it through buyLimitAsInt.
		/// </summary>
		public object buyLimit { get; set; }
		/// <summary>
		/// Gives -1 when buyLimit is null. Any other value is converted with Convert.ToInt32, which
		/// throws on a value that cannot be converted.
		/// </summary>
		public int buyLimitAsInt {
			get {
				if (buyLimit == null) {
					return -1;
				}
				return System.Convert.ToInt32 (buyLimit);
			}
		}
		
		public PaymentOfferDataVo()
		{
		}
	}
}
