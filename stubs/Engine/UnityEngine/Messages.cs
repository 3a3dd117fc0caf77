// Stand-in for Unity's message sending (not Unity API): calls Awake, Update, OnClick... by name
// through reflection at any access level, and runs Invoke / InvokeRepeating. An exception thrown
// by a message is logged through Debug.LogException and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		sealed class InvokeCall
		{
			public MonoBehaviour owner;
			public string method;
			public float time, repeatRate;
		}

		static readonly List<InvokeCall> invokes = new List<InvokeCall>();

		static MethodInfo[] Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			lock (cache)
			{
				if (cache.TryGetValue(key, out found)) return found;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
				found = list.ToArray();
				cache[key] = found;
			}
			return found;
		}

		internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
			return true;
		}

		// Sends a message by name; returns whether the target had a method of that name.
		internal static bool Send(Component target, string name, params object[] args)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			// A missing method only gives false here, whereas Unity's SendMessage, with its
			// default options, logs an error when no script takes the message.
			if (methods.Length == 0) return false;
			MethodInfo chosen = null;
			object[] callArgs = args;
			foreach (MethodInfo m in methods)
				if (Fits(m.GetParameters(), args)) { chosen = m; break; }
			if (chosen == null)
				foreach (MethodInfo m in methods)
					if (m.GetParameters().Length == 0) { chosen = m; callArgs = new object[0]; break; }
			if (chosen == null) return false;
			try
			{
				chosen.Invoke(target, callArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeatRate)
		{
			invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + delay, repeatRate = repeatRate });
		}

		internal static void CancelInvokes(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.owner == (object)owner);
		}

		internal static void RunInvokes()
		{
			foreach (InvokeCall call in invokes.ToArray())
			{
				if (!invokes.Contains(call) || call.time > Time.time) continue;
				if (call.owner.destroyed) { invokes.Remove(call); continue; }
				if (call.repeatRate > 0f) call.time += call.repeatRate;
				else invokes.Remove(call);
				if (!Send(call.owner, call.method))
					Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
			}
		}

		internal static void Reset() { invokes.Clear(); }
	}
}
