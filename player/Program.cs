using System;

namespace Player
{
    // The host's (Unity's) part: builds the start scene, runs the engine stand-in's frames and says how the start ended.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var initializer = StartScene.Build();
            var completed = StartScene.Run(initializer, 3000);
            if (completed)
            {
                Console.WriteLine("Start-up complete.");
            }
            else if (UnityEngine.EngineLoop.HasQuit)
            {
                Console.WriteLine("The game quit (Application.Quit).");
            }
            else if (StartScene.FailureMessage != null)
            {
                Console.WriteLine("Start-up failed in " + (StartScene.FailedTask ?? "a start-up task") + ": " + StartScene.FailureMessage);
            }
            else
            {
                Console.WriteLine("Start-up did not complete.");
            }
            var top = StartScene.TopScreen;
            Console.WriteLine("Screen on top: " + (top == null ? "none" : top.GetType().Name + " (" + top.name + ")"));
            return completed ? 0 : 1;
        }
    }
}
