// PvP and the MK tower (job): from the main menu to a PvP opponent, the fight and its reward (MainMenuScreen.PvpTournament,
// PvpScreen, PvpOpponentsScreen, PvpOpponentModel.Fight, GameBBMediator, RewardPVPScreen); to the tower, a run's fight and
// its points (MainMenuScreen.LeaderboardScreen, MkTowerManager, LeaderboardScreen, MkTowerRewardScreen, CardRewardScreen).
using System;
using System.Linq;
using Fencing;
using GameServer;
using PestelLib.ClientConfig;
using PestelLib.UI;
using S;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class PvpTowerTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            GameServerStandIn.TowerEndDate = default(DateTime);
            _game.Resolve<Config>().UseLocalState = false;
            _game.Dispose();
        }

        // The fight's end with the player as winner, by the round's own method (the pause screen's debug win), then the
        // user's tap through the victory cutscene.
        private void WinTheFight()
        {
            Assert.True(_game.Resolve<GameBBMediator>().IsInFight);
            _game.EndTheFight(EloRatingGameResult.Win);
        }

        // Main menu → PvP → the fight with the first opponent of the list.
        private PvpScreen FightTheFirstOpponent()
        {
            var menu = _game.StartAtMainMenu();
            menu.PvpTournament();
            _game.Frames(60);
            var pvp = Assert.IsType<PvpScreen>(_game.TopScreen);
            Assert.Equal(0, pvp.ViewModel.Rating);

            pvp.Fight();
            _game.Frames(60);
            Assert.IsType<MessageBoxScreen>(_game.TopScreen).OnPressB(); // the Facebook login offer, declined
            _game.Frames(60);
            var list = Assert.IsType<PvpOpponentsScreen>(_game.TopScreen);
            // The server stand-in knows no other players: the list stays loading, as the game has no fallback for it.
            Assert.Equal(0, list.ViewModel.Opponents.Count);
            Assert.True(list.ViewModel.FriendsLoading);

            // The game's own local-state branch makes the two opponents from the player's state.
            _game.Resolve<Config>().UseLocalState = true;
            list.RerollOpponents();
            _game.Frames(10);
            Assert.Equal(2, list.ViewModel.Opponents.Count);

            ((PvpOpponentModel)list.ViewModel.Opponents.GetItem(0).Model).Fight();
            _game.Frames(300);
            return pvp;
        }

        [Fact]
        public void APvpWinAgainstAnOpponentFromTheListRaisesTheRatingThePvpScreenShows()
        {
            var pvp = FightTheFirstOpponent();
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.Equal(GameMode.PvpFacebook, mediator.CurrentGameMode);
            Assert.Equal("facebook_pvp_1", mediator.CurrentLevelId);
            WinTheFight();
            var reward = _game.Resolve<Gui>().Get<RewardPVPScreen>();
            Assert.Equal("result_victory", reward.ViewModel.WinOrLose);
            reward.Continue();
            _game.Frames(150);

            Assert.IsType<PvpScreen>(_game.TopScreen);
            Assert.Equal(10, pvp.ViewModel.Rating); // the PvP level's revenue, pvp_win_friend
            Assert.Equal(10, _game.Core.Context.PvpModule.CurrentTournamentPRating);
            Assert.Equal(1, pvp.ViewModel.Quests.Items.Single(x => x.Id == "q_win_3").Amount); // the contract counts the win
        }

        // A lost fight's reward screen comes without the cutscene: a tap (the cutscene's skip) doesn't show it again, the result
        // is sent once.
        [Fact]
        public void APvpLossIsCountedOnceThoughTheUserTapsItsRewardScreen()
        {
            FightTheFirstOpponent();
            _game.Resolve<GameBBMediator>().RoundLogic.DbgFinishBattle(EloRatingGameResult.Lose);
            _game.Frames(150);
            Assert.Equal("result_defeat", Assert.IsType<RewardPVPScreen>(_game.TopScreen).ViewModel.WinOrLose);

            _game.Tap();
            _game.Frames(60);
            Assert.Equal(1, _game.Core.Context.PlayerStatisticsModule.WinStatistics.TotalPVPBattles);
        }

        [Fact]
        public void ATowerWinInAnOpenPeriodSpendsAnEnergyTokenAddsTheFightsPointsAndLeadsBackToTheTowerWhoseBackButtonReachesTheMenu()
        {
            GameServerStandIn.TowerEndDate = DateTime.UtcNow.AddDays(7);
            var menu = _game.StartAtMainMenu();
            var tower = _game.Core.Context.MkTowerModule;
            var energy = _game.Core.Context.EnergyModule;
            Assert.True(tower.IsStarted); // CommandStartTower, by MkTowerManager on the server's open period

            menu.LeaderboardScreen();
            _game.Frames(90);
            _game.DismissNotifications(); // the tower's welcome
            var screen = Assert.IsType<LeaderboardScreen>(_game.TopScreen);
            Assert.True(screen.ViewModel.IsElevatorEnabled); // no first-time message: the elevator runs
            Assert.Equal(2, screen.ViewModel.MkTowerState.MkTowerModes.Count);
            Assert.Equal(MkTowerMode.Normal, screen.ViewModel.MkTowerState.MkTowerModes.GetItem(0).MkTowerMode);
            Assert.Equal(energy.MaxEnergy, energy.Amount(DateTime.UtcNow));

            screen.ProceedMkTowerContest();
            _game.Frames(300);
            Assert.Equal(energy.MaxEnergy - 1, energy.Amount(DateTime.UtcNow));
            Assert.Equal("tower_1", _game.Resolve<GameBBMediator>().CurrentLevelId);
            WinTheFight();

            var reward = Assert.IsType<MkTowerRewardScreen>(_game.TopScreen);
            Assert.Equal(160, reward.GetComponent<UiData.UIRootContext>().FindProperty<int>("TotalPoints", null).GetValue());
            reward.Continue();
            _game.Frames(30);
            Assert.Equal(1, tower.TotalWins);
            Assert.Equal(160, tower.MkPoints); // a win 100, flawless 50, one hit 10 (MkTowerUtils) on the ground floor

            var cards = _game.TopScreen; // the win's reward cards show as its reward screen goes: their Continue ends the fight
            Assert.Equal("CardRewardScreen", cards.GetType().Name);
            cards.GetType().GetMethod("OnContinue").Invoke(cards, null);
            _game.Frames(150); // the first win's achievement popup closes itself
            Assert.Same(screen, _game.TopScreen);
            Assert.True(screen.ViewModel.IsElevatorEnabled);
            screen.GoBack(); // the main menu the fight was started from is still under the tower
            _game.Frames(30);
            Assert.Same(menu, _game.TopScreen);
            menu.LeaderboardScreen();
            _game.Frames(90);
            screen.ProceedMkTowerContest();
            _game.Frames(300);
            Assert.Equal("tower_2", _game.Resolve<GameBBMediator>().CurrentLevelId);
        }

        [Fact]
        public void ARunLeftOpenWhenTheServerSaysThePeriodIsOverIsEndedAndTheTowerClosedMessageShown()
        {
            Assert.True(_game.Start());
            _game.Execute(new CommandTutorInfoPassed { Flag = TutorialFlags.OldMenuTutorialDone });
            _game.Execute(new CommandStartTower());

            Assert.True(_game.Start());

            Assert.False(_game.Core.Context.MkTowerModule.IsStarted); // MkTowerManager: CommandEndTower, TowerCompleted
            var closed = _game.Resolve<Gui>().Get<MessageBoxTowerEvent>(); // MkTowerNotificationClose, over the main menu
            Assert.True(closed.gameObject.activeSelf);
            Assert.Equal("Closed", closed.GetComponent<UiData.UIRootContext>().FindProperty<string>("BackgroundType", null).GetValue());
        }
    }
}
