// Stand-in for the maker's framework (PestelLib.Utils.TimeSwitcher): each time type holds a scale; Time.timeScale is their product.
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.Utils
{
    public static class TimeSwitcher
    {
        public enum TimeType
        {
            UnityTime,
            GameTime,
            Global,
            Ingame,
            UI,
            Soft,
            Unscaled,
            Unscalable
        }

        private static readonly Dictionary<TimeType, float> _scales = new Dictionary<TimeType, float>();

        public static void SetTimescale(TimeType type, float scale)
        {
            _scales[type] = scale;
            float total = 1f;
            foreach (float s in _scales.Values)
            {
                total *= s;
            }
            Time.timeScale = total;
        }
    }
}
