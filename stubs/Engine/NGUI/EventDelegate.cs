// Stand-in for NGUI's EventDelegate (NGUI 3.x): a callback kept in the event lists of widgets
// (onChange, onSubmit), run by Execute.
using System;
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	void Execute()
	{
		if (callback != null) callback();
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}

	// Adds the callback unless the list already holds it; returns its delegate.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.callback == callback) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// The copy in an instantiated object calls the copy of its target, as NGUI's does.
	internal EventDelegate CopyFor(IDictionary<object, object> copies)
	{
		object target;
		if (callback == null || callback.Target == null || !copies.TryGetValue(callback.Target, out target)) return this;
		return new EventDelegate((Callback)Delegate.CreateDelegate(typeof(Callback), target, callback.Method));
	}
}
