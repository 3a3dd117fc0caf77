// Stand-in for Steamworks.NET's SteamAPI and Callback<T>: calls queue their result callbacks, and
// SteamAPI.RunCallbacks delivers them to the handlers registered with Callback<T>.Create.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		/// <summary>The running game's app id, as Steam would give it in UserStatsReceived_t.</summary>
		public static ulong AppId;

		static readonly List<object> pending = new List<object>();
		internal static readonly List<ICallback> callbacks = new List<ICallback>();

		public static void RunCallbacks()
		{
			object[] due;
			lock (pending)
			{
				due = pending.ToArray();
				pending.Clear();
			}
			foreach (object result in due)
				foreach (ICallback callback in callbacks.ToArray())
					if (callback.Type == result.GetType())
						callback.Dispatch(result);
		}

		internal static void Queue(object result)
		{
			lock (pending) pending.Add(result);
		}

		/// <summary>Ends the Steam session: queued results and registered handlers are dropped.</summary>
		internal static void Shutdown()
		{
			lock (pending) pending.Clear();
			callbacks.Clear();
		}
	}

	interface ICallback
	{
		Type Type { get; }
		void Dispatch(object result);
	}

	public sealed class Callback<T> : ICallback
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func)
		{
			this.func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			var callback = new Callback<T>(func);
			SteamAPI.callbacks.Add(callback);
			return callback;
		}

		Type ICallback.Type { get { return typeof(T); } }

		void ICallback.Dispatch(object result)
		{
			func((T)result);
		}
	}
}
