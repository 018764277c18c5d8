// The game's shared logic: how hard an opponent is for the player, by the power of their cards (CardsEffectsFactory, the
// player's cards at their owned quantity): below 70% of the player's power very easy, below 90% easy, up to 110% equal,
// up to 130% hard, above very hard.
using System.Collections.Generic;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class SportsmansPowerCompareModule : SharedLogicModule
    {
        public SportsmansPowerCompareModule(SharedLogicCore core) : base(core)
        {
        }

        public SportsmanRelevantDifficult CompareSportsman(List<ItemCardState> playerCards, StyleSchoolType playerSchool, AdditionEffects playerAddition,
            List<ItemCardState> opponentCards, StyleSchoolType opponentSchool, AdditionEffects opponentAddition)
        {
            var factory = Core.Context.CardEffectsModule.CardsEffectsFactory;
            var player = factory.GetContainer((playerCards ?? new List<ItemCardState>()).Convert(State.OwnedCards, Core), playerSchool, playerAddition).Power;
            var opponent = factory.GetContainer(opponentCards, opponentSchool, opponentAddition).Power;
            if (player <= 0f)
            {
                return opponent <= 0f ? SportsmanRelevantDifficult.Equal : SportsmanRelevantDifficult.VeryHard;
            }
            var ratio = opponent / player;
            if (ratio < 0.7f)
            {
                return SportsmanRelevantDifficult.VeryEasy;
            }
            if (ratio < 0.9f)
            {
                return SportsmanRelevantDifficult.Easy;
            }
            if (ratio <= 1.1f)
            {
                return SportsmanRelevantDifficult.Equal;
            }
            return ratio <= 1.3f ? SportsmanRelevantDifficult.Hard : SportsmanRelevantDifficult.VeryHard;
        }
    }
}
