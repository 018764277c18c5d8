/*
 * Collects one battle's outcome: the style definition given at creation, movement statistics, and
 * the result and campaign data copied in by SetBattleResult. The win, event-passed and PvP flags
 * and the travelled distance are all read from these stored values.
 */
using PestelLib.SharedLogic.Defs;
using S;

namespace Fencing
{
    public class BattleStatisticsContainer
    {
        public BattleStatisticsContainer(StyleDef styleDef)
        {
            MoveStaticsContainer = new MoveStaticsContainer();
            StyleDef = styleDef;
        }
        
        public EloRatingGameResult GameResult { get; private set; }
        public EventState EventState { get; private set; }
        public StyleDef StyleDef { get; private set; }
        public CampaignSection CampaignSection { get; private set; }
        public int NumberLevel { get; private set; }
        public MoveStaticsContainer MoveStaticsContainer { get; private set; }
        public bool IsPassedEvent => EventState == EventState.Completed;
        public bool IsWin => GameResult == EloRatingGameResult.Win;
        public bool IsPvpSection => CampaignSection == CampaignSection.PvpBonusSection;

        public float GetDistanceTraveled =>  MoveStaticsContainer.ResultDistanceTraveled;

        /// <summary>
        /// A press records a start position and a release records an end position in the movement
        /// container.
        /// </summary>
        public void InitMovePosition(bool pressed, float initPosition)
        {
            if (pressed)
                MoveStaticsContainer.InitStartPosition(initPosition);
            else
                MoveStaticsContainer.InitEndPosition(initPosition);
        }

        public void SetBattleResult(EloRatingGameResult result, CampaignLevelState levelState)
        {
            // The event state, level number and campaign section come from the level state, the
            // section through its Def.
            GameResult = result;
            EventState = levelState.EventState;
            NumberLevel = levelState.CurrentLevel;
            CampaignSection = levelState.Def.CampaignSection;
        }
    }
}
