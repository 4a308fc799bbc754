// Stand-in for the Spine runtime's Event: one keyed event fired by an animation.
namespace Spine
{
    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; private set; }
    }
}
