// The fight tutorials: the first run of a new player, the intro fight and the fight-basics tutorial (GameBBMediator.ShowMainMenu →
// StartTutorialIntro) through the game's own code, to the registration and the main menu; a move tutorial offered on the style
// screen; the focus tutorial of the campaign's focus level.
using System;
using System.Linq;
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
        private readonly PlayerAttackData[] _struck = new PlayerAttackData[2];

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
            var basicsFought = false;

            for (var frame = 0; frame < 6000 && !(_game.TopScreen is MainMenuScreen); frame++)
            {
                basicsFought |= Mediator.RoundLogic is TutorialRoundFightBasics;
                var top = _game.TopScreen;
                if (top is RegistrationScreen && frame % 30 == 0)
                {
                    var name = top.GetComponent<UIRootContext>().FindProperty<string>("Name", null);
                    if (string.IsNullOrEmpty(name.GetValue()))
                    {
                        name.SetValue("Fencer");
                    }
                    ((RegistrationScreen)top).Apply();
                }
                PlayFrame(frame);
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

        // A style chosen on the style screen offers the first of its moves not learned yet (ActionTutorialNotificationController):
        // the russian style's doublet, whose tutorial (TutorialRoundDoublet, fought with the sword style's doublet) teaches it.
        [Fact]
        public void AStyleChosenOffersItsMoveTutorialWhichTeachesTheMove()
        {
            var menu = _game.StartAtMainMenu();
            _game.Execute(new CommandUnlockLocker { LockerId = "style_russian_locker" });
            menu.GoToStyleGroupScreen();
            _game.Frames(20);
            Assert.IsType<MessageBoxEventScreen>(_game.TopScreen).Continue();
            _game.Frames(5);
            var groups = GameSession.ViewModel<StylesGroupsContext>(_game.TopScreen).StyleGroups;
            var russian = groups.First(g => g.Id == "russian");
            groups.SelectItem(groups.IndexOf(russian));
            var doublet = russian.Style.Actions.Items.First(a => a.Type == BattleActionType.Doublet);
            Assert.False(doublet.IsLearned);

            russian.Style.SetActive();
            _game.Frames(5);
            Assert.IsType<MessageBoxEventScreen>(_game.TopScreen).Continue();
            _game.Frames(30);
            var round = Assert.IsType<TutorialRoundDoublet>(Mediator.RoundLogic);
            Assert.Equal(BattleActionType.Doublet, Mediator.Player.GetSlotAction(BattleActionSlot.Attack).Type);
            for (var frame = 0; frame < 3000 && !Mediator.IsInMenu; frame++)
            {
                PlayFrame(frame);
            }

            Assert.Equal(EloRatingGameResult.Win, round.GetResultCode());
            Assert.True(Mediator.IsInMenu);
            Assert.True(doublet.IsLearned);
        }

        // The focus level of the Regional tier (ConstantSettings.FocusTutorialLevelId) starts with the focus tutorial
        // (TutorialRoundFocus); won, it goes on to the level's own fight, where focus is on. The City1 events are won as the
        // campaign's fights send their results, and the map's flight to the new tier is taken as over (its end's command), so
        // the map opens on the new tier.
        [Fact]
        public void TheFocusLevelTeachesFocusThenItsFightHasFocusOn()
        {
            var menu = _game.StartAtMainMenu();
            foreach (var won in new[] { "stage_1_city1_1", "stage_1_city1_2", "stage_1_city1_3", "ladder1_group" })
            {
                _game.Execute(new CommandPvpProcessResults { Result = EloRatingGameResult.Win, CurrentLevel = won });
            }
            _game.Execute(new CommandSetTierUnlockSequence { IsSequenceActive = false });
            menu.ToCampaign();
            _game.Frames(6 * 30);
            _game.TapAwayNotifications(); // the won levels' rewards, shown over the map
            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var level = (CampaignMMXEventModel)map.GetCurrentTierViewModel().EventsOnScreen.Items.Single(e => e.Id == "regional_1").Model;
            level.OnSelect();
            _game.Frames(60);

            level.StartFight();
            _game.Frames(30);
            // The coach's tap starts the tutorial, then the game's own Assert.Throw("Start focus tutorial") throws.
            Assert.Throws<InvalidOperationException>(() => Assert.IsType<MessageBoxEventScreen>(_game.TopScreen).Continue());
            Assert.Equal("tutorial_focus", Mediator.CurrentLevelId);
            for (var frame = 0; frame < 3000 && Mediator.CurrentLevelId == "tutorial_focus"; frame++)
            {
                PlayFrame(frame);
            }

            Assert.True(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.FocusTutor));
            _game.Frames(10 * 30);
            Assert.Equal("regional_1", Mediator.CurrentLevelId);
            Assert.IsType<StandardRound>(Mediator.RoundLogic);
            Assert.True(Mediator.IsInFight);
            Assert.True(Mediator.Player.IsFocusOn);
        }

        // One frame of a tutorial fight as the user plays it: the coach's message tapped away, the action button the tutorial
        // enables tapped, and a sword that is out handed the hit it would land.
        private void PlayFrame(int frame)
        {
            var top = _game.TopScreen as MessageBoxEventScreen;
            if (top != null)
            {
                top.Continue();
            }
            var container = _game.Resolve<PestelLib.UI.Gui>().Get<BattleInputContainerScreen>();
            var input = container != null ? container.InputScreen as BattleInputTutorialScreen : null;
            if (input != null && Mediator.IsInFight && frame % 10 == 0)
            {
                TapEnabledAction(input);
            }
            var sportsmen = new[] { Mediator.Player.GetComponent<PlayerAttack>(), Mediator.Opponent.GetComponent<PlayerAttack>() };
            for (var i = 0; i < 2; i++)
            {
                var attack = sportsmen[i];
                if (Mediator.IsInFight && attack.Damager.enabled && attack.CurrentActionData != null && _struck[i] != attack.CurrentActionData)
                {
                    _struck[i] = attack.CurrentActionData;
                    attack.Damager.OnIntersect(null);
                }
            }
            _game.Frames(1);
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
