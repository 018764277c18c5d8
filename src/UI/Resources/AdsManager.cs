/*
 * Shows a rewarded video ad and runs the caller's callback only when the ad is watched to the end.
 * The callback is held in a field between ShowAd and the ad result. It is cleared before the
 * result is handled, so it runs at most once per result.
 */
using System;
using SM.Core;
using UnityDI;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Fencing
{
    public class AdsManager : MonoBehaviour
    {
        [Dependency] 
        private IFencingStats _fencingStats;

        private const string DefaultPlacementId = "rewardedVideo";
        private Action _onSuccess;

        [JetBrains.Annotations.UsedImplicitly]
        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
        }
        
        public void ShowAd(Action onSuccess, string placementId = DefaultPlacementId)
        {
            _onSuccess = onSuccess;
            var options = new ShowOptions {resultCallback = AdCallbackhandler};

            // If no ad is ready, nothing is shown and the callback is not called, although it
            // stays stored until a later result arrives.
            if (Advertisement.IsReady(placementId))
            {
                Advertisement.Show(placementId, options);
            }
        }

        private void AdCallbackhandler(ShowResult result)
        {
            var onSuccess = _onSuccess;
            _onSuccess = null;
            switch (result)
            {
                case ShowResult.Finished:
                    onSuccess.SafeInvoke();
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                    break;
            }
        }
    }
}
