// Stand-in for Unity's player loop and scene (not Unity API): the registry of live objects, the
// messages on activation and destruction, timed Destroy, LoadLevel, and one frame's order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static string pendingLevel;
		static readonly Dictionary<string, int> levelIndexes = new Dictionary<string, int>();

		internal static void Register(GameObject g) { objects.Add(g); }
		internal static void RegisterBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.inScene) yield return g;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject g in LiveObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject g in LiveObjects()) if (g.transform.parent == null) roots.Add(g);
			return roots;
		}

		// Awake (once), then OnEnable when enabled: on AddComponent or first activation.
		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Send(mb, "Awake");
			}
			if (!mb.destroyed && mb.isEnabled && mb.go.activeInHierarchy) Messages.Send(mb, "OnEnable");
		}

		internal static void ActivationChanged(GameObject g, bool before)
		{
			bool after = g.activeInHierarchy;
			if (before != after) Propagate(g, after);
		}

		static void Propagate(GameObject g, bool nowActive)
		{
			if (g.destroyed || g.activeInHierarchy != nowActive) return;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed || g.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(mb);
				else
				{
					if (mb.awoken && mb.isEnabled) Messages.Send(mb, "OnDisable");
					Coroutine.StopAll(mb);
				}
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.go.activeSelfFlag) Propagate(child.go, nowActive);
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject) DestroyGameObject((GameObject)obj);
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component) DestroyComponent((Component)obj);
			else obj.destroyed = true;
		}

		static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (Transform child in g.transform.children) Subtree(child.go, list);
		}

		static void DestroyGameObject(GameObject g)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(g, all);
			foreach (GameObject x in all.ToArray())
				foreach (Component c in x.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && IsRunning(mb)) Messages.Send(mb, "OnDisable");
				}
			foreach (GameObject x in all)
			{
				foreach (Component c in x.components.ToArray())
				{
					if (c.destroyed) continue;
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null) TearDown(mb);
					c.destroyed = true;
				}
				x.destroyed = true;
			}
			Transform parent = g.transform.parentTransform;
			if (parent != null) parent.children.Remove(g.transform);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (IsRunning(mb)) Messages.Send(mb, "OnDisable");
				TearDown(mb);
			}
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		// A destroyed behaviour's coroutines and Invokes stop, then it gets OnDestroy if it woke.
		static void TearDown(MonoBehaviour mb)
		{
			Coroutine.StopAll(mb);
			Messages.CancelInvokes(mb);
			if (mb.awoken) Messages.Send(mb, "OnDestroy");
		}

		static void ProcessDestroys(bool all)
		{
			if (pendingDestroy.Count == 0) return;
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = pendingDestroy.Count - 1; i >= 0; i--)
				if (all || pendingDestroy[i].Value <= Time.time)
				{
					due.Insert(0, pendingDestroy[i]);
					pendingDestroy.RemoveAt(i);
				}
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
		}

		static bool KeepOnLoad(GameObject g)
		{
			if (g.dontDestroyOnLoad) return true;
			foreach (Transform child in g.transform.children) if (KeepOnLoad(child.go)) return true;
			return false;
		}

		static void LoadPendingLevel()
		{
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject root in Roots())
				if (!KeepOnLoad(root)) DestroyGameObject(root);
			int index;
			// Indexes here number levels in the order they are first loaded, from 0; Unity takes a
			// level's index from the build settings.
			if (!levelIndexes.TryGetValue(level, out index)) levelIndexes[level] = index = levelIndexes.Count;
			Application.currentLevel = level;
			if (EngineRuntime.SceneBuilder != null) EngineRuntime.SceneBuilder(level);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) Messages.Send(mb, "OnLevelWasLoaded", index);
		}

		// One frame, in Unity's order.
		internal static void Step(float deltaSeconds)
		{
			Time.Advance(deltaSeconds);
			Input.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !IsRunning(mb)) continue;
				mb.started = true;
				Messages.Send(mb, "Start");
			}
			SendToRunning("Update");
			UICamera.ProcessFrame();
			Messages.RunInvokes();
			Coroutine.RunAll(false);
			Holoville.HOTween.HOTween.Advance(Time.deltaTime);
			SendToRunning("LateUpdate");
			Coroutine.RunAll(true);
			ProcessDestroys(false);
			if (pendingLevel != null) LoadPendingLevel();
			Input.EndFrame();
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static bool IsRunning(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.isEnabled && mb.go.activeInHierarchy;
		}

		static void SendToRunning(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && IsRunning(mb) && Messages.Has(mb.GetType(), message)) Messages.Send(mb, message);
		}

		internal static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (IsRunning(mb)) Messages.Send(mb, message, args);
		}

		internal static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
			{
				foreach (Component c in g.components) c.destroyed = true;
				g.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			levelIndexes.Clear();
		}
	}
}
