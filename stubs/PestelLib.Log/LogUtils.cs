// Stand-in for the maker's framework (PestelLib.Utils.LogUtils): log lines stamped with the frame number.
using UnityEngine;

namespace PestelLib.Utils
{
    public static class LogUtils
    {
        public static void FrameLog(string message)
        {
            UnityEngine.Debug.Log("[" + Time.frameCount + "] " + message);
        }
    }
}
