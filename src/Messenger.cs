/*
 * Keeps one multicast delegate per event name in a static table: AddListener combines a handler
 * in, RemoveListener takes it out, and DispatchEvent invokes every handler for that name in the
 * order they were added. Each name holds handlers of a single delegate type, fixed by its first
 * listener, so adding or dispatching with another argument type only logs an error. Entries last
 * until their handlers are removed or Cleanup runs, and each entry keeps its handlers' target
 * objects reachable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// String-keyed event bus. Dispatching an event nobody listens to and removing a handler that was
/// never added are both silent.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// A name has an entry only while it has handlers, because Remove drops the entry once the last
    /// handler is gone.
    /// </summary>
    private static Dictionary<string, Delegate> m_eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void DispatchEvent(string eventType)
    {
        Delegate d;
        if (!m_eventTable.TryGetValue(eventType, out d))
        {
            return;
        }

        Action callback = d as Action;
        if (callback != null)
        {
            callback();
        }
        else
        {
            Debug.LogError("=============" + eventType + " has listeners of another type " + d.GetType().Name);
        }
    }

    public static void DispatchEvent<T>(string eventType, T arg)
    {
        Delegate d;
        if (!m_eventTable.TryGetValue(eventType, out d))
        {
            return;
        }

        Action<T> callback = d as Action<T>;
        if (callback != null)
        {
            callback(arg);
        }
        else
        {
            Debug.LogError("=============" + eventType + " has listeners of another type " + d.GetType().Name);
        }
    }

    /// <summary>
    /// Removes every listener.
    /// </summary>
    public static void Cleanup()
    {
        m_eventTable.Clear();
    }

    private static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        // Delegate.Combine with a null first argument returns the handler itself, so the first
        // listener for a name simply becomes the entry.
        if (m_eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != handler.GetType())
        {
            Debug.LogError("=============" + eventType + " already has listeners of type " + d.GetType().Name);
            return;
        }
        m_eventTable[eventType] = Delegate.Combine(d, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (!m_eventTable.TryGetValue(eventType, out d) || d.GetType() != handler.GetType())
        {
            return;
        }

        // Delegate.Remove takes out only the last matching occurrence, so a handler added twice
        // needs two removals.
        d = Delegate.Remove(d, handler);
        if (d == null)
        {
            m_eventTable.Remove(eventType);
        }
        else
        {
            m_eventTable[eventType] = d;
        }
    }
}
