/*
 * Measures whole seconds of real time since construction, rounded to the nearest second; for
 * example, 2.6 s reads as 3.
 */
using UnityEngine;

namespace Fencing
{
    public class StatTimer
    {
        private float _startTimestamp;

        public StatTimer()
        {
            _startTimestamp = UnityEngine.Time.realtimeSinceStartup;
        }

        public int TimeSinceStart
        {
            get
            {
                return (int)Mathf.RoundToInt(Time.realtimeSinceStartup - _startTimestamp);
            }
        }
    }
}
