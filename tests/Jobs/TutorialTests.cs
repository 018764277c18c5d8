// The first run of a new player: the intro tutorial fight (GameBBMediator.ShowMainMenu → StartTutorialIntro) through the game's own code.
using System;
using Fencing;
using S;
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

        private T RunUntilOnTop<T>(int maxFrames) where T : Component
        {
            EngineLoop.RunUntil(() => _game.TopScreen is T, maxFrames);
            return Assert.IsType<T>(_game.TopScreen);
        }

        [Fact]
        public void NewPlayerFightsTheIntroAndTapsThroughTheCoachMessage()
        {
            Assert.True(_game.Start());
            Assert.IsType<TutorialRoundIntro>(Mediator.RoundLogic);
            Assert.Equal(CampaignEventType.TutorialFirstBattle, Mediator.BattleMode);

            // The wait-fight step lets the sportsmen fight on their own for a second, then the coach's message stops the time.
            var message = RunUntilOnTop<MessageBoxEventScreen>(600);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.OldMenuTutorialDone));

            // The tap ends the intro; the fight-basics tutorial follows, its coach's message first, then the attack step.
            message.Continue();
            message = RunUntilOnTop<MessageBoxEventScreen>(600);
            Assert.Equal("tutorial_fight_combined", Mediator.CurrentLevelId);
            var round = Assert.IsType<TutorialRoundFightBasics>(Mediator.RoundLogic);

            message.Continue();
            _game.Frames(30);

            Assert.Equal(1f, Time.timeScale);
            Assert.True(round.GetCurrentType(typeof(TutorialRoundStepTryAttackAction)));
        }
    }
}
