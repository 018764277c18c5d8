// The game's shared logic: the campaign (levels and their states, tiers and their countries, campaign message events).
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class CampaignModule : SharedLogicModule
    {
        public event Action<EloRatingGameResult> EventPostBattleMessage = result => { };
        public event Action<string> OnLockerUnlocked = id => { };
        public event Action<string> OnUnlockCampaignEvent = levelId => { };

        public CampaignModule(SharedLogicCore core) : base(core)
        {
        }

        public bool IsNewEventUnlocked { get; protected set; }

        public bool IsBossFightAvailable
        {
            get
            {
                var tier = GetCurrentTierDef();
                if (tier == null || string.IsNullOrEmpty(tier.BlockerId))
                {
                    return false;
                }
                var blocker = GetLevelState(tier.BlockerId);
                return blocker.EventState != EventState.Locked && blocker.EventState != EventState.Completed;
            }
        }

        // The state of a level; a level the state does not hold is locked.
        public LevelState GetLevelState(string levelId)
        {
            return State.Levels.Find(x => x.Id == levelId) ?? new LevelState { Id = levelId, EventState = EventState.Locked };
        }

        public void ExecuteForEachLevelState(Func<LevelState, bool> filter, Action<LevelState> action, bool includeLocked = false)
        {
            foreach (var level in State.Levels.ToArray())
            {
                if ((includeLocked || level.EventState != EventState.Locked) && filter(level))
                {
                    action(level);
                }
            }
        }

        // The highest tier holding an opened level.
        public CampaignTierDef GetCurrentTierDef()
        {
            CampaignTierDef current = Defs.LevelTiers.Count > 0 ? Defs.LevelTiers[0] : null;
            foreach (var level in State.Levels)
            {
                if (level.EventState == EventState.Locked || !Defs.LevelDefsById.TryGetValue(level.Id, out var def))
                {
                    continue;
                }
                var tier = GetTierDefByTier(def.Tier);
                if (tier != null && (current == null || tier.Tier > current.Tier))
                {
                    current = tier;
                }
            }
            return current;
        }

        public CampaignTier GetCurrentTier()
        {
            var tier = GetCurrentTierDef();
            return tier != null ? tier.Tier : CampaignTier.None;
        }

        public CampaignTierDef GetTierDefByTier(CampaignTier tier)
        {
            return Defs.LevelTiers.Find(x => x.Tier == tier);
        }

        public CountryDef GetCurrentCountry(CampaignTier tier)
        {
            return GetCurrentCountry(GetTierDefByTier(tier));
        }

        public CountryDef GetCurrentCountry(CampaignTierDef tier)
        {
            if (tier == null)
            {
                return Defs.Countries.Find(x => x.Id == State.Country);
            }
            return Defs.Countries.Find(x => x.Id == tier.CountryId);
        }

        public bool HasAlternateView(CampaignTierDef tier)
        {
            var country = GetCurrentCountry(tier);
            return country != null && !string.IsNullOrEmpty(country.AlternateViewId);
        }

        // The level's revenue: a win gets it, a loss or a draw gets nothing.
        public RevenueDef GetRevenue(EloRatingGameResult result, string levelId)
        {
            if (!Defs.LevelDefsById.TryGetValue(levelId ?? string.Empty, out var level))
            {
                return null;
            }
            var revenue = Defs.Revenues.Find(x => x.Id == level.RevenueId);
            if (result == EloRatingGameResult.Win || revenue == null)
            {
                return revenue;
            }
            return new RevenueDef { Id = revenue.Id, Description = revenue.Description, Icon = revenue.Icon, Type = revenue.Type };
        }

        public bool IsMessageEventReceived(string messageEventId)
        {
            return State.ReceivedMessageEvents.Contains(messageEventId);
        }

        public bool HasUnreceivedMessageEvents(string levelId, MessageEventTriggerType trigger, out List<MessageEventDef> events)
        {
            events = new List<MessageEventDef>();
            foreach (var message in Defs.MessageEvents)
            {
                if (message.CampaignTriggerId == levelId && message.TriggerType == trigger
                    && (message.IsRepeatable || !IsMessageEventReceived(message.Id)))
                {
                    events.Add(message);
                }
            }
            return events.Count > 0;
        }

        // An "event reach" quest is completed when its level is.
        public bool IsEventReachedQuestCompleted(QuestDef quest)
        {
            var state = State.Quests.Find(x => x.Id == quest.Id);
            return state != null && state.Completed >= quest.Amount;
        }
    }
}
