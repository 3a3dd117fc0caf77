// Stand-in for UnityEngine.Screen, Resolution, QualitySettings, SystemInfo, Handheld and Network
// (Unity 4.x): plain values that keep what the game sets.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Screen
	{
		static int w = 1920, h = 1080;
		static bool full = true;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get { return full; } set { full = value; } }

		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[] {
					new Resolution { width = 1280, height = 720 },
					new Resolution { width = 1600, height = 900 },
					new Resolution { width = 1920, height = 1080 } };
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			w = width;
			h = height;
			full = fullscreen;
		}

		internal static void Reset() { SetResolution(1920, 1080, true); }
	}

	public sealed class QualitySettings : Object
	{
		static int level = 3;
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index >= 0 && index < levelNames.Length) level = index;
		}

		internal static void Reset() { level = 3; }
	}

	public sealed class SystemInfo
	{
		public static string deviceName { get { return "stand-in-device"; } }
	}

	public sealed class Handheld
	{
		public static void Vibrate() { }
	}

	public sealed class NetworkPlayer
	{
		public string ipAddress { get { return "127.0.0.1"; } }
	}

	public sealed class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}
}
