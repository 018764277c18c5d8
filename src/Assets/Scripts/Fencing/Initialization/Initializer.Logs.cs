// The start scene's Initializer, its logging part: the log filter and the report of crashes before anything else runs.
using System;
using DeadlyFast.SM.Core.UnityScripts;

namespace Fencing
{
    public partial class Initializer
    {
        private static bool _crashReporterInitialized;

        private void InitCrashReporterAndLogs()
        {
            if (UnityFilteredLogger == null)
            {
                UnityFilteredLogger = new FilteredLogger();
            }

            if (_crashReporterInitialized)
            {
                return;
            }
            _crashReporterInitialized = true;
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                Debug.LogError("Crash: " + args.ExceptionObject);
            };
        }
    }
}
