// Stand-in for the Prime31 plugins (Flurry analytics, Chartboost for Android): calls go nowhere.
namespace Prime31
{
	public class FlurryAnalytics
	{
		public static void startSession(string apiKey, bool enableCrashReporting)
		{
		}
	}

	public class ChartboostAndroid
	{
		public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
		{
		}
	}
}
