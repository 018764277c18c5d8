// Rules read off a finished battle's results.
namespace Fencing
{
    public static class BattelResultsUtils
    {
        // A flawless victory: the opponent never scored nor touched the player.
        public static bool IsFlawlessVictory(int opponentPoints, int opponentHits)
        {
            return opponentPoints <= 0 && opponentHits <= 0;
        }
    }
}
