// The game's shared logic: quests. Every quest has a state in SportsmanState.Quests; the PvP contracts are PvpQuestsCount
// quests (not achievements) picked with the game's random source into SportsmanState.PvpQuests. What a quest counts is its
// QuestDef.Event (wins, battles, battle actions of its ActionType, blocks, ...): each counted event adds to its progress
// (a contract's progress changes the contract list: OnListChanged, on which the PvP screen rebuilds its quests),
// and a quest whose progress reaches its Amount is completed (OnQuestCompleted). A completed quest's revenue is given once
// (CommandGetQuestRevenue); a contract whose revenue is taken or that is deleted gives its place to a new one, which waits
// QuestCooldown before it counts; a reroll (for RerollQuestsPrice real money) picks all contracts anew.
using System;
using System.Collections.Generic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class QuestModule : SharedLogicModule
    {
        public static readonly TimeSpan QuestCooldown = TimeSpan.FromHours(4);

        public event Action OnListChanged = () => { };
        public event Action<string> OnLockerUnlocked = id => { };
        public event Action<QuestDef> OnQuestCompleted = def => { };
        public event Action<string, int> OnQuestCompletedIncrement = (id, completed) => { };

        public QuestModule(SharedLogicCore core) : base(core)
        {
            Register<CommandIncreaseQuestCompletedNumber>(c => Increase(c.QuestId, c.Increment));
            Register<CommandCompleteQuest>(c => Complete(c.QuestId));
            Register<CommandGetQuestRevenue>(c => GetRevenue(c.QuestId));
            Register<CommandDeleteQuest>(c => Delete(c.QuestId));
            Register<CommandRerollQuests>(c => Reroll());
            Register<CommandQuestRegisterBattleAction>(c => RegisterEvent(QuestEvent.BattleAction, 1, c.ActionType));
            Register<CommandRegisterBlock>(c => RegisterEvent(QuestEvent.Block, c.CountOfBlocks));
            Register<CommandRegisterQuestNonStopAttack>(c => RegisterEvent(QuestEvent.NonStopAttack, 1));
            Register<CommandRegisterSuperFastAttack>(c => RegisterEvent(QuestEvent.SuperFastAttack, c.Counter));
            Register<CommandCompleteQuestUseFocus>(c => RegisterEvent(QuestEvent.UseFocus, c.CounterOfUseFocus));
            Register<CommandCheckQuestUpgradeEquip>(c => RegisterEvent(QuestEvent.UpgradeEquip, 1));
            Register<CommandCheckCollectEquip>(c => SetProgress(QuestEvent.CollectEquip, State.OwnedCards.Count));
            Register<CommandCheckQuestMaxUpgradeEquip>(c => SetProgress(QuestEvent.MaxUpgradeEquip, CountMasteredCards()));
        }

        // A completed achievement whose revenue is not taken.
        public bool HasUnusedAchievements
        {
            get
            {
                return State.Quests.Exists(x =>
                {
                    var def = GetDef(x.Id);
                    return def != null && def.QuestClass == QuestClass.Achievement && x.Completed >= def.Amount && !x.RevenueUsed;
                });
            }
        }

        // Adds to the progress of every quest counting the event (an action quest only for its action, if it names one).
        public void RegisterEvent(QuestEvent questEvent, int amount, BattleActionType action = BattleActionType.None)
        {
            if (amount <= 0)
            {
                return;
            }
            foreach (var quest in CountingStates())
            {
                var def = GetDef(quest.Id);
                if (def != null && def.Event == questEvent && (questEvent != QuestEvent.BattleAction || def.ActionType == BattleActionType.None || def.ActionType == action))
                {
                    AddProgress(quest, def, amount);
                }
            }
        }

        // Raises the progress of every quest counting the event to the value (a count the state holds, like owned cards).
        public void SetProgress(QuestEvent questEvent, int value)
        {
            foreach (var quest in CountingStates())
            {
                var def = GetDef(quest.Id);
                if (def != null && def.Event == questEvent && value > quest.Completed)
                {
                    AddProgress(quest, def, value - quest.Completed);
                }
            }
        }

        // Fills the PvP contracts up to PvpQuestsCount.
        public void EnsurePvpQuests()
        {
            var changed = false;
            while (State.PvpQuests.Count < Defs.ConstantSettings.PvpQuestsCount)
            {
                var id = PickContract(null);
                if (id == null)
                {
                    break;
                }
                State.PvpQuests.Add(new QuestState { Id = id });
                changed = true;
            }
            if (changed)
            {
                OnListChanged();
            }
        }

        private void Increase(string questId, int increment)
        {
            foreach (var quest in CountingStates())
            {
                var def = GetDef(quest.Id);
                if (quest.Id == questId && def != null)
                {
                    AddProgress(quest, def, increment);
                }
            }
        }

        private void Complete(string questId)
        {
            foreach (var quest in AllStates())
            {
                var def = GetDef(quest.Id);
                if (quest.Id == questId && def != null && quest.Completed >= def.Amount)
                {
                    MarkCompleted(quest, def);
                }
            }
        }

        private void GetRevenue(string questId)
        {
            var quest = State.PvpQuests.Find(x => x.Id == questId && x.IsCompleted && !x.RevenueUsed)
                ?? State.Quests.Find(x => x.Id == questId && !x.RevenueUsed);
            var def = quest != null ? GetDef(quest.Id) : null;
            if (def == null || quest.Completed < def.Amount)
            {
                return;
            }
            MarkCompleted(quest, def);
            quest.RevenueUsed = true;
            Core.Context.CardDropModule.GiveRevenue(RevenueUtils.GetRevenueDefById(Core, def.RevenueId), RewardScreenState.OnlyContinue,
                id => OnLockerUnlocked(id));
            var index = State.PvpQuests.IndexOf(quest);
            if (index >= 0)
            {
                ReplaceContract(index, DateTime.UtcNow.Ticks);
                OnListChanged();
            }
        }

        private void Delete(string questId)
        {
            var index = State.PvpQuests.FindIndex(x => x.Id == questId);
            if (index < 0)
            {
                return;
            }
            ReplaceContract(index, DateTime.UtcNow.Ticks);
            OnListChanged();
        }

        private void Reroll()
        {
            if (!Core.Context.MoneyModule.Spend(MoneyType.HardMoney, Defs.ConstantSettings.RerollQuestsPrice))
            {
                Log("CommandRerollQuests: not enough money");
                return;
            }
            State.PvpQuests.Clear();
            EnsurePvpQuests();
            OnListChanged();
        }

        private void AddProgress(QuestState quest, QuestDef def, int amount)
        {
            if (quest.IsCompleted || amount <= 0)
            {
                return;
            }
            quest.Completed = Math.Min(def.Amount, quest.Completed + amount);
            OnQuestCompletedIncrement(quest.Id, quest.Completed);
            if (State.PvpQuests.Contains(quest))
            {
                OnListChanged();
            }
            if (quest.Completed >= def.Amount)
            {
                MarkCompleted(quest, def);
            }
        }

        private void MarkCompleted(QuestState quest, QuestDef def)
        {
            if (quest.IsCompleted)
            {
                return;
            }
            quest.IsCompleted = true;
            OnQuestCompleted(def);
        }

        private void ReplaceContract(int index, long timestamp)
        {
            var id = PickContract(State.PvpQuests[index].Id);
            if (id == null)
            {
                State.PvpQuests.RemoveAt(index);
                return;
            }
            State.PvpQuests[index] = new QuestState { Id = id, Timestamp = timestamp };
        }

        // A contract not in the list yet (the replaced one only when there is no other).
        private string PickContract(string replacedId)
        {
            var candidates = new List<string>();
            foreach (var def in Defs.Quests)
            {
                if (def.QuestClass != QuestClass.Achievement && !def.IsOld && !State.PvpQuests.Exists(x => x.Id == def.Id))
                {
                    candidates.Add(def.Id);
                }
            }
            if (candidates.Count == 0)
            {
                return replacedId;
            }
            return candidates[StateRandom.Next(State, candidates.Count)];
        }

        // The quest states that count events: every quest state, less contracts waiting out their cooldown.
        private List<QuestState> CountingStates()
        {
            var now = DateTime.UtcNow.Ticks;
            var states = new List<QuestState>(State.Quests);
            states.AddRange(State.PvpQuests.FindAll(x => x.Timestamp == 0 || now - x.Timestamp >= QuestCooldown.Ticks));
            return states;
        }

        private List<QuestState> AllStates()
        {
            var states = new List<QuestState>(State.Quests);
            states.AddRange(State.PvpQuests);
            return states;
        }

        private int CountMasteredCards()
        {
            var count = 0;
            foreach (var card in State.OwnedCards)
            {
                ItemCardDef def;
                if (card.Id != null && Defs.ItemCardsById.TryGetValue(card.Id, out def) && CardEffectsModule.IsMastered(def, card.Quantity))
                {
                    count++;
                }
            }
            return count;
        }

        private QuestDef GetDef(string questId)
        {
            QuestDef def;
            return questId != null && Defs.QuestsById.TryGetValue(questId, out def) ? def : null;
        }
    }
}
