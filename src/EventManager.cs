/*
 * Keeps one combined listener per event type string. Adding the same listener twice makes it run
 * twice, and each removal takes off one copy. Dispatching sends a new VEvent carrying the type to
 * every listener. It does nothing for a type never added or one whose listeners have all been
 * removed.
 */
using System.Collections.Generic;

public delegate void EventListener(VEvent e);

public class VEvent
{
	public string type;
}

public static class EventManager
{
	static Dictionary<string, EventListener> listeners = new Dictionary<string, EventListener>();

	public static void addEventlistener(string type, EventListener listener)
	{
		EventListener l;
		// A missing type leaves l null, and null plus a delegate is just that delegate.
		listeners.TryGetValue(type, out l);
		listeners[type] = l + listener;
	}

	public static void removeEvent(string type, EventListener listener)
	{
		EventListener l;
		// Removing the last listener stores null under the type instead of deleting the key;
		// dispatchEvent checks for that null.
		if (listeners.TryGetValue(type, out l))
			listeners[type] = l - listener;
	}

	public static void dispatchEvent(string type)
	{
		EventListener l;
		if (listeners.TryGetValue(type, out l) && l != null)
			l(new VEvent { type = type });
	}
}
