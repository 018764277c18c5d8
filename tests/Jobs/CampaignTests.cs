// The campaign (job): from the main menu to the campaign map (MainMenuScreen.ToCampaign, CampaignMMXScreen), its first open
// level (CampaignMMXEventModel.StartFight), the fight (GameBBMediator and its FSM, StandardRound, the sportsmen), the result
// screen (BattleResultScreen, CommandPvpProcessResults through the shared logic) and back to the map.
using System;
using System.Linq;
using Fencing;
using Fencing.UI.Screens.BattleResultScreen;
using PestelLib.UI;
using S;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class CampaignTests : IDisposable
    {
        private const int FrameRate = 30;
        private const string FirstLevel = "stage_1_city1_1";

        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // Main menu → map → the first open level's tap and its fight button; the fight is loaded and its round started.
        private CampaignMMXEventModel OpenFirstLevel()
        {
            var menu = _game.StartAtMainMenu();
            menu.ToCampaign();
            _game.Frames(60);

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var onScreen = map.GetCurrentTierViewModel().EventsOnScreen.Items.ToList();
            var first = onScreen.First(e => !e.Locked && !e.Passed);
            Assert.Equal(FirstLevel, first.Id);
            Assert.All(onScreen.Skip(1), e => Assert.True(e.Locked));
            var level = (CampaignMMXEventModel) first.Model;
            level.OnSelect();
            _game.Frames(60);
            Assert.True(first.Selected);
            return level;
        }

        // The fight's buttons are the standard input screen's; the user's attack tap starts the player's attack (its first slot).
        // No hit can land here: the sportsmen move and strike by their animations (root motion, animation events, the saber's
        // raycasts against the hit boxes), which the engine stand-in doesn't play.
        [Fact]
        public void FirstLevelFightTakesTheUsersAttackTap()
        {
            var level = OpenFirstLevel();

            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            var input = Assert.IsType<BattleInputStandardScreen>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);

            input.ClickRight(true);
            input.ClickAction(0);
            _game.Frames(5);

            var attack = mediator.Player.GetComponent<PlayerAttack>().CurrentAction;
            Assert.NotNull(attack);
            Assert.Equal(mediator.Player.GetSlotAction(BattleActionSlot.Attack).Type, attack.Type);
        }

        [Fact]
        public void FightLeftToRunOutIsADrawThatLeavesTheLevelOpenAndGoesBackToTheMap()
        {
            var level = OpenFirstLevel();
            var ingame = _game.Core.Context.MoneyModule.Ingame;

            level.StartFight();
            _game.Frames(10 * FrameRate);
            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            Assert.IsType<StandardRound>(mediator.RoundLogic);
            Assert.Equal(FirstLevel, mediator.CurrentLevelId);

            _game.Frames(90 * FrameRate);

            var result = Assert.IsType<BattleResultScreen>(_game.TopScreen);
            Assert.Equal(EloRatingGameResult.Draw, result.Result);
            Assert.Equal(EventState.Available, _game.Core.Context.CampaignModule.GetLevelState(FirstLevel).EventState);
            Assert.Equal(ingame, _game.Core.Context.MoneyModule.Ingame);

            result.Continue();
            _game.Frames(60);

            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            Assert.True(mediator.IsInMenu);
            Assert.Equal(FirstLevel, map.GetCurrentTierViewModel().EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Id);
        }
    }
}
