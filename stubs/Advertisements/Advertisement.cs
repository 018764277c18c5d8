// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready; a Show ends Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ads stand-in: no ad to show for '" + placementId + "'");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Failed);
            }
        }
    }
}
