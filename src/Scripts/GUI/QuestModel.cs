/*
 * Wraps one quest's state and definition for the UI. It builds a QuestContext with progress, texts
 * and a nested revenue view model, derives the cooldown and reward readiness, and turns UI actions
 * into shared-logic commands. Displayed amounts are shifted by the definition's AmountOffset.
 * Apart from DebugIncrease and GetRevenue, the command-issuing methods leave the view model
 * untouched; new values arrive through the State setter or Update.
 */
using System;
using System.Linq;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using S;
using UnityDI;
using UnityEngine;
using TimeSpanUtils = PestelLib.SharedLogic.Utils.TimeSpanUtils;

namespace Fencing
{
    public class QuestModel
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private SharedTime _sharedTime;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private Definitions _definitions;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private PestelLib.UI.Gui _gui;

        /// <summary>
        /// Fixed four-hour cooldown, measured from the state's Timestamp.
        /// </summary>
        private readonly TimeSpan _questCooldownTime = new TimeSpan(0, 4, 0, 0);

        private QuestDef _def;
        private QuestState _state;

        /// <summary>
        /// Defaults to an empty lambda, so GetRevenue can invoke it without a null check.
        /// </summary>
        public Action<string> OnGetRevenue = (string s) => { };

        public QuestModel(QuestState state, QuestDef def)
        {
            ContainerHolder.Container.BuildUp(this);
            Init(state, def);
        }

        public QuestModel(string questId)
        {
            ContainerHolder.Container.BuildUp(this);
            // Resolves both the state and the definition by quest id from shared logic before the
            // common Init.
            Init(_sharedLogicCore.Context.Queries.QuestStates.FirstOrDefault(x => x.Id == questId), _sharedLogicCore.Defs.QuestsById[questId]);
        }

        public QuestContext ViewModel { get; private set; }

        private void Init(QuestState state, QuestDef def)
        {
            // Revenue is looked up in the client definitions by the quest definition's RevenueId.
            var revenueDef = _definitions.Revenues.FirstOrDefault(x => x.Id == def.RevenueId);
            if (revenueDef == null)
            {
                Debug.LogError("Can't find revenue for quest = " + def.RevenueId + " quest id = " + state.Id);
            }

            _def = def;
            _state = state;

            // Amount and MaxAmount both add AmountOffset. For example, with Completed 3, Amount 10
            // and offset 5, the UI shows 8 of 15.
            var questContext = new QuestContext(this)
            {
                Id = state.Id,
                Amount = state.Completed + _def.AmountOffset,
                MaxAmount = _def.Amount + _def.AmountOffset,
                Name = _def.Name,
                Description = _def.Description,
                Icon = _def.Icon,
                RequiredLevel = _def.RequiredLevel,
                RevenueUsed = _state.RevenueUsed,
                AchievementLevel = _def.AchievementLevel,
                IsOld = _def.IsOld,
            };
            ViewModel = questContext;

            // Runs after ViewModel is assigned, because it writes ViewModel.Description.
            UpdateDescription();

            var revenueModel = new RevenueModel(revenueDef);
            ViewModel.Revenue = revenueModel.ViewModel;

            // Fills the cooldown and readiness fields last, once ViewModel and state are in place.
            Update();
        }

        public QuestDef Def
        {
            get { return _def; }
        }

        public void UpdateDescription()
        {
            // Level-up quests format the localized text with the required level. Punch-reaction
            // quests and lessons use the target amount including the offset. Any other quest keeps
            // the raw Description set in Init.
            if (_def.QuestType == QuestType.LEVEL_UP)
                ViewModel.Description = string.Format(_localizationData.Get(_def.Description), _def.RequiredLevel);
            else if (_def.QuestType == QuestType.PUNCH_REACTION || _def.QuestClass == QuestClass.LESSON)
                ViewModel.Description = string.Format(_localizationData.Get(_def.Description), _def.Amount + _def.AmountOffset);
        }

