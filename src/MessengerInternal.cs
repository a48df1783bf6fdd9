/*
 * Keeps one delegate per event name and checks listener signatures around each change to it.
 * OnListenerAdding runs before a listener joins, and OnListenerRemoving before one leaves.
 * OnListenerRemoved runs afterwards and deletes the entry once its delegate is null.
 * OnBroadcasting throws only in RequireListener mode, and only when the event has no entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The event table shared by every Messenger variant. An entry exists while its event has
/// listeners, and all listeners of one event share one signature.
/// </summary>
static internal class MessengerInternal
{
	static public Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	static public readonly MessengerMode DEFAULT_MODE = MessengerMode.DontRequireListener;

	static public void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
	{
		Delegate current;
		if(!eventTable.TryGetValue(eventType, out current))
		{
			// The null entry lets the first listener of any type pass, so that first listener sets
			// the event's signature.
			eventTable.Add(eventType, null);
		}
		else if(current != null && current.GetType() != listenerBeingAdded.GetType())
		{
			throw new InvalidOperationException(string.Format("Messenger: cannot add a {0} listener to event \"{1}\", whose listeners are {2}", listenerBeingAdded.GetType(), eventType, current.GetType()));
		}
	}

	static public void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
	{
		Delegate current;
		if(!eventTable.TryGetValue(eventType, out current) || current == null)
		{
			throw new InvalidOperationException(string.Format("Messenger: event \"{0}\" has no listeners to remove", eventType));
		}
		// Callback<int> and Callback<string> are different types, so removing with a different
		// signature throws.
		if(current.GetType() != listenerBeingRemoved.GetType())
		{
			throw new InvalidOperationException(string.Format("Messenger: cannot remove a {0} listener from event \"{1}\", whose listeners are {2}", listenerBeingRemoved.GetType(), eventType, current.GetType()));
		}
	}

	static public void OnListenerRemoved(string eventType)
	{
		// The indexer throws if the key is missing, so this must run while the entry still exists.
		if(eventTable[eventType] == null)
		{
			eventTable.Remove(eventType);
		}
	}

	static public void OnBroadcasting(string eventType, MessengerMode mode)
	{
		// DontRequireListener, the default, lets a broadcast to an event without listeners pass
		// silently.
		if(mode == MessengerMode.RequireListener && !eventTable.ContainsKey(eventType))
		{
			throw new InvalidOperationException(string.Format("Messenger: event \"{0}\" was broadcast with no listener", eventType));
		}
	}

	static public Exception CreateBroadcastSignatureException(string eventType)
	{
		return new InvalidOperationException(string.Format("Messenger: event \"{0}\" was broadcast with a signature that differs from its listeners'", eventType));
	}
}
