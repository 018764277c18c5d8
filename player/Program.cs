using System;

namespace Player
{
    // The host's (Unity's) part: builds the start scene and runs the engine stand-in's frames.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Fencing: the start scene is not joined yet.");
            return 0;
        }
    }
}
