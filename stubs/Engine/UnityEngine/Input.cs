// Stand-in for UnityEngine.Input and KeyCode (Unity 4.x): mouse and key state set by EngineRuntime;
// a press is "down" for the one frame after it was queued.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only three members here. Unity's KeyCode has one for each key and button, and these three
	/// values are the same as Unity's.
	/// </summary>
	public enum KeyCode { None = 0, Return = 13, Escape = 27 }

	public sealed class Input
	{
		internal static Vector2 mousePos;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly List<KeyValuePair<int, bool>> queuedButtons = new List<KeyValuePair<int, bool>>();
		static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		static readonly List<KeyCode> keysDown = new List<KeyCode>();

		public static Vector3 mousePosition { get { return mousePos; } }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && held[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && down[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// A key counts only in the frame it goes down, since this stub keeps no held keys; Unity's
		/// anyKey stays true while a key is held.
		/// </summary>
		public static bool anyKey { get { return keysDown.Count > 0 || held[0] || held[1] || held[2]; } }

		internal static void QueueButton(int button, bool isDown)
		{
			lock (queuedButtons) queuedButtons.Add(new KeyValuePair<int, bool>(button, isDown));
		}

		internal static void QueueKey(KeyCode key) { lock (queuedKeys) queuedKeys.Add(key); }

		internal static void BeginFrame()
		{
			lock (queuedButtons)
			{
				// One change per button and frame, so a down and an up queued together take two frames.
				List<KeyValuePair<int, bool>> later = new List<KeyValuePair<int, bool>>();
				bool[] changed = new bool[3];
				foreach (KeyValuePair<int, bool> b in queuedButtons)
				{
					if (b.Key < 0 || b.Key > 2) continue;
					if (changed[b.Key]) { later.Add(b); continue; }
					changed[b.Key] = true;
					if (b.Value) { down[b.Key] = !held[b.Key]; held[b.Key] = true; }
					else { up[b.Key] = held[b.Key]; held[b.Key] = false; }
				}
				queuedButtons.Clear();
				queuedButtons.AddRange(later);
			}
			lock (queuedKeys)
			{
				keysDown.AddRange(queuedKeys);
				queuedKeys.Clear();
			}
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) down[i] = up[i] = false;
			keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++) held[i] = false;
			queuedButtons.Clear();
			queuedKeys.Clear();
			mousePos = Vector2.zero;
		}
	}
}
