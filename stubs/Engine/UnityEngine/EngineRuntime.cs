// The engine stand-in's driver (not Unity API): the settings, the frame step, input for the player
// and the tests, the scene roots, and a reset for a fresh game in the same process.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineRuntime
	{
		static TextWriter logWriter = Console.Error;
		static bool quitSent;
		internal static int mainThread;

		// Settings.
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static string PrefsFolder = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Dorrefen_Data");
		// Host (or "*.suffix") -> base address, e.g. "*.example" -> "http://127.0.0.1:5000".
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public static TextWriter LogWriter { get { return logWriter; } set { logWriter = value ?? TextWriter.Null; } }
		// Answers to Java calls of AndroidJavaObject/AndroidJavaClass, keyed "<class>.<member>"; the
		// platform stand-ins add theirs. Kept by Reset.
		public static readonly Dictionary<string, Func<object[], object>> JavaAnswers = new Dictionary<string, Func<object[], object>> {
			{ "java.util.Locale.getDisplayLanguage", a => "English" },
			{ "java.util.Locale.getLanguage", a => "en" } };
		// Builds a scene on Application.LoadLevel; the default makes one blank "<scene>ViewBindings" root.
		public static Action<string> SceneBuilder = DefaultSceneBuilder;

		// What the game asked of the application.
		public static bool QuitRequested;
		public static string LastOpenedUrl;

		public static void DefaultSceneBuilder(string sceneName) { CreatePlaceholder(sceneName + "ViewBindings"); }

		// Runs one frame of deltaSeconds real time.
		public static void Step(float deltaSeconds)
		{
			mainThread = Environment.CurrentManagedThreadId;
			Scene.Step(deltaSeconds);
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				Scene.SendToAll("OnApplicationQuit");
			}
		}

		// Input for the next frame: the pointer (mouse, and touch 0 on mobile) and what is under it.
		public static void SetPointer(Vector2 screenPosition, GameObject over)
		{
			Input.mousePos = screenPosition;
			UICamera.hoveredObject = over;
		}

		public static void PointerButton(int button, bool down) { Input.QueueButton(button, down); }

		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		public static GameObject CreatePlaceholder(string name)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			return go;
		}

		public static GameObject[] SceneRoots() { return Scene.Roots().ToArray(); }

		public static void Reset()
		{
			Scene.Reset();
			Coroutine.Reset();
			Messages.Reset();
			Holoville.HOTween.HOTween.Reset();
			Time.Reset();
			Input.Reset();
			UICamera.Reset();
			Localization.Load(null);
			PlayerPrefs.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Application.currentLevel = "";
			Application.logCallback = null;
			QuitRequested = false;
			mainThread = 0;
			quitSent = false;
			LastOpenedUrl = null;
		}
	}
}
