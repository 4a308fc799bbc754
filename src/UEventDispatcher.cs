using System.Collections.Generic;

/// <summary>
/// Keeps one UEventListener per event type and forwards dispatched events to its handlers.
/// </summary>
public class UEventDispatcher
{
    private Dictionary<string, UEventListener> listeners = new Dictionary<string, UEventListener>();

    public void addEventListener(string eventType, UEventListener.EventListenerDelegate callback)
    {
        UEventListener listener;
        if (!listeners.TryGetValue(eventType, out listener))
        {
            listener = new UEventListener(eventType);
            listeners.Add(eventType, listener);
        }
        listener.OnEvent += callback;
    }

    public void removeEventListener(string eventType, UEventListener.EventListenerDelegate callback)
    {
        UEventListener listener;
        if (listeners.TryGetValue(eventType, out listener))
        {
            listener.OnEvent -= callback;
        }
    }

    /// <summary>
    /// Drops the handlers of every event type.
    /// </summary>
    public void removeAllEventListener()
    {
        listeners.Clear();
    }

    /// <summary>
    /// Sets the event's target to the sender and calls the handlers of its type, in the order
    /// they were added. A handler may remove itself while the event runs.
    /// </summary>
    public void dispatchEvent(UEvent evt, object sender)
    {
        UEventListener listener;
        if (evt == null || !listeners.TryGetValue(evt.eventType, out listener))
        {
            return;
        }
        evt.target = sender;
        listener.Excute(evt);
    }
}
