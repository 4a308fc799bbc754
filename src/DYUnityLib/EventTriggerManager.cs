/*
 * Keeps one EventTrigger per numeric id in a static dictionary. RegEvent creates the trigger on
 * first request and returns that same instance later, so handlers added to it are the ones
 * TriggerEvent reaches.
 */
using System.Collections.Generic;

namespace DYUnityLib
{
    /// <summary>
    /// The numbered events (TRIGGER_TYPE values and timer tick events), one EventTrigger per id.
    /// </summary>
    public static class EventTriggerManager
    {
        private static readonly Dictionary<uint, EventTrigger> triggers = new Dictionary<uint, EventTrigger>();

        public static EventTrigger RegEvent(uint eventId)
        {
            EventTrigger trigger;
            if (!triggers.TryGetValue(eventId, out trigger))
            {
                trigger = new EventTrigger(eventId);
                triggers.Add(eventId, trigger);
            }
            return trigger;
        }

        public static void TriggerEvent(uint eventId, object sender, params object[] args)
        {
            EventTrigger trigger;
            // Firing an id that was never registered does nothing. Triggers are never removed.
            if (triggers.TryGetValue(eventId, out trigger))
            {
                trigger.Fire(sender, args);
            }
        }
    }
}
