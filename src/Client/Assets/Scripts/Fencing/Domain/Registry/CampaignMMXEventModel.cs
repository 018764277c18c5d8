/*
 * Builds the view-model for one campaign event card and runs the actions bound to it. The
 * constructor injects the dependency fields from the global container, then creates the context
 * and fills it through Initialize from the level's definition, revenue and opponent comparison.
 * StartFight and StartFightOnStage set the mediator's current level, mode and opponent. They then
 * either divert to PvP, a debug result, a tutorial or a warning message, or start the battle
 * through a coroutine run on the mediator. The context's Loading flag stays set from battle start
 * until the mediator's OnFinishedBattle callback clears it and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FacebookIntegration;
using Fencing.ActionService;
using PestelLib.ClientConfig;
using PestelLib.Localization;
using PestelLib.Log;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using PestelLib.Utils;
using SM.Core.Unity;
using UnityDI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Fencing
{
    public class CampaignMMXEventModel
    {
        /// <summary>
        /// Invoked by OnSelect with the context; the empty default lambda lets it be called without
        /// a null check.
        /// </summary>
        public System.Action<CampaignMMXEventContext> OnItemSelected = x => { };
        /// <summary>
        /// Invoked at the start of DoStartFight, one frame before the battle starts.
        /// </summary>
        public System.Action OnEventLoading = () => { };

        /// <summary>
        /// Keyed dependencies: the container resolves these two fields by name rather than by type
        /// alone.
        /// </summary>
        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        [Dependency] private AISettingsPresetHolder _presetHolder;

        [Dependency]
        private DefinitionsComponent _definitionsComponent;

        [Dependency] private PestelLib.ServerClientUtils.SharedTime _sharedTime;

        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency]
        private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private FencingNotificationManager _notificationManager;

        [Dependency]
        private ActionQueueService _actionQueueService;

        [Dependency]
        private FacebookLogin _facebookLogin;

        [Dependency]
        private FixtureListDataContainer _fixtureListDataContainer;

        [Dependency]
        private LocalizationData _localization;

        [Dependency]
        private IFencingStats _fencingStats;

        [Dependency]
        private Config _config;

        [Dependency]
        private CampaignMessagesManager _campaignMessagesManager;

        [Dependency]
        private GameSessionData _sessionData;

        /// <summary>
        /// Fetched from the Gui in Initialize; StartFight toggles its IsLoading flag and advances
        /// it after a debug result.
        /// </summary>
        private CampaignMMXScreen _campaignMmxScreen;

        private TutorialModule _tutorialModule;
        private CampaignLevelState _state;
        private CampaignMMXEventContext _viewModel;
        private List<CampaignLevelState> _levelStates;

        public CampaignMMXEventModel(
            CampaignLevelState state, List<CampaignLevelState> levelStates, CampaignMMXTier tier)
        {
            // BuildUp must run first, because the dependency fields used on the next lines,
            // including _sharedLogicCore, stay empty until the container fills them.
            ContainerHolder.Container.BuildUp(this);
            // The context is created once and kept, so Initialize only overwrites its fields and
            // anything bound to it stays attached.
            _viewModel = new CampaignMMXEventContext(this);
            _tutorialModule = _sharedLogicCore.Context.TutorialModule;
            Initialize(state, levelStates, tier);
        }

        /// <summary>
        /// Compares the player's equipped cards and current style school against the card preset
        /// named by the level's OppCustomization, applying the level's addition effects and passing
        /// Male as the opponent school type. Initialize and OnSelect cast the result to int.
        /// </summary>
        private SportsmanRelevantDifficult GetDifficult(CampaignLevelState state)
        {
            var sportsmanPresetId = state.Def.OppCustomization;
            var opponentCards = ItemCardPresetDefUtils.GetCards(_sharedLogicCore.Defs.ItemCardPresetsById[sportsmanPresetId], _sharedLogicCore);
            var schoolType = _sharedLogicCore.Defs.StylesByGroupId[_sharedLogicCore.Context.StyleModule.CurrentStyleId].SchoolGroupId;
            var cards = _sharedLogicCore.Context.ItemCardModule.EquippedCards;

            var additionEffects = CampaignLevelUtils.GetAdditionEffects(state.Def);
            return _sharedLogicCore.Context.SportsmansPowerCompareModule.CompareSportsman(cards, schoolType, null,
                opponentCards,
                S.StyleSchoolType.Male, additionEffects);
        }

        public CampaignMMXTier Tier { get; private set; }

        public S.CampaignTier CurrentTier
        {
            // Read from the campaign module on every access, so it reflects the player's current
            // tier rather than this level's tier.
            get { return _sharedLogicCore.Context.CampaignModule.GetCurrentTierDef().Tier; }
        }

        /// <summary>
        /// Can be called again to rebind the model to another level. The screen is re-fetched,
        /// every context field is overwritten, and JustUnlocked and JustCompleted are reset to
        /// false.
        /// </summary>
        public void Initialize(CampaignLevelState state, List<CampaignLevelState> levelStates, CampaignMMXTier tier)
        {
            _campaignMmxScreen = _gui.Get<CampaignMMXScreen>();

            Tier = tier;
            _levelStates = levelStates;
            _state = state;

            // A missing revenue id only logs an error at this point instead of throwing.
            var revenue = _sharedLogicCore.Defs.Revenues.FirstOrDefault(x => x.Id == _state.Def.RevenueId);
            var difficult = (int) GetDifficult(state);
            if (revenue == null)
            {
                Debug.LogError("Can't find revenue with id " + _state.Def.RevenueId);
            }

            _viewModel.Id = state.Id;
            _viewModel.Name = state.Def.Name;
            _viewModel.EventName = _localization.Get(state.Def.EventName);
            _viewModel.Icon = state.Def.Icon;
            // The background key is derived from the icon; for example, icon "cup_a" gives
            // "cup_a_background".
            _viewModel.Background = state.Def.Icon + "_background";
            _viewModel.EventState = state.EventState;
            _viewModel.JustUnlocked = false;
            _viewModel.JustCompleted = false;
            UpdateAvailabiltyStatus();
            // The opponent's style comes from the AI settings preset named by the level, mapped
            // through its IdStyle to a style group.
            var aiDef = _sharedLogicCore.Defs.AiSettingsDefs.Find(def => def.Id == state.Def.AiBehaviourPreset);
            var style = _sharedLogicCore.Defs.StylesByGroupId[aiDef.IdStyle];

            _viewModel.OpponentStyleName = style.Name;

            // Cleared before the refill so that repeated Initialize calls do not stack slots.
            _viewModel.DropCardsSlots.Clear();
            _viewModel.DropCardsSlots.AddRange(LoadDropedCardViews(state));

            _viewModel.IsLadder = state.Def.CampaignSection == S.CampaignSection.Ladder;
            // Prize and experience come from the campaign module's win revenue for this level,
            // while the prize description and icon come from the revenue definition found above.
            var revenueDef = _sharedLogicCore.Context.CampaignModule.GetRevenue(S.EloRatingGameResult.Win, state.Id);
            _viewModel.Prize = revenueDef.Ingame;
            _viewModel.PrizeExp = revenueDef.Exp;
            _viewModel.PrizeItemDesc = revenue.Description;
            _viewModel.PrizeItemIcon = revenue.Icon;
            _viewModel.Description = state.Def.Description;
            _viewModel.Step = state.Def.LadderStep;
            _viewModel.Stage = state.Def.Stage;
            _viewModel.EnergyCost = state.Def.EnergyCost;
            _viewModel.Skill = difficult;
            // Holds the raw key at this point; for example, difficulty 2 gives
            // "opponent_relevant_difficult_2". OnSelect later replaces it with the localized text.
            _viewModel.SkillLocalized = "opponent_relevant_difficult_" + difficult;
            _viewModel.PVP = state.Def.CampaignSection == S.CampaignSection.Pvp;
            // A level counts as new when its data carries a non-empty OldId.
            _viewModel.IsNew = !string.IsNullOrEmpty(state.Data.OldId);
            // For cup events this call also writes the cup id into PlayerPrefs.
            _viewModel.IsFirstTimeOpen = IsFirstTimeOpen();
            _viewModel.Loading = false;
            _viewModel.DisplayName = state.Def.DisplayName;
            UpdateLockState();

            // New levels show the icon of the level they replaced, looked up by OldId; First
            // throws if no level definition has that id.
            if (_viewModel.IsNew)
            {
                var oldDef = _definitionsComponent.Defs.LevelDefs.First(x => x.Id == state.Data.OldId);
                var oldRevenue = _sharedLogicCore.Defs.Revenues.First(x => x.Id == oldDef.RevenueId);
                _viewModel.OldIcon = oldDef.Icon;
            }
            else
            {
                _viewModel.OldIcon = _viewModel.Icon;
            }
        }

        public void UpdateAvailabiltyStatus()
        {
            // At most one of the three flags is true, and any other event state leaves all three
            // false.
            _viewModel.Locked = (_state.EventState == S.EventState.Locked);
            _viewModel.Passed = (_state.EventState == S.EventState.Completed);
            _viewModel.Opened = (_state.EventState == S.EventState.Available);
            _viewModel.Rotation = 0;
        }

        private List<DropedCardSlotContext> LoadDropedCardViews(CampaignLevelState state)
        {
            var cardCardView = new List<DropedCardSlotContext>();
            // Completed levels show the repeat-win drop and all other levels the first-win drop.
            // An empty drop id yields an empty list, and wildcard slots are filtered out.
            var drop = state.EventState == S.EventState.Completed ? state.Def.OtherWinCardDrop : state.Def.FirstWinCardDrop;

            if (!String.IsNullOrEmpty(drop))
            {
                var cardDropDef = _sharedLogicCore.Defs.CardDropById[drop];
                var defs = CardSetUtils.GetAllSlot(cardDropDef, _sharedLogicCore)
                    .Where(def => def.Type != PestelLib.SharedLogic.Defs.CardTagType.Wildcard)
                    .ToList();
                foreach (var def in defs)
                {
                    cardCardView.Add(new DropedCardSlotModel(def).ViewModel);
                }
            }
            return cardCardView;
        }

        /// <summary>
        /// Re-evaluates only the first-open flag, which for cups also rewrites the stored cup id.
        /// </summary>
        public void UpdateStatus()
        {
            _viewModel.IsFirstTimeOpen = IsFirstTimeOpen();
        }

        /// <summary>
        /// For cups, first-open means the stored last-opened cup id differs from this level's id,
        /// and the id is then stored. A second call for the same cup therefore returns false until
        /// another cup is opened. Other event types count as first-open while their type is not
        /// marked played.
        /// </summary>
        private bool IsFirstTimeOpen()
        {
            var isFirstTimeOpen = false;

            if (_state.Def.EventType == S.CampaignEventType.Cup)
            {
                var key = "last_opened_cup";
                isFirstTimeOpen = !(PlayerPrefs.HasKey(key)
                                    && PlayerPrefs.GetString(key) == _state.Def.Id);

                if (isFirstTimeOpen)
                {
                    PlayerPrefs.SetString(key, _state.Def.Id);
                }
            }
            else
            {
                isFirstTimeOpen = !_sharedLogicCore.Context.Queries.IsEventTypePlayed(_state.Def.EventType);
            }
            return isFirstTimeOpen;
        }

        public CampaignMMXEventContext ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        public void UpdateLockState()
        {
        }

        /// <summary>
        /// Reads the mediator's current level, not _state, so it matches this level only after
        /// CurrentLevelId has been set to it.
        /// </summary>
        private string SettingsPresetId
        {
            get { return _gameBbMediator.CurrentLevel.Def.AiBehaviourPreset; }
        }

        /// <summary>
        /// Order matters here. PvP short-circuits before anything else. The meta tutorial flag is
        /// set before the cheat check, so a debug result also passes it. The focus tutorial path
        /// returns before ProcessStartFight.
        /// </summary>
        [BindableMethod]
        public void StartFight()
        {
            if (ViewModel.PVP)
            {
                PvpScreen.Show();
                return;
            }
            _campaignMmxScreen.IsLoading = true;

            if (!_tutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.OpenCampaignScreen))
            {
                _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed()
                {
                    flag = S.MetaTutorialNewPlayersFlags.OpenCampaignScreen
                });
            }
            // A debug result clears loading and moves the screen to the next event instead of
            // fighting.
            if (CheckCheats())
            {
                _campaignMmxScreen.IsLoading = false;
                _campaignMmxScreen.WarmUpdate(_gameBbMediator.CurrentGameMode);
                _campaignMmxScreen.NextEvent();
                return;
            }

            // Level "test2" is excluded from the start-fight stat here.
            var shouldLogStartFight = _state.Id != "test2";
            if (shouldLogStartFight)
            {
                _fencingStats.LogStartFight(_state);
            }

            // The focus tutorial replaces the fight only in the Regional tier, for the configured
            // tutorial level, and only while that tutorial step is unpassed.
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(S.TutorialFlags.FocusTutor) && CurrentTier == S.CampaignTier.Regional && _state.Id == _sharedLogicCore.ConstantSettings.FocusTutorialLevelId)
            {
                _gameBbMediator.StandarLevelId = _state.Id;
                ShowFocusTutorialInfo();
                _viewModel.Loading = true;
                _fencingStats.LogStartFight(_state);
                return;
            }

            ProcessStartFight();
        }

        private void ShowFocusTutorialInfo()
        {
            // Shows a coach hint whose confirmation callback starts the focus feature tutorial
            // through the mediator.
            MessageBoxScreen.ShowCoachHit(
                "tutorial_hint_caption",
                "second_version_tutorial_focus_init_desc",
                () =>
                {
                    _gameBbMediator.StartFeatureTutorial("tutorial_focus");
                    Assert.Throw("Start focus tutorial");
                },
                "MessageBoxEventScreen");
        }

        public void ProcessStartFight()
        {
            // The current level must be set before the opponent name and SettingsPresetId are
            // read, since both go through the mediator's current level.
            _gameBbMediator.CurrentLevelId = _state.Id;
            _gameBbMediator.CurrentGameMode = GameMode.Campaign;
            _gameBbMediator.SetBattleMode(_state.Def.EventType);

            _opponent.SetGender(_player.GetGender());
            _opponent.ViewModel.Name = AINames.Localize(
                _gameBbMediator.CurrentLevel.Def.SportsmanName,
                _sharedLogicCore.Context.PlayerIdentity.HomeCountry);

            // The warning shows once per level per session. The id is added to the session set
            // before showing, and the callback re-enters ProcessStartFight, which then passes this
            // check.
            if (ShouldShowInsaneDifficultyWarning(_state.Id))
            {
                _sessionData.InsaneDifficultyHashSet.Add(_state.Id);
                _campaignMessagesManager.ShowEquipmentUpgradeWarning(ProcessStartFight, "make_offer_description");
                return;
            }

            // When the messages manager reports that it showed a start-battle message, this start
            // is cancelled.
            if (_campaignMessagesManager.ShowMessageOnStartBattel(_state.Id))
            {
                return;
            }

            _opponent.CurrentSettingsDef = _presetHolder.GetPresetById(SettingsPresetId);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
            _opponent.UpdateOpenedActions();

            _player.GetComponent<SportsmanCustomization>().UpdateView(true);

            // Multi-staged levels reset the ladder step, mark the Mega event type played, roll new
            // fixture opponents and open the fixture list instead of starting a battle.
            if (_state.MultiStaged)
            {
                _commandProcessor.ExecuteCommand(new S.CommandResetCampaignStep
                {
                    Step = _state.Def.LadderStep,
                    Tier = _state.Def.Tier
                });
                _commandProcessor.ExecuteCommand(new S.CommandSetEventTypePlayed
                {
                    EventType = S.CampaignEventType.Mega
                });
                _fixtureListDataContainer.SetNewRandomOpponents();
                _opponent.ViewModel.Name = _fixtureListDataContainer._viewModel.Elements.GetItem(1).Name;
                _gui.Hide<PlayerStatsScreen>();
                _gui.Show<FixtureListScreen>(GuiScreenType.Uniq);
            }
            else
            {
                OnPreBattleMessageEventTap();
            }
        }

        /// <summary>
        /// Level definitions with IgnoreDifficultyWarning never warn. Otherwise a warning is due
        /// when the context's Skill equals 4 and the level is not yet in the session's set.
        /// </summary>
        private bool ShouldShowInsaneDifficultyWarning(string levelId)
        {
            if (_sharedLogicCore.Defs.LevelDefsById[levelId].IgnoreDifficultyWarning)
            {
                return false;
            }
            return ViewModel.Skill == 4
                   && !_sessionData.InsaneDifficultyHashSet.Contains(levelId);
        }

        public void OnPreBattleMessageEventTap()
        {
            ViewModel.Loading = true;
            // Subscribes before the coroutine starts so that the battle's finish reaches
            // OnFinishedBattle.
            _gameBbMediator.OnFinishedBattle += OnFinishedBattle;
            _gameBbMediator.StartCoroutine(DoStartFight());
        }

        private void OnFinishedBattle(GameMode mode)
        {
            // Unsubscribes itself so that each subscription handles exactly one finish.
            _gameBbMediator.OnFinishedBattle -= OnFinishedBattle;
            _viewModel.Loading = false;
        }

        private IEnumerator DoStartFight()
        {
            // Yielding one frame after this call gives listeners a frame to react before
            // StartBattle. The played flag and the first-open state are updated only after the
            // battle has started.
            OnEventLoading();
            yield return null;
            _gameBbMediator.StartBattle();
            _commandProcessor.ExecuteCommand(new S.CommandSetEventTypePlayed()
            {
                CurrentLevel = _state.Id
            });
            ViewModel.IsFirstTimeOpen = !_sharedLogicCore.Context.Queries.IsEventTypePlayed(_state.Def.EventType);
        }

        [BindableMethod]
        public void StartFightOnStage()
        {
            if (CheckCheats())
            {
                _gui.Get<CampaignStages>().UpdateData();
                return;
            }

            ViewModel.Loading = true;
            _gameBbMediator.OnFinishedBattle += OnFinishedBattle;

            _gameBbMediator.CurrentLevelId = _state.Id;
            _gameBbMediator.CurrentGameMode = GameMode.Campaign;
            _gameBbMediator.SetBattleMode(_state.Def.EventType);
            _opponent.SetGender(_player.GetGender());

            // The preset lookup resolves to this level because CurrentLevelId was set above.
            _opponent.CurrentSettingsDef = _presetHolder.GetPresetById(SettingsPresetId);
            _opponent.GetComponent<SportsmanCustomizationAI>().UpdateView(true);
            _opponent.UpdateOpenedActions();

            switch (_fixtureListDataContainer._viewModel.CurrentStageIndex)
            {
                case 0:
                    _opponent.ViewModel.Name = _fixtureListDataContainer._viewModel.Elements.GetItem(1).Name;
                    break;
                case 1:
                    _opponent.ViewModel.Name = _fixtureListDataContainer._viewModel.Elements.GetItem(9).Name;
                    break;
                case 2:
                    _opponent.ViewModel.Name = _fixtureListDataContainer._viewModel.Elements.GetItem(13).Name;
                    break;
            }

            _player.GetComponent<SportsmanCustomization>().UpdateView(true);
            _gameBbMediator.StartCoroutine(DoStartFight());
        }

        [BindableMethod]
        public void OnSelect()
        {
            ViewModel.IsDebugUI = _config.IsDebugUI;
            ViewModel.SkillLocalized = _localization.Get("opponent_relevant_difficult_" + (int) GetDifficult(_state));
            OnItemSelected(ViewModel);
        }

        /// <summary>
        /// In a debug build with Left Control held, or with the session FastWin flag, this records
        /// a win with zero hits and points and marks the tutorial flags for the known level ids.
        /// Left Alt or FastLose records a loss instead. It returns true whenever a result was
        /// recorded, so callers skip the real fight.
        /// </summary>
        private bool CheckCheats()
        {
            if ((UnityEngine.Debug.isDebugBuild && Input.GetKey(KeyCode.LeftControl)) || _sessionData.FastWin)
            {
                _gameBbMediator.CurrentLevelId = _state.Id;
                _commandProcessor.ExecuteCommand(new S.CommandPvpProcessResults
                {
                    Result = S.EloRatingGameResult.Win,
                    CurrentLevel = _state.Id,
                    PlayerHits = 0,
                    OpponentPoints = 0,
                    OpponentHits = 0
                });
                
                if (_state.Id == _sharedLogicCore.ConstantSettings.FocusTutorialLevelId)
                {
                    _commandProcessor.ExecuteCommand(new S.CommandTutorInfoPassed()
                    {
                        Flag = S.TutorialFlags.FocusTutor,
                    });
                }

                // Read back from the mediator; after the assignment above it equals _state.Id.
                var levelId = _gameBbMediator.CurrentLevelId;
                if (levelId == "test1")
                {
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed()
                    {
                        flag = S.MetaTutorialNewPlayersFlags.AfterFirstTutorialLevel
                    });
                }

                if (levelId == "test2")
                {
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed()
                    {
                        flag = S.MetaTutorialNewPlayersFlags.WinSecondTutorialFight
                    });
                }

                if (levelId == "test3")
                {
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed()
                    {
                        flag = S.MetaTutorialNewPlayersFlags.ThirdTutorialFightFinished
                    });
                }
                
                if (levelId == "test4")
                {
                    _commandProcessor.ExecuteCommand(new S.CommandSetNewPlayerMetaTutorialStepPassed()
                    {
                        flag = S.MetaTutorialNewPlayersFlags.S4TaPostMatchSkip
                    });
                }

                _notificationManager.OnDebugWin(_state);
                return true;
            }
            if (Input.GetKey(KeyCode.LeftAlt) || _sessionData.FastLose)
            {
                _gameBbMediator.CurrentLevelId = _state.Id;
                _commandProcessor.ExecuteCommand(new S.CommandPvpProcessResults
                {
                    Result = S.EloRatingGameResult.Lose,
                    CurrentLevel = _state.Id,
                    PlayerHits = 0,
                    OpponentPoints = 0,
                    OpponentHits = 0,
                    Blocks = 0
                });
                return true;
            }
            return false;
        }

        [BindableMethod]
        public void DebugFight()
        {
            _commandProcessor.ExecuteCommand(new S.CommandPvpProcessResults
            {
                Result = S.EloRatingGameResult.Win,
                CurrentLevel = _state.Id,
                PlayerHits = 0,
                OpponentPoints = 0,
                OpponentHits = 0,
                Blocks = 0
            });
            _notificationManager.OnDebugWin(_state);
            _gui.Get<CampaignMMXScreen>().WarmUpdate(GameMode.Campaign);
        }
    }
}
