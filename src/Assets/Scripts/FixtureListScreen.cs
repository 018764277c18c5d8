/*
 * Shows the campaign fixture bracket and advances it by one round when the screen is enabled.
 * Awake binds the shared FixtureListContext from FixtureListDataContainer, so that container must
 * have run Start before this Awake. OnEnable finds the current stage by gathering the level states
 * for the current tier and ladder step, sorting them by stage, and taking the first one not
 * completed. For stage index 1 or 2, it settles that round's other pairings at random and copies
 * the survivors into the next round's slots. It then builds a CampaignMMXEventModel for the stage
 * and binds that model's view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic;
using S;
using UiData;
using UnityDI;
using PestelLib.TaskQueueLib;
using UI.Sources;
using UnityEngine;
using PestelLib.UI;


namespace Fencing
{
    public class FixtureListScreen : MonoBehaviour, IBackButtonOverride
    {
        [Dependency]
        private DefinitionsComponent _definitions;
        [Dependency]
        private Gui _Gui;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;


        [Dependency]
        private FixtureListDataContainer _fixtureListDataContainer;

        private List<CampaignLevelState> _levelStates;
        private FixtureListContext _viewModel;
        private CampaignMMXEventModel _event;

#region MonoBehaviour
        void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // The screen does not own its view model but reuses the container's, so changes made
            // here to the bracket stay on the container between enables.
            GetComponent<UiData.UIRootContext>().SetContext(_fixtureListDataContainer._viewModel);

            _viewModel = _fixtureListDataContainer._viewModel;
            _viewModel.Model = this;
        }

        private void OnEnable()
        {
            // Index 0 leaves the bracket as built, while 1 and 2 resolve the first and second
            // rounds. Any other value changes no entries.
            int index = CurrentStageIndex();
            _viewModel.CurrentStageIndex = index;
            System.Random rand = new System.Random();
            if (index == 1)
            {
                // In round one, the player's pair is entry 0 against entry 1, and entry 1 is
                // always marked Passed, so entry 0 always goes through.
                _viewModel.Elements.GetItem(0).IsPlayer = false;
                _viewModel.Elements.GetItem(1).IsPlayer = false;
                _viewModel.Elements.GetItem(1).Passed = true;
                
                for (int i = 2; i < 8; i += 2)
                {
                    // An odd draw marks entry i+1 Passed and keeps entry i, and an even draw does
                    // the reverse. For example, a draw of 37 at i = 2 marks entry 3 Passed, so
                    // entry 2 advances.
                    if(rand.Next(100) % 2 != 0)
                    {
                        _viewModel.Elements.GetItem(i+1).Passed = true;
                    } else
                    {
                        _viewModel.Elements.GetItem(i).Passed = true;
                    }
                }
                var currentPos = 8;
                // Exactly four of entries 0–7 stay unpassed: entry 0, plus one from each of the
                // pairs 2/3, 4/5 and 6/7. Their names go into slots 8–11 in order, and entry 0's
                // name always lands in slot 8.
                for (int i = 0; i < 8; i++)
                {
                    if(!_viewModel.Elements.GetItem(i).Passed)
                    {
                        _viewModel.Elements.GetItem(currentPos).Name = _viewModel.Elements.GetItem(i).Name;
                        currentPos++;
                    }
                }
                // Slot 8 now holds the player, and slot 9 is the opponent in the next match.
                _viewModel.Elements.GetItem(8).IsPlayer = true;
                _viewModel.Elements.GetItem(8).IsReal = true;
                _viewModel.Elements.GetItem(9).IsPlayer = true;
            }
            
            // Round two repeats the scheme on slots 8–11. Slot 9 is always marked Passed and one
            // of 10/11 is drawn, so the two survivors land in slots 12 and 13, with the player in
            // slot 12.
            if (index == 2)
            {
                _viewModel.Elements.GetItem(8).IsPlayer = false;
                _viewModel.Elements.GetItem(9).IsPlayer = false;
                _viewModel.Elements.GetItem(9).Passed = true;

                for (int i = 10; i < 12; i += 2)
                {
                    if (rand.Next(100) % 2 != 0)
                    {
                        _viewModel.Elements.GetItem(i + 1).Passed = true;
                    }
                    else
                    {
                        _viewModel.Elements.GetItem(i).Passed = true;
                    }
                }

                var currentPos = 12;
                for (int i = 8; i < 12; i++)
                {
                    if (!_viewModel.Elements.GetItem(i).Passed)
                    {
                        _viewModel.Elements.GetItem(currentPos).Name = _viewModel.Elements.GetItem(i).Name;
                        currentPos++;
                    }
                }

                _viewModel.Elements.GetItem(12).IsPlayer = true;
                _viewModel.Elements.GetItem(12).IsReal = true;
                _viewModel.Elements.GetItem(13).IsPlayer = true;
            }            

            _levelStates = new List<CampaignLevelState>();

            // Collects every level state, because the predicate accepts all of them.
            _sharedLogicCore.Context.CampaignModule.ExecuteForEachLevelState(state => { return true; },
                state => {
                            _levelStates.Add(new CampaignLevelState(state));
                },true);

            // CurrentStage() returns null when there are no matching stages or all of them are
            // completed, and that null is passed in unchanged.
            _event = new CampaignMMXEventModel(CurrentStage(), _levelStates, null);
            _viewModel.CurrentStage = _event.ViewModel;
        }
#endregion

        #region Local fn
        /// <summary>
        /// Returns the first stage, in stage order, whose state is not Completed, or null if there
        /// is none.
        /// </summary>
        private CampaignLevelState CurrentStage()
        {
            var stages = GetStages();
            foreach(var elem in stages)
            {
                if(elem.EventState != S.EventState.Completed)
                {
                    return elem;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts the completed stages that come before the first uncompleted one. For example,
        /// states [Completed, Completed, other] give 2. If there are no stages, or all are
        /// completed, the result is 0, the same value as for the first stage.
        /// </summary>
        public int CurrentStageIndex()
        {
            var stages = GetStages();
            var ind = 0;
            foreach(var elem in stages)
            {
                if(elem.EventState != S.EventState.Completed)
                {
                    return ind;
                }
                ind += 1;
            }
            return 0;
        }

        /// <summary>
        /// Selects level defs that share the current level's tier and ladder step and have a
        /// non-zero Stage. It then gathers the level states for those ids and sorts them by their
        /// def's Stage, ascending.
        /// </summary>
        private List<CampaignLevelState> GetStages()
        {
            var selectedTier = _definitions.Defs.LevelDefsById[_gameBbMediator.CurrentLevelId].Tier;
            var selectedLadderStep = _definitions.Defs.LevelDefsById[_gameBbMediator.CurrentLevelId].LadderStep;

            HashSet<string> stageIds = new HashSet<string>();
            List<CampaignLevelState> stages = new List<CampaignLevelState>();

            for (int i = 0; i < _definitions.LevelDefs.Count; i++)
            {
                if (_definitions.LevelDefs[i].Tier != selectedTier)
                    continue;
                if (_definitions.LevelDefs[i].LadderStep != selectedLadderStep)
                    continue;
                if (_definitions.LevelDefs[i].Stage == 0)
                    continue;

                stageIds.Add(_definitions.LevelDefs[i].Id);
            }

            _sharedLogicCore.Context.CampaignModule.ExecuteForEachLevelState(state => stageIds.Contains(state.Id), state => { stages.Add(new CampaignLevelState(state)); }, true);

            stages.Sort((x, y) => x.Def.Stage.CompareTo(y.Def.Stage));
            return stages;
        }
#endregion

#region Screen
        [BindableMethod]
        public void Cancel()
        {
            // On yes, it shows CampaignMMXScreen as a popup and clears the semi-battle screen. The
            // cancel callback is empty.
            MessageBoxScreen.Show("campaign_fixture_give_up_caption",
                        "campaign_fixture_give_up_description",
                        "common_yes",
                        "common_cancel",
                        () => {
                            _Gui.Show<CampaignMMXScreen>(GuiScreenType.Popup, false, true, false);
                            _Gui.ClearSemiBattleScreenIfExists();                            
                        },
                        () =>
                        {

                        },
                        null, "CoachQuestionScreen");
        }
#endregion

        #region IBackButtonOverride

        /// <summary>
        /// The back button goes through the same give-up confirmation rather than closing the
        /// screen directly.
        /// </summary>
        public void OnBackButtonPressed()
        {
            Cancel();
        }

        #endregion
    }
}
