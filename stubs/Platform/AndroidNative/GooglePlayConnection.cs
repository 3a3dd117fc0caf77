// Stand-in for the Android Native plugin's GooglePlayConnection: connecting to Google Play succeeds.
using System;

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	bool connected;

	public static bool CheckState()
	{
		return instance.connected;
	}

	public void connect()
	{
		Later(() =>
		{
			connected = true;
			if (ActionConnectionResultReceived != null)
				ActionConnectionResultReceived(new GooglePlayConnectionResult());
		});
	}
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess { get { return true; } }
}
