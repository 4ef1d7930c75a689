/*
 * Routes named events to combined listener delegates; a name with no listeners dispatches nothing.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Action> s_Listeners = new Dictionary<string, Action>();

    public static void AddEventListener(string eventName, Action listener)
    {
        // Null plus a delegate gives that delegate, so the first listener for a name needs no
        // special case.
        s_Listeners[eventName] = s_Listeners.GetValueOrDefault(eventName) + listener;
    }

    public static void DispatchEvent(string eventName)
    {
        s_Listeners.GetValueOrDefault(eventName)?.Invoke();
    }
}
