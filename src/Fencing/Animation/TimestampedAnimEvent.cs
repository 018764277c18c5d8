namespace Fencing
{
    public class TimestampedAnimEvent
    {
        public readonly string Event;
        public float Timestamp;

        public TimestampedAnimEvent(string animEvent, float timestamp)
        {
            Event = animEvent;
            Timestamp = timestamp;
        }
    }
}
