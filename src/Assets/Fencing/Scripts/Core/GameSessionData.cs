/*
 * Holds per-session counters and flags as plain settable properties, starting from an empty
 * difficulty set, zero defeats and every flag false.
 */
using System.Collections.Generic;

namespace Fencing
{
    public class GameSessionData
    {
        public const int DefeatsToShowWarning = 2;

        public GameSessionData()
        {
            // FastWin, FastLose, AlwayesEvasions and AlwaesSecondChance are not set here and keep
            // the bool default of false.
            InsaneDifficultyHashSet = new HashSet<string>();
            DefeatCounter = 0;
            DefeatMessageAlreadyShowed = false;
            LeaderboardScreenIsShown = false;
            TowerFightVictory = false;
        }

        public HashSet<string> InsaneDifficultyHashSet { get; set; }
        public int DefeatCounter { get; set; }
        public bool DefeatMessageAlreadyShowed { get; set; }
        public bool LeaderboardScreenIsShown { get; set; }
        public bool TowerFightVictory { get;  set; }
        public bool FastWin { get; set; }
        public bool FastLose { get; set; }
        public bool AlwayesEvasions { get; set; }
        public bool AlwaesSecondChance { get; set; }


    }
}
