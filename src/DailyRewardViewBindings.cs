/*
 * Icon, currency sprite and amount label for one daily reward slot, plus a received marker.
 */
using UnityEngine;

namespace Dorrefen
{
	public class DailyRewardViewBindings : MonoBehaviour
	{
		public UISprite iconReward;
		public UISprite currencyIconReward;
		public UILabel labelCurrencyReward;

		public UISprite iconReceived;
	}
}
