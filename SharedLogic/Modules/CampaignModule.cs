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
            Register<CommandMessageEventReceived>(MessageEventReceived);
            Register<CommandClearOldLevelId>(c => State.Levels.ForEach(x => x.OldId = null));
            Register<CommandNewLevelAnimationPassed>(NewLevelAnimationPassed);
            Register<CommandSetTierUnlockSequence>(c => State.IsUnlockTierSequenceActive = c.IsSequenceActive);
            Register<CommandSetEventTypePlayed>(SetEventTypePlayed);
            Register<CommandResetCampaignStep>(ResetCampaignStep);
            Register<CommandUnlockAll>(UnlockAll);
        }

        public bool IsNewEventUnlocked { get; protected set; }

        // The current tier's cup (its ladder step, the map's boss; the next tier's blocker) is open and not yet won.
        public bool IsBossFightAvailable
        {
            get
            {
                var tier = GetCurrentTierDef();
                var boss = tier == null ? null : Defs.LevelDefs.Find(x => x.Tier == tier.Tier && IsLadderStep(x));
                if (boss == null)
                {
                    return false;
                }
                var state = GetLevelState(boss.Id).EventState;
                return state != EventState.Locked && state != EventState.Completed;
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

        // The current tier's number (the client shows it as the player's level; 0 when there is none).
        public int GetCurrentTier()
        {
            var tier = GetCurrentTierDef();
            return (int) (tier != null ? tier.Tier : CampaignTier.None);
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

        // A campaign battle's result (the client sends it as CommandPvpProcessResults, whose rule hands the campaign levels
        // here): a win passes the level, gives its revenue, opens the levels after it and the lockers up to the furthest
        // level open; the last stage of a ladder step fought in stages passes the step as well. Then the post-battle
        // messages are raised. Levels outside the campaign are left alone.
        public void ProcessBattleResult(string levelId, EloRatingGameResult result)
        {
            CampaignLevelDef def;
            if (levelId == null || !Defs.LevelDefsById.TryGetValue(levelId, out def) || !IsCampaignSection(def.CampaignSection))
            {
                return;
            }
            if (result == EloRatingGameResult.Win)
            {
                PassLevel(def);
                var step = def.Stage == 0 ? null : Defs.LevelDefs.Find(x => IsLadderStep(x) && x.Tier == def.Tier && x.LadderStep == def.LadderStep);
                if (step != null && !Defs.LevelDefs.Exists(x => x.Tier == def.Tier && x.LadderStep == def.LadderStep && x.Stage > def.Stage))
                {
                    PassLevel(step);
                }
            }
            EventPostBattleMessage(result);
        }

        private void PassLevel(CampaignLevelDef def)
        {
            var state = GetOrAddLevelState(def.Id);
            state.Wins++;
            state.EventState = EventState.Completed;
            state.RevenueReceived = true;
            var revenue = Defs.Revenues.Find(x => x.Id == def.RevenueId);
            var unlocks = revenue != null && Core.Context.LockerModule.IsLocked(revenue.LockerId);
            Core.Context.MoneyModule.GiveRevenue(revenue);
            if (unlocks)
            {
                OnLockerUnlocked(revenue.LockerId);
            }
            OpenLevelsAfter(def);
        }

        // The levels a won level opens: its UnlockLevelId, else the campaign levels numbered next. A tier's ladder step
        // (its cup, the map's boss) opens as the current one.
        private void OpenLevelsAfter(CampaignLevelDef won)
        {
            var tierBefore = GetCurrentTier();
            foreach (var next in Defs.LevelDefs)
            {
                var opens = string.IsNullOrEmpty(won.UnlockLevelId)
                    ? IsCampaignSection(next.CampaignSection) && next.Level == won.Level + 1
                    : next.Id == won.UnlockLevelId;
                if (!opens || GetLevelState(next.Id).EventState != EventState.Locked)
                {
                    continue;
                }
                var state = GetOrAddLevelState(next.Id);
                state.EventState = IsLadderStep(next) ? EventState.Current : EventState.Available;
                state.OldId = won.Id;
                IsNewEventUnlocked = true;
                OnUnlockCampaignEvent(next.Id);
            }
            UnlockLockersUpTo(FurthestOpenLevel());
            if (GetCurrentTier() != tierBefore)
            {
                State.IsUnlockTierSequenceActive = true;
            }
        }

        private int FurthestOpenLevel()
        {
            var furthest = 0;
            foreach (var state in State.Levels)
            {
                CampaignLevelDef def;
                if (state.EventState != EventState.Locked && Defs.LevelDefsById.TryGetValue(state.Id, out def) && IsCampaignSection(def.CampaignSection))
                {
                    furthest = Math.Max(furthest, def.Level);
                }
            }
            return furthest;
        }

        private void UnlockLockersUpTo(int level)
        {
            foreach (var locker in Defs.LockerDefs)
            {
                if (locker.Level <= level && Core.Context.LockerModule.Unlock(locker.Id))
                {
                    OnLockerUnlocked(locker.Id);
                }
            }
        }

        private LevelState GetOrAddLevelState(string levelId)
        {
            var state = State.Levels.Find(x => x.Id == levelId);
            if (state == null)
            {
                state = new LevelState { Id = levelId, EventState = EventState.Locked };
                State.Levels.Add(state);
            }
            return state;
        }

        // A tier's ladder step as the map shows it (its cup), not one of the stages it is fought in.
        private static bool IsLadderStep(CampaignLevelDef def)
        {
            return def.CampaignSection == CampaignSection.Ladder && def.Stage == 0;
        }

        internal static bool IsCampaignSection(CampaignSection section)
        {
            return section == CampaignSection.Campaign || section == CampaignSection.Tutorial
                   || section == CampaignSection.Event || section == CampaignSection.Ladder;
        }

        private void MessageEventReceived(CommandMessageEventReceived command)
        {
            if (!string.IsNullOrEmpty(command.MessageEventId) && !State.ReceivedMessageEvents.Contains(command.MessageEventId))
            {
                State.ReceivedMessageEvents.Add(command.MessageEventId);
            }
        }

        private void NewLevelAnimationPassed(CommandNewLevelAnimationPassed command)
        {
            IsNewEventUnlocked = false;
            State.NewLevelAnimationPassed = true;
        }

        // The event type of the level named, else the one given.
        private void SetEventTypePlayed(CommandSetEventTypePlayed command)
        {
            CampaignLevelDef def;
            var type = !string.IsNullOrEmpty(command.CurrentLevel) && Defs.LevelDefsById.TryGetValue(command.CurrentLevel, out def)
                ? def.EventType
                : command.EventType;
            if (!State.PlayedEventTypes.Contains(type))
            {
                State.PlayedEventTypes.Add(type);
            }
        }

        // A ladder step fought in stages starts again: its first stage open, the others locked.
        private void ResetCampaignStep(CommandResetCampaignStep command)
        {
            foreach (var def in Defs.LevelDefs)
            {
                if (def.Tier != command.Tier || def.LadderStep != command.Step || def.Stage == 0)
                {
                    continue;
                }
                var state = GetOrAddLevelState(def.Id);
                state.EventState = def.Stage == 1 ? EventState.Available : EventState.Locked;
                state.Stage = 0;
                state.Wins = 0;
            }
        }

        // Debug: money and experience; a battle result when one is given; with unlockAll every campaign level passed,
        // every locker open.
        private void UnlockAll(CommandUnlockAll command)
        {
            var money = Core.Context.MoneyModule;
            money.Add(MoneyType.SoftMoney, command.ingameAmount);
            money.Add(MoneyType.HardMoney, command.realAmount);
            State.Experience += Math.Max(0, command.expAmount);
            if (command.CommandPvpProcessResults != null)
            {
                ProcessBattleResult(command.CommandPvpProcessResults.CurrentLevel, command.CommandPvpProcessResults.Result);
            }
            if (!command.unlockAll)
            {
                return;
            }
            foreach (var def in Defs.LevelDefs)
            {
                if (IsCampaignSection(def.CampaignSection))
                {
                    GetOrAddLevelState(def.Id).EventState = EventState.Completed;
                }
            }
            foreach (var locker in Defs.LockerDefs)
            {
                if (Core.Context.LockerModule.Unlock(locker.Id))
                {
                    OnLockerUnlocked(locker.Id);
                }
            }
        }

        // An "event reach" quest is completed when its event has been counted up to its Amount.
        public bool IsEventReachedQuestCompleted(QuestDef quest)
        {
            var state = State.Quests.Find(x => x.Id == quest.Id);
            return state != null && state.Completed >= quest.Amount;
        }
    }
}
