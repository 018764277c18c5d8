// Stand-in for the maker's framework (PestelLib.Utils.CoroutineUtil): coroutine helpers.
using System.Collections;
using UnityEngine;

namespace PestelLib.Utils
{
    public static class CoroutineUtil
    {
        // Waits the given seconds of real time, whatever Time.timeScale is.
        public static IEnumerator WaitForRealSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
