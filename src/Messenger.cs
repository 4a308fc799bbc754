using System.Collections.Generic;

/// <summary>
/// Static string-keyed event hub: listeners register for an event name and Broadcast calls
/// them in registration order. Cleanup drops every listener (MessengerHelper calls it after
/// each scene load).
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Callback> eventTable = new Dictionary<string, Callback>();

    public static void AddListener(string eventType, Callback handler)
    {
        Callback current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        Callback current;
        if (!eventTable.TryGetValue(eventType, out current))
        {
            return;
        }
        current -= handler;
        if (current == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = current;
        }
    }

    /// <summary>
    /// Calls every listener of eventType; an event nobody listens to is ignored.
    /// </summary>
    public static void Broadcast(string eventType)
    {
        Callback handlers;
        if (eventTable.TryGetValue(eventType, out handlers) && handlers != null)
        {
            handlers();
        }
    }

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
