// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events are only recorded.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		/// <summary>Every event tracked so far (stand-in state a test may read).</summary>
		public static readonly List<AdjustEvent> Tracked = new List<AdjustEvent>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			Tracked.Add(adjustEvent);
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
