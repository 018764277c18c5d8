// The first run of a new player: the intro fight and the fight-basics tutorial (GameBBMediator.ShowMainMenu → StartTutorialIntro)
// through the game's own code, to the registration and the main menu.
using System;
using Fencing;
using S;
using UiData;
using UnityEngine;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class TutorialTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        private GameBBMediator Mediator
        {
            get { return _game.Resolve<GameBBMediator>(); }
        }

        // The user's path: the coach's messages tapped through, in the fights a tap on the action button the tutorial enables
        // (its bound disabled state), the registration's country confirmed and a name typed. One step is the test's: the engine
        // stand-in has no physics, so a sword's raycast can't land; when a sportsman's sword is out (Damager active, from the
        // action clip's HitStart) the test raises the damager's OnIntersect, as the saber's hit does. The rest is the game's path.
        [Fact]
        public void NewPlayerFightsTheTutorialsRegistersAndReachesTheMainMenu()
        {
            Assert.True(_game.Start());
            Assert.IsType<TutorialRoundIntro>(Mediator.RoundLogic);
            var gui = _game.Resolve<PestelLib.UI.Gui>();
            var sportsmen = new[] { Mediator.Player.GetComponent<PlayerAttack>(), Mediator.Opponent.GetComponent<PlayerAttack>() };
            var struck = new PlayerAttackData[2];
            var basicsFought = false;

            for (var frame = 0; frame < 6000 && !(_game.TopScreen is MainMenuScreen); frame++)
            {
                basicsFought |= Mediator.RoundLogic is TutorialRoundFightBasics;
                var top = _game.TopScreen;
                if (top is MessageBoxEventScreen)
                {
                    ((MessageBoxEventScreen)top).Continue();
                }
                else if (top is RegistrationScreen && frame % 30 == 0)
                {
                    var name = top.GetComponent<UIRootContext>().FindProperty<string>("Name", null);
                    if (string.IsNullOrEmpty(name.GetValue()))
                    {
                        name.SetValue("Fencer");
                    }
                    ((RegistrationScreen)top).Apply();
                }
                var container = gui.Get<BattleInputContainerScreen>();
                var input = container != null ? container.InputScreen as BattleInputTutorialScreen : null;
                if (input != null && Mediator.IsInFight && frame % 10 == 0)
                {
                    TapEnabledAction(input);
                }
                for (var i = 0; i < 2; i++)
                {
                    var attack = sportsmen[i];
                    if (Mediator.IsInFight && attack.Damager.enabled && attack.CurrentActionData != null && struck[i] != attack.CurrentActionData)
                    {
                        struck[i] = attack.CurrentActionData;
                        attack.Damager.OnIntersect(null);
                    }
                }
                _game.Frames(1);
            }

            Assert.True(basicsFought);
            _game.Frames(10); // the new main menu's Show and its coach
            _game.DismissNotifications();
            _game.TakeDailyReward();
            Assert.IsType<MainMenuScreen>(_game.TopScreen);
            Assert.True(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.OldMenuTutorialDone));
            Assert.Equal("Fencer", _game.Core.Context.PlayerIdentity.PlayerName);

            // Saved: the next launch starts at the main menu.
            Assert.True(_game.Start());
            _game.DismissNotifications();
            Assert.IsType<MainMenuScreen>(_game.TopScreen);
        }

        private static void TapEnabledAction(BattleInputTutorialScreen input)
        {
            var context = input.GetComponent<UIRootContext>();
            if (!context.FindProperty<bool>("AttackActionDisabled", null).GetValue())
            {
                input.ClickAction_1();
            }
            else if (!context.FindProperty<bool>("SpecActionDisabled", null).GetValue())
            {
                input.ClickAction_2();
            }
            else if (!context.FindProperty<bool>("DefenceActionDisabled", null).GetValue())
            {
                input.ClickAction_3();
            }
        }
    }
}
