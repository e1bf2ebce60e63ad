/*
 * String-keyed event bus: listeners register under an event name, and TriggerEvent invokes every
 * listener for that name. The single instance is created on first use of any static method.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class LANRIDOREventManager
{
    private readonly Dictionary<string, UnityEvent> eventDictionary;

    public static LANRIDOREventManager instance;

    private LANRIDOREventManager()
    {
        eventDictionary = new Dictionary<string, UnityEvent>();
    }

    public static LANRIDOREventManager Instance
    {
        get
        {
            // The instance field is public, so assigning it from outside replaces the bus and
            // discards every registered listener.
            return instance ?? (instance = new LANRIDOREventManager());
        }
    }

    /// <summary>
    /// The UnityEvent for a name is created on its first registration and reused afterwards.
    /// </summary>
    public static void AddEventListener(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            Instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    /// <summary>
    /// Names that were never registered are ignored.
    /// </summary>
    public static void RemoveEventListener(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    /// <summary>
    /// Triggering a name that has no UnityEvent does nothing.
    /// </summary>
    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        if (Instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