        public QuestState State
        {
            get { return _state; }
            set
            {
                _state = value;
                ViewModel.Amount = _state.Completed + _def.AmountOffset;
                ViewModel.MaxAmount = _def.Amount + _def.AmountOffset;
            }
        }

        public void Update()
        {
            var cooldown = GetCooldown();

            ViewModel.IsInCooldown = cooldown.Ticks > 0;
            // Readiness compares the raw Completed count with the raw Amount, without the offset.
            ViewModel.RevenueReady = _def.Amount <= State.Completed;
            ViewModel.Cooldown = TimeSpanUtils.ToDaysPrettyString(cooldown, _localizationData.GetTimerContainer());
        }

        public void IncreaseCompletedAmount(int increment)
        {
            _commandProcessor.ExecuteCommand(new CommandIncreaseQuestCompletedNumber() {Increment = increment, QuestId = _def.Id});
        }

        public TimeSpan GetCooldown()
        {
            // A zero Timestamp means no cooldown is running.
            if (_state.Timestamp == 0)
                return TimeSpan.Zero;

            TimeSpan questTime = _questCooldownTime;
            // Timestamp is in DateTime ticks. A quest stamped 1 hour ago yields 3 hours. After
            // more than 4 hours the result is negative, which Update treats as not in cooldown.
            return questTime - new TimeSpan(_sharedTime.GetNowDateTime().Ticks - _state.Timestamp);
        }

        [BindableMethod]
        public void Complete()
        {
            var questState = _state;
            // Sends the completion command only when the raw Completed count reaches Amount;
            // otherwise it only logs.
            if (questState.Completed >= _def.Amount)
            {
                _commandProcessor.ExecuteCommand(new CommandCompleteQuest()
                {
                    QuestId = _def.Id
                });
            }
            else
                Debug.LogError("Can't complete quest: _state.Completed < _def.Amount " + questState.Completed + " " +
                               _def.Amount);
        }

        [BindableMethod]
        public void Delete()
        {
            // The first action, on cancel, does nothing. The deletion command runs only from the
            // confirming action.
            MessageBoxScreen.Show("pvp_warning_cuption", "pvp_warning_message", "cancel_button", "pvp_warning_yes",
                () => { }, () =>
                {
                    _commandProcessor.ExecuteCommand(new CommandDeleteQuest()
                    {
                        QuestId = _def.Id,
                    });
                }, null, "CoachQuestionScreen");
        }

        [BindableMethod]
        public void DebugIncrease()
        {
            _commandProcessor.ExecuteCommand(new CommandIncreaseQuestCompletedNumber() {QuestId = _def.Id, Increment = 1});
            // Reads Completed back from shared logic after the command. It then completes the
            // quest once the shown amount reaches the shown maximum.
            ViewModel.Amount = _sharedLogicCore.Context.Queries.QuestStates.First(x => x.Id == _def.Id).Completed + _def.AmountOffset;

            if (ViewModel.Amount >= ViewModel.MaxAmount)
                _commandProcessor.ExecuteCommand(new CommandCompleteQuest() {QuestId = _def.Id});
        }

        [BindableMethod]
        public void OnClick()
        {
            MessageBoxScreen.ShowCoachHit(_def.Name, _def.Description, () => { }, "MessageBoxEventScreen");
        }

        [BindableMethod]
        public void GetRevenue()
        {
            // Marks the reward as used in the view before the command runs. It then notifies
            // listeners and refreshes the unused-achievement flags on two other screens.
            ViewModel.RevenueUsed = true;
            _commandProcessor.ExecuteCommand(new CommandGetQuestRevenue() { QuestId = _def.Id });
            OnGetRevenue(_def.Id);

            _gui.Get<PlayerStatsScreen>().HasUnusedAchievements = _sharedLogicCore.Context.QuestModule.HasUnusedAchievements;
            _gui.Get<ProfileTabsScreen>().HasUnusedAchievements = _sharedLogicCore.Context.QuestModule.HasUnusedAchievements;
        }
    }
}
