/// <summary>
/// Holds an event type string and passes each Excute call to the OnEvent subscribers, doing nothing
/// when none are attached.
/// </summary>
public class UEventListener
{
    public string eventType;

    public UEventListener(string eventType)
    {
        this.eventType = eventType;
    }

    public delegate void EventListenerDelegate(UEvent evt);

    public event EventListenerDelegate OnEvent;

    public void Excute(UEvent evt)
    {
        if (OnEvent != null)
            OnEvent(evt);
    }
}
