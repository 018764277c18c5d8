/*
 * Static bridge to an Android Java notification plugin class. Callers get the class from
 * GetJavaClass and pass it to the other methods, which call its static SetNotification,
 * ClearShowingNotifications and SetNotificationState. The two short SendNotificationWithDelay
 * overloads fill in a white background, sound, vibration, lights and the "default" channel.
 */
using System;
using UnityEngine;

class LocalNotification
{
    private static string fullClassName = "com.dravotix.unitynotificationplugin.UnityNotificationPlugin";
    private static string mainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
    
    private static string bundleIdentifier
    {
        get { return Application.identifier; }
    }

    public static AndroidJavaClass GetJavaClass()
    {
        var pluginClass = new AndroidJavaClass(fullClassName);
        if (pluginClass == null)
        {
            Debug.LogError("Can't create java class");
            return null;
        }

        return pluginClass;
    }

    public static void SendNotificationWithDelay(AndroidJavaClass ajc, int id, TimeSpan delay, string title, string message)
    {
        // The TimeSpan becomes whole milliseconds, truncated, so 90 seconds gives 90000.
        SendNotificationWithDelay(ajc, id, (long)delay.TotalMilliseconds, title, message, Color.white, true, true, true, "default");
    }
    
    public static void SendNotificationWithDelay(AndroidJavaClass ajc, int id, long delay, string title, string message)
    {
        SendNotificationWithDelay(ajc, id, delay, title, message, Color.white, true, true, true, "default");
    }

    public static void SendNotificationWithDelay(AndroidJavaClass ajc, int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string channel = "default")
    {
        Log("SendNotificationWithDelay");
        // The message is passed twice. The colour is packed as r*65536+g*256+b, so white
        // (255,255,255) gives 16777215. The flags go out as 1 or 0, followed by the app identifier
        // and the channel.
        ajc.CallStatic("SetNotification", id, delay, title, message, message, (sound ? 1 : 0), (vibrate ? 1 : 0), (lights ? 1 : 0), bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, bundleIdentifier, channel);
    }
    
    public static void CancelAllNotifications(AndroidJavaClass pluginClass)
    {
        // A null plugin class makes this a no-op, and the same holds in SetNotificationsEnabled.
        if (pluginClass == null) return;
        pluginClass.CallStatic("ClearShowingNotifications");
    }
    
    public static void SetNotificationsEnabled(AndroidJavaClass pluginClass, bool isEnabled)
    {
        if (pluginClass == null) return;
        pluginClass.CallStatic("SetNotificationState", isEnabled ? 1 : 0);
    }
    
    private static void Log(string message)
    {
        Debug.Log(string.Format("[LOCAL NOTIFICATIONS] <color=yellow>{0}</color>", message));
    }
}
