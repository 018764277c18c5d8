/*
 * Opens the Android plugin's feedback form through JNI, passing an app id string and the current
 * Unity activity taken from UnityPlayer.
 */
using UnityEngine;

namespace HockeyIntegration
{
    public class HockeyFeedback
    {
        public static void ShowFeedbackForm()
        {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            var plugin = new AndroidJavaClass("net.hockeyapp.unity.HockeyUnityPlugin");
            plugin.CallStatic("startFeedbackForm", new object[]{"YOUR_HOCKEYAPP_APP_ID", activity});
        }
    }
}
