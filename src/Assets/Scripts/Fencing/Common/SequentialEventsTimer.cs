/*
 * A lazily created singleton that stamps the wall-clock time in milliseconds, the frame count and
 * the Unity time. It takes these stamps once for a first event and again for each following event.
 * SetFirstEvent must run before SetSequentialEvent, because SetSequentialEvent does nothing while
 * the millisecond stamp is still zero.
 */
using UnityEngine;

namespace Fencing
{
    public class SequentialEventsTimer
    {
        static SequentialEventsTimer _instance;
        public static SequentialEventsTimer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SequentialEventsTimer();
                }
                return _instance;
            }
        }

        private double _lastTimeStamp;
        private int _lastFrameStamp;
        private float _lastUnityTime;

        public void SetFirstEvent(string msg)
        {
            SetStamps(out _lastTimeStamp, out _lastFrameStamp, out _lastUnityTime);
        }

        public void SetSequentialEvent(string msg)
        {
            // The stamp is zero only until SetFirstEvent has recorded one, so sequential events
            // are ignored until then.
            if (_lastTimeStamp == 0)
            {
                return;
            }

            double timeStamp;
            int frameStamp;
            float unityTime;
            SetStamps(out timeStamp, out frameStamp, out unityTime);
            
            _lastTimeStamp = timeStamp;
            _lastFrameStamp = frameStamp;
            _lastUnityTime = unityTime;
        }

        private void SetStamps(out double timeStamp, out int frameStamp, out float unityTime)
        {
            // Milliseconds since the Unix epoch in UTC, taken from the system clock rather than
            // from Unity time.
            timeStamp = System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds;
            frameStamp = Time.frameCount;
            unityTime = Time.time;
        }
    }
}
