// The profile's achievements tab: every achievement quest with its progress and reward, the points earned and the rewards not taken yet.
using System.Collections.Generic;
using System.Linq;
using FacebookIntegration;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class AchievementsScreen : MonoBehaviour, IScreen
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private Definitions _definitions;

        private AchievementsContext _viewModel;
        private readonly List<QuestModel> _quests = new List<QuestModel>();

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new AchievementsContext { Model = this };
            var rootContext = GetComponent<UIRootContext>();
            if (rootContext != null)
            {
                rootContext.SetContext(_viewModel);
            }
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
        }

        private void Refresh()
        {
            if (_viewModel == null || _sharedLogicCore == null)
            {
                return;
            }

            _quests.Clear();
            _viewModel.Quests.Clear();

            int points = 0;
            int unused = 0;
            var states = _sharedLogicCore.Context.Queries.QuestStates;
            foreach (QuestDef def in _definitions.Quests.Where(x => x.QuestClass == QuestClass.Achievement))
            {
                QuestState state = states.FirstOrDefault(x => x.Id == def.Id) ?? new QuestState { Id = def.Id };
                var model = new QuestModel(state, def);
                _quests.Add(model);
                _viewModel.Quests.Add(model.ViewModel);

                if (state.Completed >= def.Amount)
                {
                    points += def.AchievementLevel;
                    if (!state.RevenueUsed)
                    {
                        unused++;
                    }
                }
            }

            _viewModel.AchievementPoints = points;
            _viewModel.RevenueUnused = unused;
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
        }
    }
}
