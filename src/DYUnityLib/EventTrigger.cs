namespace DYUnityLib
{
    /// <summary>
    /// One numbered event: handlers subscribe to Trigger and run when the event is fired.
    /// </summary>
    public class EventTrigger
    {
        public delegate void TriggerHandler(object sender, uint triggerId, params object[] args);

        public event TriggerHandler Trigger;

        private readonly uint triggerId;

        public EventTrigger(uint triggerId)
        {
            this.triggerId = triggerId;
        }

        public void Fire(object sender, params object[] args)
        {
            TriggerHandler handler = Trigger;
            if (handler != null)
            {
                handler(sender, triggerId, args);
            }
        }
    }
}
