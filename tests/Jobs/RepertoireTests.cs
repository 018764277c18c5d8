// The repertoire (job): a pick on the repertoire screen (RepertuarScreen: a slot's inactive action chosen →
// BattleAction.SetAsActive → Player.MakeActionActive → CommandSetActionActive), saved and used by the next fight's slot
// (Player.PrepareForBattle, GetSlotAction); the battle actions tree (BattleActionsTreeScreen) with its three slots.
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
    public class RepertoireTests : IDisposable
    {
        private const int FrameRate = 30;

        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // In the game's flow the repertoire screen is the fight's loading screen (RepertuarScreenTemp), which closes as the
        // fight's input shows, and the dev panel's (ShowRepertuar); the test opens it over the main menu or the map. The fight
        // is left to run out.
        [Fact]
        public void APickOnTheRepertoireIsSavedAndUsedByTheNextFight()
        {
            var menu = _game.StartAtMainMenu();
            var exceptions = _game.WatchExceptions();
            var gui = _game.Resolve<Gui>();

            var repertoire = gui.Show<RepertuarScreen>();
            _game.Frames(5);
            var special = repertoire.ViewModel.Slots.Items.Single(s => s.Icon == "Special");
            Assert.Equal(BattleActionType.Feint, special.Actions.SelectedItem.Type);
            special.InactiveActions.SelectItem(special.InactiveActions.IndexOf(special.InactiveActions.Items.Single(a => a.Type == BattleActionType.Beat)));
            _game.Frames(2);

            special = repertoire.ViewModel.Slots.Items.Single(s => s.Icon == "Special");
            Assert.Equal(BattleActionType.Beat, special.Actions.SelectedItem.Type);
            Assert.True(_game.Core.State.OpenedActions.Single(a => a.Type == BattleActionType.Beat).IsActivated);
            Assert.False(_game.Core.State.OpenedActions.Single(a => a.Type == BattleActionType.Feint).IsActivated);

            repertoire.GoBack();
            _game.Frames(30);
            Assert.Same(menu, _game.TopScreen);
            menu.ToCampaign();
            _game.Frames(60);
            var level = (CampaignMMXEventModel) Assert.IsType<CampaignMMXScreen>(_game.TopScreen).GetCurrentTierViewModel().EventsOnScreen.Items.First().Model;
            level.OnSelect();
            _game.Frames(60);
            level.StartFight();
            _game.Frames(10 * FrameRate);

            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            var input = Assert.IsType<BattleInputStandardScreen>(gui.Get<BattleInputContainerScreen>().InputScreen);
            Assert.Equal(BattleActionType.Beat, GameSession.ViewModel<BattleInputContext>(input).SpecAction.Type);
            input.ClickAction(1);
            _game.Frames(5);
            Assert.Equal(BattleActionType.Beat, mediator.Player.GetComponent<PlayerAttack>().CurrentAction.Type);

            _game.Frames(90 * FrameRate);
            Assert.IsType<BattleResultScreen>(_game.TopScreen).Continue();
            _game.Frames(10 * FrameRate);
            Assert.IsType<CampaignMMXScreen>(_game.TopScreen);

            // The tree of the player's and the last opponent's actions, each slot on its active action.
            gui.Show<RepertuarScreen>().OpenBattleActionsTree();
            _game.Frames(5);
            var tree = Assert.IsType<BattleActionsTreeScreen>(_game.TopScreen);
            tree.SelectDefend();
            Assert.Equal(BattleActionType.Parry, tree.ViewModel.Slots.SelectedItem.Actions.SelectedItem.Type);
            tree.SelectSpecial();
            Assert.Equal(BattleActionType.Beat, tree.ViewModel.Slots.SelectedItem.Actions.SelectedItem.Type);
            Assert.Empty(exceptions);
        }
    }
}
