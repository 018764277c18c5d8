// Stand-in for the Unity engine (UnityEngine.Time): simulated clock advanced by the host's frame loop (EngineLoop).
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameDuration = 1f / 30f;
        private static float _timeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        static Time()
        {
            ResetClock();
        }

        internal static void ResetClock()
        {
            _timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            fixedTime = 0f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
