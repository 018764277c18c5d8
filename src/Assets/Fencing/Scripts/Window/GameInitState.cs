namespace Fencing
{
    public static class GameInitState
    {
        public static bool InitComplete;
        public static bool UIPreloadedFinish;
    }
}
