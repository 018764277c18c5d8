using System.Collections.Generic;

namespace Fencing
{
    // What happened in a battle, one entry per scored hit or finished round: the actions, the result, the round.
    public class BattleActionsLog
    {
        private class Entry
        {
            public BattleAction PlayerAction;
            public BattleAction OpponentAction;
            public S.EloRatingGameResult Result;
            public int RoundIdx;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void AddData(BattleAction playerAction, BattleAction opponentAction, S.EloRatingGameResult result, int roundIdx)
        {
            _entries.Add(new Entry
            {
                PlayerAction = playerAction,
                OpponentAction = opponentAction,
                Result = result,
                RoundIdx = roundIdx
            });
        }

        public int GetCount()
        {
            return _entries.Count;
        }

        // The last result logged in the round.
        public S.EloRatingGameResult GetResult(int roundIdx)
        {
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                if (_entries[i].RoundIdx == roundIdx)
                {
                    return _entries[i].Result;
                }
            }

            return default(S.EloRatingGameResult);
        }
    }
}
