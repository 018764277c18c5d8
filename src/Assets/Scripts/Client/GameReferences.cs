/*
 * Returns the app store page address for the running platform: the iOS store address on iPhone
 * players and the Android store page on every other platform.
 */
using UnityEngine;

namespace Fencing
{
    public class GameReferences
    {
        public static string MarketUri
        {
            get
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return "https://itunes.apple.com/us/app/idAPP_STORE_ID";
                }
                else
                {
                    return "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
                }
            }
        }
    }
}
