// The game's shared logic: a remaining time written for the player ("2d 3h", "5h 10m", "4m 30s").
using System;
using PestelLib.SharedLogic.Entities;

namespace PestelLib.SharedLogic.Utils
{
    public static class TimeSpanUtils
    {
        public static string ToDaysPrettyString(this TimeSpan time, TimerContainer words)
        {
            if (words == null)
            {
                words = new TimerContainer();
            }
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            if (time.Days > 0)
            {
                return string.Format("{0}{1} {2}{3}", time.Days, words.Days, time.Hours, words.Hours);
            }
            if (time.Hours > 0)
            {
                return string.Format("{0}{1} {2}{3}", time.Hours, words.Hours, time.Minutes, words.Minutes);
            }
            return string.Format("{0}{1} {2}{3}", time.Minutes, words.Minutes, time.Seconds, words.Seconds);
        }
    }
}
