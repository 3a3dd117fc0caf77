// Stand-in for the Android Native plugin's UnionAssets.FLE.EventDispatcher: listeners by event name.
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();

	public class EventDispatcher : MonoBehaviour
	{
		readonly Dictionary<string, List<EventHandlerFunction>> listeners = new Dictionary<string, List<EventHandlerFunction>>();

		public void addEventListener(string eventName, EventHandlerFunction handler)
		{
			List<EventHandlerFunction> list;
			if (!listeners.TryGetValue(eventName, out list))
				listeners[eventName] = list = new List<EventHandlerFunction>();
			list.Add(handler);
		}

		public void dispatch(string eventName)
		{
			List<EventHandlerFunction> list;
			if (listeners.TryGetValue(eventName, out list))
				foreach (EventHandlerFunction handler in list.ToArray())
					handler();
		}
	}
}
