// Style training (job): from the main menu to the style screen (MainMenuScreen.GoToStyleGroupScreen, StylesGroupsScreen), an
// action of the current style trained (TrainAction → BattleActionContext.Train → GameBBMediator.StartMoveTutorial), the move's
// tutorial fight (TutorialRoundFeint and its step) to its end, the action recorded learned and back on the style screen.
using System;
using System.Linq;
using System.Reflection;
using Fencing;
using PestelLib.UI;
using S;
using UiData;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class TrainingTests : IDisposable
    {
        private const int FrameRate = 30;

        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // From the main menu to the style screen with the style opened by its locker and selected; the screen's coach message for a
        // returning player is tapped away.
        private StylesGroupsScreen OpenStyle(string style)
        {
            var menu = _game.StartAtMainMenu();
            _game.Execute(new CommandUnlockLocker { LockerId = "style_" + style + "_locker" });
            menu.GoToStyleGroupScreen();
            _game.Frames(20);
            Assert.IsType<MessageBoxEventScreen>(_game.TopScreen).Continue();
            _game.Frames(5);

            var screen = Assert.IsType<StylesGroupsScreen>(_game.TopScreen);
            var groups = GameSession.ViewModel<StylesGroupsContext>(screen).StyleGroups;
            groups.SelectItem(groups.IndexOf(groups.First(g => g.Id == style)));
            return screen;
        }

        // The user's path through a training of the russian style's feint, left to run out its time: a move tutorial ends
        // learned whatever its outcome (TutorialActionRoundBase.BattleFinished). Everything is the game's own path.
        [Fact]
        public void TrainsTheFeintOfAStyleOnTheStyleScreen()
        {
            var screen = OpenStyle("russian");
            var view = GameSession.ViewModel<StylesGroupsContext>(screen);
            var russian = view.StyleGroups.SelectedItem;
            screen.SwitchInfo();
            russian.Style.SwitchTraing();
            var actions = russian.Style.Actions;
            var feint = actions.Items.First(a => a.Type == BattleActionType.Feint);
            Assert.False(feint.IsLearned);
            actions.SelectItem(actions.IndexOf(feint));
            var exceptions = _game.WatchExceptions();
            screen.TrainAction();
            _game.Frames(10 * FrameRate);

            var mediator = _game.Resolve<GameBBMediator>();
            Assert.True(mediator.IsInFight);
            Assert.Equal("tutorial_feint", mediator.CurrentLevelId);
            Assert.Equal(GameMode.LearnAction, mediator.CurrentGameMode);
            var round = Assert.IsType<TutorialRoundFeint>(mediator.RoundLogic);
            Assert.True(round.GetCurrentType(typeof(TutorialRoundStepTryAttackAction)));
            var input = Assert.IsType<BattleInputTutorialScreen>(_game.Resolve<Gui>().Get<BattleInputContainerScreen>().InputScreen);
            Assert.Equal(BattleActionType.Feint, mediator.Player.GetSlotAction(BattleActionSlot.Special).Type);
            Assert.False(_game.Core.Context.TutorialModule.IsActionLearned(TutorialActionFlags.BaseAttackFeint));

            // The pause button of a training shows the step's hint; a tap closes it.
            input.ClickPause();
            _game.Frames(5);
            var hint = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            Assert.Equal("tutorial_feint_hint_step_2", GameSession.ViewModel<MessageBoxContext>(hint).Description);
            hint.Continue();
            _game.Frames(5);
            Assert.True(mediator.IsInFight);

            for (var i = 0; i < 150 && !mediator.IsInMenu; i++)
            {
                _game.Frames(FrameRate);
            }

            Assert.True(mediator.IsInMenu);
            Assert.True(_game.Core.Context.TutorialModule.IsActionLearned(TutorialActionFlags.BaseAttackFeint));
            Assert.Same(screen, _game.TopScreen);
            Assert.True(view.InfoVisible);
            Assert.False(view.IsLoading);
            Assert.True(feint.IsLearned);
            Assert.Empty(exceptions); // the style's three buttons each have their action
        }

        // An action with no move tutorial (the italian style's lunge): the coach says so and no fight starts.
        [Fact]
        public void AnActionWithoutATutorialStartsNoTraining()
        {
            var screen = OpenStyle("italian");
            var view = GameSession.ViewModel<StylesGroupsContext>(screen);
            var italian = view.StyleGroups.SelectedItem;
            italian.Style.SwitchTraing();
            Assert.Equal(BattleActionType.Lunge, italian.Style.Actions.SelectedItem.Type);
            Assert.False(italian.Style.Actions.SelectedItem.IsLearned);
            screen.TrainAction();
            _game.Frames(2 * FrameRate);

            var message = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            Assert.Equal("no_tutorial_for_move_available", GameSession.ViewModel<MessageBoxContext>(message).Description);
            Assert.True(_game.Resolve<GameBBMediator>().IsInMenu);
        }
    }
}
