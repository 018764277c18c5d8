// The game's shared logic: the points of an MK tower fight: a win, the last floor, a flawless win, each hit and each block
// count (ConstantSettings.Tower*Points), times 1 + TowerLevelBonus for each floor already won.
using System;
using PestelLib.SharedLogic.Modules;
using S;

namespace PestelLib.SharedLogic.Utils
{
    public static class MkTowerUtils
    {
        public static TowerResult CalculateTotalPoints(TowerResult result, EloRatingGameResult gameResult, bool isFlawless,
            int playerHits, int playerBlocks, SharedLogicCore core)
        {
            var settings = core.ConstantSettings;
            var tower = core.State.TowerStates.Find(x => x.MkTowerMode == core.State.MkTowerMode);
            var wins = tower != null ? tower.TotalWins : 0;
            var win = gameResult == EloRatingGameResult.Win;

            result.Result = gameResult;
            result.WinPoints = win ? settings.TowerWinPoints : 0;
            result.ChampionPoints = win && wins + 1 >= settings.TowerFloors ? settings.TowerChampionPoints : 0;
            result.FlawlessVictoryPoints = win && isFlawless ? settings.TowerFlawlessPoints : 0;
            result.AttacksPoints = playerHits * settings.TowerHitPoints;
            result.BlockPoints = playerBlocks * settings.TowerBlockPoints;
            result.LevelMultiplier = 1f + wins * settings.TowerLevelBonus;
            var sum = result.WinPoints + result.ChampionPoints + result.FlawlessVictoryPoints + result.AttacksPoints + result.BlockPoints;
            result.TotalPoints = (int) Math.Round(sum * result.LevelMultiplier);
            result.NextLevel = win ? wins + 1 : wins;
            return result;
        }
    }
}
