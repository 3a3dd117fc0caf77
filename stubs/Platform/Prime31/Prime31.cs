// Stand-in for the Prime31 plugins (Flurry analytics, Chartboost for Android): calls are only recorded.
using System.Collections.Generic;

namespace Prime31
{
	public class FlurryAnalytics
	{
		/// <summary>The API key of each session started (stand-in state a test may read).</summary>
		public static readonly List<string> Sessions = new List<string>();

		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			Sessions.Add(apiKey);
		}
	}

	public class ChartboostAndroid
	{
		/// <summary>The app id of each init (stand-in state a test may read).</summary>
		public static readonly List<string> Inits = new List<string>();

		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
		{
			Inits.Add(appId);
		}
	}
}
