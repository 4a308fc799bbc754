// Stand-in for the Spine runtime's EventData: the name of a keyed event.
namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
