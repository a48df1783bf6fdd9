/*
 * Keeps a string-keyed event bus: listeners register a callback under an event name, and Broadcast
 * invokes every callback stored under that name. The four static classes cover zero to three
 * arguments, and all of them read and write the same MessengerInternal.eventTable. One event name
 * therefore holds a single multicast delegate, and its type must match the arity and argument
 * types used to add, remove and broadcast it. MessengerInternal is called before each add, remove
 * and broadcast, and after each remove, around the dictionary updates made here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MessengerMap = System.Collections.Generic.Dictionary<string, System.Delegate>;

public static class Messenger
{
	/// <summary>
	/// Holds a reference to the shared dictionary, so every Messenger class and generic
	/// instantiation sees the same entries.
	/// </summary>
	static private Dictionary<string, Delegate>	eventTable = MessengerInternal.eventTable;

	//-- Message handling
	static public void AddListener(string eventType, Callback handler)
	{
		// The indexer read on the next line needs the key to exist once this returns.
		MessengerInternal.OnListenerAdding(eventType, handler);
		// The cast throws InvalidCastException if the stored delegate has another signature; a
		// null entry casts to null, and combining null with handler yields just handler. Adding
		// the same handler twice makes it run twice.
		eventTable[eventType] = (Callback)eventTable[eventType] + handler;
	}
	
	//-----------------------------------------------------------------------------
	// Removes an observer from this object's notification list
	//-----------------------------------------------------------------------------
	static public void RemoveListener(string eventType, Callback handler)
	{
		MessengerInternal.OnListenerRemoving(eventType, handler);
		// Delegate subtraction removes the last matching occurrence of handler and yields null
		// when no handler is left; removing a handler that is not present leaves the entry
		// unchanged.
		eventTable[eventType] = (Callback)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	//-----------------------------------------------------------------------------
	// Looks for a notification of the specified name in the list and invokes it if found
	//-----------------------------------------------------------------------------
	static public void Broadcast(string eventType)
	{
		// Uses MessengerInternal.DEFAULT_MODE when the caller gives no mode.
		Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
	}
	
	static public void Broadcast(string eventType, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);

		Delegate		tempDelegate;
		
		// An event name that has no entry is skipped silently, while an entry whose value is null
		// or of another delegate type reaches the throw below.
		if (eventTable.TryGetValue(eventType, out tempDelegate))
		{
			Callback callback = tempDelegate as Callback;
			
			if (callback != null)
			{
				// Handlers run in the order they were added, and an exception from one stops the
				// rest.
				callback();
			}
			else 
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
/// Each closed generic type gets its own static field, but all of them are set to the same
/// dictionary, so Messenger&lt;int&gt; and Messenger&lt;string&gt; share event names with each
/// other and with the non-generic class.
/// </summary>
public static class Messenger<T>
{
	static private Dictionary<string, Delegate>	eventTable = MessengerInternal.eventTable;

	//-- Message handling

	static public void AddListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.OnListenerAdding(eventType, handler);
		// Same rules as the argument-free AddListener, with Callback<T> as the required stored
		// type.
		eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
	}
	
	//-----------------------------------------------------------------------------
	// Removes an observer from this object's notification list
	//-----------------------------------------------------------------------------
	static public void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerInternal.OnListenerRemoving(eventType, handler);
		eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved(eventType);
	}
	
	//-----------------------------------------------------------------------------
	// Looks for a notification of the specified name in the list and invokes it if found
	//-----------------------------------------------------------------------------
	static public void Broadcast(string eventType, T arg1)
	{
		Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
	}
	
	static public void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);

		Delegate		tempDelegate;
		
		if (eventTable.TryGetValue(eventType, out tempDelegate))
		{
			// as yields null when the stored delegate is not a Callback<T>, so registering under
			// one T and broadcasting under another ends in the throw.
			Callback<T> callback = tempDelegate as Callback<T>;
			
			if (callback != null)
			{
				callback(arg1);
			}
			else 
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
/// Two-argument variant with the same shared storage and failure rules.
/// </summary>
public static class Messenger<T, U> {
	static private Dictionary<string, Delegate>	eventTable = MessengerInternal.eventTable;
	
	//-- Message handling
	
	static public void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
	}
	
	//-----------------------------------------------------------------------------
	// Removes an observer from this object's notification list
	//-----------------------------------------------------------------------------
	static public void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerInternal.OnListenerRemoving(eventType, handler);
		eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved(eventType);
	}

	/// <summary>
	/// Notifies other objects that an event has occurred.
	/// </summary>
	/// <param name="arg1">Argument 1.</param>
	/// <param name="arg2">Argument 2.</param>
	static public void Broadcast(string eventType, T arg1, U arg2)
	{
		Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
	}
	
	static public void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		Delegate		tempDelegate;
		
		if (eventTable.TryGetValue(eventType, out tempDelegate))
		{
			Callback<T, U> callback = tempDelegate as Callback<T, U>;
			
			if (callback != null)
			{
				callback(arg1, arg2);
			}
			else 
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}

/// <summary>
/// Three-argument variant; its entries also live in the shared table, keyed by the same event
/// names.
/// </summary>
public static class Messenger<T, U, V> {
	static private Dictionary<string, Delegate>	eventTable = MessengerInternal.eventTable;
	
	//-- Message handling
	
	static public void AddListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.OnListenerAdding(eventType, handler);
		eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
	}
	
	//-----------------------------------------------------------------------------
	// Removes an observer from this object's notification list
	//-----------------------------------------------------------------------------
	static public void RemoveListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerInternal.OnListenerRemoving(eventType, handler);
		eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
		MessengerInternal.OnListenerRemoved(eventType);
	}

	static public void Broadcast(string eventType, T arg1, U arg2, V arg3)
	{
		Broadcast(eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
	}
	
	static public void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
	{
		MessengerInternal.OnBroadcasting(eventType, mode);
		
		Delegate		tempDelegate;
		
		if (eventTable.TryGetValue(eventType, out tempDelegate))
		{
			Callback<T, U, V> callback = tempDelegate as Callback<T, U, V>;
			
			if (callback != null)
			{
				callback(arg1, arg2, arg3);
			}
			else 
			{
				throw MessengerInternal.CreateBroadcastSignatureException(eventType);
			}
		}
	}
}
