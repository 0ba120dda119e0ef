/*
 * Keeps one combined delegate per event name in a static dictionary. AddListener and
 * RemoveListener fold handlers in or out through Add and Remove, and DispatchEvent fetches the
 * entry through Get as the matching Action type and invokes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global string-keyed events with 0, 1 or 2 typed arguments. A dispatch reaches the listeners
/// whose argument types match it; a listener added twice is called twice.
/// </summary>
public static class Messenger
{
    static readonly Dictionary<string, Delegate> s_events = new Dictionary<string, Delegate>();

    static void Add(string eventType, Delegate handler)
    {
        Delegate d;
        // TryGetValue leaves d null for a new name, and Delegate.Combine with a null first
        // argument returns the handler alone; combining an Action type other than the one stored
        // under that name throws.
        s_events.TryGetValue(eventType, out d);
        s_events[eventType] = Delegate.Combine(d, handler);
    }

    static void Remove(string eventType, Delegate handler)
    {
        Delegate d;
        if (s_events.TryGetValue(eventType, out d))
        {
            d = Delegate.Remove(d, handler);
            // The entry is dropped when its last handler goes, so the dictionary never holds null;
            // removing a handler that is not there leaves the delegate as it was.
            if (d == null) s_events.Remove(eventType); else s_events[eventType] = d;
        }
    }

    static T Get<T>(string eventType) where T : class
    {
        Host.Trace("event: " + eventType);
        Delegate d;
        // With 'as', a stored delegate of another signature comes back null, so a dispatch with
        // mismatched argument types does nothing instead of throwing.
        return s_events.TryGetValue(eventType, out d) ? d as T : null;
    }

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }

    public static void DispatchEvent(string eventType)
    {
        Action a = Get<Action>(eventType);
        if (a != null) a();
    }
    public static void DispatchEvent<T>(string eventType, T arg)
    {
        Action<T> a = Get<Action<T>>(eventType);
        if (a != null) a(arg);
    }
    public static void DispatchEvent<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> a = Get<Action<T, U>>(eventType);
        if (a != null) a(arg1, arg2);
    }
}
