// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events go nowhere.
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		/// <summary>
		/// Records nothing, unlike the SDK.
		/// </summary>
		public static void trackEvent(AdjustEvent adjustEvent)
		{
		}
	}

	public class AdjustEvent
	{
		public AdjustEvent(string eventToken)
		{
			EventToken = eventToken;
		}

		public string EventToken { get; private set; }

		public double Revenue { get; private set; }

		public string Currency { get; private set; }

		public void setRevenue(double amount, string currency)
		{
			Revenue = amount;
			Currency = currency;
		}
	}
}
