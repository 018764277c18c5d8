// The game's shared logic: the points of one MK tower fight (see MkTowerUtils.CalculateTotalPoints).
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class TowerResult
    {
        public EloRatingGameResult Result;
        public int WinPoints;
        public int ChampionPoints;
        public int FlawlessVictoryPoints;
        public int AttacksPoints;
        public int BlockPoints;
        public float LevelMultiplier = 1f;
        public int TotalPoints;
        public int NextLevel;
    }

    public class UpgradeInfo
    {
        public string CardId;
        public bool IsUpgraded;
        public int UpgradedQuantity;
        public int StartingCurrent;
        public int StartingTarget;
        public int Current;
        public int Target;
    }

    public enum SportsmanRelevantDifficult
    {
        VeryEasy,
        Easy,
        Equal,
        Hard,
        VeryHard
    }

    public class QuantityInfo
    {
        public int Current;
        public int ToLevelUp;
    }
}
