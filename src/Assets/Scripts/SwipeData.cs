using UnityEngine;

namespace UiData
{
    public class SwipeData
    {
        public readonly Vector2 From;
        public readonly Vector2 To;
        public readonly float Duration;

        public SwipeData(Vector2 from, Vector2 to, float duration)
        {
            From = from;
            To = to;
            Duration = duration;
        }

        public Vector2 Delta
        {
            get { return To - From; }
        }
    }
}
