using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Class passing the game's messages by name between scripts
/// </summary>
public static class EventManager
{
    /// <summary>
    /// Listeners of every event, in the order they started listening
    /// </summary>
    static Dictionary<string, List<UnityAction>> events = new Dictionary<string, List<UnityAction>>();

    /// <summary>
    /// Method to listen to an event
    /// </summary>
    public static void StartListening(string eventName, UnityAction listener)
    {
        if (!events.ContainsKey(eventName))
        {
            events[eventName] = new List<UnityAction>();
        }
        events[eventName].Add(listener);
    }

    /// <summary>
    /// Method to stop listening to an event
    /// </summary>
    public static void StopListening(string eventName, UnityAction listener)
    {
        if (events.ContainsKey(eventName))
        {
            events[eventName].Remove(listener);
        }
    }

    /// <summary>
    /// Method calling every listener of an event once; one that stops listening meanwhile is not called
    /// </summary>
    public static void TriggerEvent(string eventName)
    {
        if (!events.ContainsKey(eventName))
        {
            return;
        }
        List<UnityAction> listeners = events[eventName];
        foreach (UnityAction listener in listeners.ToArray())
        {
            if (listeners.Contains(listener))
            {
                listener();
            }
        }
    }
}
