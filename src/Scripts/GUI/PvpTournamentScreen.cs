/*
 * Drives the PvP tournament screen. Start injects dependencies and requests a tournament update.
 * It then builds one player context per participant, ranks them by rating and fills the view
 * model, marking opponents and the local player. The selected opponent's id is copied into the
 * mediator whenever the selection changes. Update refreshes the countdown and progress each frame.
 * The bindable methods show info boxes, return to the main menu or launch a battle.
 */
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.ClientConfig;
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    using PestelLib.SharedLogic.Defs;

    public class PvpTournamentScreen : MonoBehaviour
    {
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private Gui _Gui;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private SharedLogicCore _sharedLogicCore;
        
        private PvpTournamentContext _viewModel;
        private PestelLib.SharedLogic.Modules.PvpTournament _tournament;

        private void Start()
        {
            // Injection must run first, because every [Dependency] field below is null until
            // BuildUp fills it.
            ContainerHolder.Container.BuildUp(this);
            // The update command runs before the tournament data is read below, so the lists
            // reflect its result.
            _commandProcessor.ExecuteCommand(new CommandTournamentTryUpdate());
            
            _viewModel = new PvpTournamentContext(){ Model = this};
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
            
            _tournament = _sharedLogicCore.Context.PvpTournament;
            var tournament = _tournament.PvpTournamentData;
            var tournamentPlayers = tournament.Players.ToList();
            var players = new List<PvpTournamentPlayerContext>();
            var opponents = new List<PvpTournamentPlayerContext>();
            for (int i = 0; i < tournamentPlayers.Count; i++)
            {
                var player = tournamentPlayers[i];
                var socialPlayer = _tournament.GetSocialPlayer(player.UserId);
                // Name joins first and family names with no separator. The division icon is
                // derived from the same rating shown in Rating.
                var context = new PvpTournamentPlayerContext()
                {
                    UserId = player.UserId,
                    Icon = socialPlayer.Icon,
                    Name = socialPlayer.FirstName + socialPlayer.FamilyName,
                    Rating = player.Rating.Rating,
                    DivisionIcon = PvpTournamentUtils.GetDivisionIcon(player.Rating.Rating, _tournament),
                };
                players.Add(context);
                // Opponents stores indices into the Players sequence, so the loop index i is
                // tested, not the user id. A matched player goes into both lists as the same
                // object.
                if (tournament.Opponents.Contains(i))
                {
                    context.Chosen = true;
                    opponents.Add(context);
                }
                context.IsMainPlayer = _sharedLogicCore.Context.Queries.UserId == player.UserId;
            }

            var orderedPlayers = players.OrderByDescending(x => x.Rating);
            int position = 1;
            foreach (var player in orderedPlayers)
            {
                // Positions start at 1 in descending rating order. For example, ratings 1200, 1500
                // and 1350 get positions 3, 1 and 2.
                player.Position = (position++);
                _viewModel.Players.Add(player);
            }

            var orderedOpponents = opponents.OrderByDescending(x => x.Rating);
            foreach (var player in orderedOpponents)
            {
                _viewModel.Opponents.Add(player);
            }
            
            // Selects the highest-rated opponent, so the UpdateCurrentOpponentId call right after
            // has a SelectedItem to read.
            _viewModel.Opponents.SelectItem(0);

            UpdateCurrentOpponentId();
            // Subscribed after the initial sync. OnDestroy removes the same handler.
            _viewModel.Opponents.OnSelectionChange += UpdateCurrentOpponentId;
            
            _viewModel.FightsRemain = tournament.FightsRemain;
        }
        
        private void OnDestroy()
        {
            _viewModel.Opponents.OnSelectionChange -= UpdateCurrentOpponentId;
        }

        private void UpdateCurrentOpponentId()
        {
            _gameBbMediator.CurrentOpponentUid = _viewModel.Opponents.SelectedItem.UserId;
        }

        private void Update()
        {
            // Hours excludes whole days and uses D1. For example, 1 day 2 h 5 min 9 s shows as
            // 2:05:09.
            string timeToStart = $"{_tournament.TimeToNextTournament.Hours:D1}:{_tournament.TimeToNextTournament.Minutes:D2}:{_tournament.TimeToNextTournament.Seconds:D2}";
            _viewModel.RemainTime = timeToStart;
            _viewModel.TimeProgress = _tournament.TournamentProgress;
        }

        [BindableMethod]
        public void ShowRules()
        {
            MessageBoxScreen.Show("Правила проведения турнира", "Тут подробное описание правил проведения турниров", string.Empty, "OK", null, () => { }, null);
        }

        [BindableMethod]
        public void ShowDivisions()
        {
            MessageBoxScreen.Show("Дивизионы", "Описание дивизионов, на которые разбиваются игроки в зависимости от их рейтинга", string.Empty, "OK", null, () => { }, null);
        }
        
        [BindableMethod]
        public void GoBack()
        {
            _Gui.Show<MainMenuScreen>(GuiScreenType.Fullscreen, false, true);
        }

        [BindableMethod]
        public void StartBattle()
        {
            // In a debug build, holding Left Control skips the fight and records a win against the
            // current opponent directly.
            if (UnityEngine.Debug.isDebugBuild && Input.GetKey(KeyCode.LeftControl))
            {
                _commandProcessor.ExecuteCommand(new CommandTournamentProcessResults(){ OpponentUid = _gameBbMediator.CurrentOpponentUid, Result = EloRatingGameResult.Win});
            }
            else
            {
                // Mode and level are set on the mediator before StartBattle is called.
                _gameBbMediator.CurrentGameMode = GameMode.PvpTournament;
                _gameBbMediator.CurrentLevelId = "test1";
                _gameBbMediator.StartBattle();
            }
        }
    }
}
