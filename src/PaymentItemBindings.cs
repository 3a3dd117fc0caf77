/*
 * Widgets for one payment offer, plus its offer price id and whether it is a starter pack.
 */
using UnityEngine;

namespace Dorrefen
{
	public class PaymentItemBindings : MonoBehaviour
	{
		public UILabel labelStarterPack;
		public UILabel labelQuantity;
		public UILabel labelPrice;
		public UISprite spriteBackground;
		public UISprite spriteItem;

		public int offerPriceId;
		public bool isStarterPack;
	}
}
