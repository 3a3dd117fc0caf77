/*
 * Price label and currency icon, plus the item type, ids, price and currency id of a shop entry.
 */
using UnityEngine;

namespace Dorrefen
{
	public class ItemPriceBindings : MonoBehaviour
	{
		public UILabel labelPrice;

		public UISprite iconCurrency;

		public string shopItemType;
		public int itemId;
        public int merchantItemId;
		public int price;
		public int itemCurrencyId;

	}
}
