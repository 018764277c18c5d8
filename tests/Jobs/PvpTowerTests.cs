// PvP and the MK tower (job): from the main menu to a PvP opponent, the fight and its reward (MainMenuScreen.PvpTournament,
// PvpScreen, PvpOpponentsScreen, PvpOpponentModel.Fight, GameBBMediator, RewardPVPScreen).
using System;
using Fencing;
using PestelLib.ClientConfig;
using PestelLib.UI;
using S;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class PvpTowerTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        private void Tap()
        {
            Input.SetMouseButton(0, true);
            _game.Frames(1);
            Input.SetMouseButton(0, false);
            _game.Frames(60);
        }

        [Fact]
        public void APvpWinAgainstAnOpponentFromTheListRaisesTheRatingThePvpScreenShows()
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
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.Equal(GameMode.PvpFacebook, mediator.CurrentGameMode);
            Assert.Equal("facebook_pvp_1", mediator.CurrentLevelId);
            Assert.True(mediator.IsInFight);

            // The fight's end with the player as winner, by the round's own method (the pause screen's debug win).
            mediator.RoundLogic.DbgFinishBattle(EloRatingGameResult.Win);
            _game.Frames(150);
            Tap(); // through the victory cutscene
            var reward = _game.Resolve<Gui>().Get<RewardPVPScreen>();
            Assert.Equal("result_victory", reward.ViewModel.WinOrLose);
            reward.Continue();
            _game.Frames(150);

            Assert.IsType<PvpScreen>(_game.TopScreen);
            Assert.Equal(10, pvp.ViewModel.Rating); // the PvP level's revenue, pvp_win_friend
            Assert.Equal(10, _game.Core.Context.PvpModule.CurrentTournamentPRating);
        }
    }
}
