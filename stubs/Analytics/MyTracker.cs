// Stand-in for the myTracker SDK (Mycom.Tracker.Unity): events go to the log; no attribution ever arrives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mycom.Tracker.Unity
{
    public class MyTrackerParams
    {
        public string CustomUserId { get; set; }
    }

    public class MyTrackerAttribution
    {
        public string Deeplink { get; set; }
    }

    public static class MyTracker
    {
        private static readonly MyTrackerParams _params = new MyTrackerParams();

        public static bool IsDebugMode { get; set; }

        public static MyTrackerParams MyTrackerParams
        {
            get { return _params; }
        }

        public static void Create(string sdkKey)
        {
        }

        public static void Init()
        {
            Debug.Log("MyTracker: init, user " + _params.CustomUserId);
        }

        public static void SetAttributionListener(Action<MyTrackerAttribution> listener)
        {
        }

        public static void TrackEvent(string name, IDictionary<string, string> eventParams)
        {
            var text = eventParams == null ? string.Empty
                : " " + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value));
            Debug.Log("MyTracker: " + name + text);
        }
    }
}
