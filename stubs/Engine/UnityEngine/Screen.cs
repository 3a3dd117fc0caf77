// Stand-in for UnityEngine.Screen, Resolution, QualitySettings, SystemInfo, Handheld and Network
// (Unity 4.x): plain values that keep what the game sets; as a Unity player does, the resolution,
// full screen and quality level are kept in PlayerPrefs for the next start.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Screen
	{
		static int w, h;
		static bool full, loaded;

		static void Load()
		{
			if (loaded) return;
			loaded = true;
			w = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
			h = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
			full = PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1) != 0;
		}

		public static int width { get { Load(); return w; } }
		public static int height { get { Load(); return h; } }
		public static bool fullScreen { get { Load(); return full; } set { SetResolution(width, height, value); } }

		/// <summary>
		/// A fixed list here; Unity lists the modes the display supports.
		/// </summary>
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

		/// <summary>
		/// Applied at once here; Unity switches after the current frame ends, so width and height
		/// keep their old values until then.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			loaded = true;
			w = width;
			h = height;
			full = fullscreen;
			PlayerPrefs.SetInt("Screenmanager Resolution Width", w);
			PlayerPrefs.SetInt("Screenmanager Resolution Height", h);
			PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", full ? 1 : 0);
		}

		internal static void Reset() { loaded = false; }
	}

	public sealed class QualitySettings : Object
	{
		static int level = -1;
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel()
		{
			if (level < 0) level = PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
			return level;
		}
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index < 0 || index >= levelNames.Length) return;
			level = index;
			PlayerPrefs.SetInt("UnityGraphicsQuality", index);
		}

		internal static void Reset() { level = -1; }
	}

	public sealed class SystemInfo
	{
		public static string deviceName { get { return "stand-in-device"; } }
	}

	public sealed class Handheld
	{
		/// <summary>
		/// Does nothing here; Unity vibrates a handheld device.
		/// </summary>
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
