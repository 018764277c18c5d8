// Stand-in for the Flurry SDK (FlurrySDK.Flurry): events go to the log.
using UnityEngine;

namespace FlurrySDK
{
    public static class Flurry
    {
        public static void LogEvent(string eventName)
        {
            Debug.Log("Flurry: " + eventName);
        }
    }
}
