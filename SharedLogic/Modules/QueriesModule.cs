// The game's shared logic: read-only queries on the player's state.
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class QueriesModule : SharedLogicModule
    {
        public QueriesModule(SharedLogicCore core) : base(core)
        {
        }

        public int UserId
        {
            get { return State.UserId; }
        }

        public SportsmanState DebugSportsmanState
        {
            get { return State; }
        }

        public PlayerChar Gender
        {
            get { return State.Character; }
        }

        public string Country
        {
            get { return State.Country; }
        }

        public string Banner
        {
            get
            {
                if (!string.IsNullOrEmpty(State.Banner))
                {
                    return State.Banner;
                }
                var banner = State.EquippedCards.Find(x => Utils.CardUtils.ItemCardTypeById(Core, x.Id) == ItemCardType.Banner);
                return banner != null ? Defs.ItemCardsById[banner.Id].ItemId : null;
            }
        }

        public List<BattleActionState> OpenedActions
        {
            get { return State.OpenedActions; }
        }

        public List<QuestState> QuestStates
        {
            get { return State.Quests; }
        }

        public List<QuestState> PvpQuestStates
        {
            get { return State.PvpQuests; }
        }

        public bool IsUnlockTierSequenceActive()
        {
            return State.IsUnlockTierSequenceActive;
        }

        public bool IsEventTypePlayed(CampaignEventType type)
        {
            return State.PlayedEventTypes.Contains(type);
        }
    }
}
