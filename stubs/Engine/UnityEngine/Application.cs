// Stand-in for UnityEngine.Application (Unity 4.x) and its enums: platform and data path from
// EngineRuntime's settings, LoadLevel (applied at the end of the frame), Quit, OpenURL and the log callback.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { English = 10, German = 15, Greek = 16, Russian = 30 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;
		internal static string currentLevel = "";

		public static RuntimePlatform platform { get { return EngineRuntime.Platform; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string dataPath { get { return EngineRuntime.DataPath; } }
		public static string loadedLevelName { get { return currentLevel; } }
		/// <summary>
		/// Both are fixed here, where Unity reports the device's language and its current network
		/// state.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(string name) { Scene.pendingLevel = name; }

		public static void Quit() { EngineRuntime.QuitRequested = true; }

		public static void OpenURL(string url)
		{
			EngineRuntime.LastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
	}
}
