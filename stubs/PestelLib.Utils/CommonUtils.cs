// Stand-in for the maker's framework (CommonUtils): which battle types show a loading screen and a start-of-battle screen (all but the tutorials).
using System;

namespace PestelLib.SharedLogic.Utils
{
    public static class CommonUtils
    {
        public static bool HasLoadingScreen<T>(T eventType) where T : struct, Enum
        {
            return !IsTutorial(eventType);
        }

        public static bool HasStartBattleScreen<T>(T eventType) where T : struct, Enum
        {
            return !IsTutorial(eventType);
        }

        private static bool IsTutorial<T>(T eventType) where T : struct, Enum
        {
            return eventType.ToString().IndexOf("Tutorial", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
