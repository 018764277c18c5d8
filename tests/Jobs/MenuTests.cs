// Back to the main menu (job): from the main menu to a screen and back (MainMenuScreen.Settings, SettingsScreen.GoBack,
// Gui.GoBack, MainMenuScreen.OnEnable and its Show).
using System;
using System.Linq;
using Fencing;
using Fencing.UI.Screens.BattleResultScreen;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class MenuTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        [Fact]
        public void SettingsBackReturnsToTheMainMenu()
        {
            var menu = _game.StartAtMainMenu();
            var logged = UnityEngine.Debug.Lines.Count;
            menu.Settings();
            _game.Frames(30);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);

            settings.GoBack();
            _game.Frames(30);

            Assert.Same(menu, _game.TopScreen);
            Assert.True(menu.gameObject.activeSelf);
            Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("Exception", StringComparison.Ordinal));
        }

        // The game's pending notifications show over the main menu as it shows (NotificationSettings' default preset), one a tap.
        [Fact]
        public void PendingNotificationShowsOverTheMainMenuUntilTapped()
        {
            var menu = _game.StartAtMainMenu();
            var notifications = _game.Resolve<FencingNotificationManager>();
            notifications.AddNotification(new MkTowerNotificationFailed(S.TowerMessage.TowerFailedId));
            menu.Settings();
            _game.Frames(30);
            Assert.IsType<SettingsScreen>(_game.TopScreen).GoBack();
            _game.Frames(30);

            var box = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            Assert.True(notifications.IsShowingNotifications);
            box.Continue();
            _game.Frames(30);

            Assert.Same(menu, _game.TopScreen);
            Assert.False(notifications.IsShowingNotifications);
        }

        // After a fight the map is the only screen left (the fight's loading screen doesn't stay in the back stack): its back
        // button shows the main menu anew.
        [Fact]
        public void MapBackAfterAFightReturnsToTheMainMenu()
        {
            var menu = _game.StartAtMainMenu();
            menu.ToCampaign();
            _game.Frames(60);
            var map = Assert.IsType<CampaignMMXScreen>(_game.TopScreen);
            var level = (CampaignMMXEventModel)map.GetCurrentTierViewModel().EventsOnScreen.Items.First(e => !e.Locked && !e.Passed).Model;
            level.OnSelect();
            _game.Frames(60);
            level.StartFight();
            _game.Frames(100 * 30);
            Assert.IsType<BattleResultScreen>(_game.TopScreen).Continue();
            _game.Frames(60);

            Assert.Same(map, _game.TopScreen);
            map.GoBack();
            _game.Frames(60);

            Assert.Same(menu, _game.TopScreen);
        }

        // The meta tutorial's first guided step (job: coach hints and meta tutorial): on the first main menu after the intro (the
        // flag its end sets as the registration shows the menu) the coach sends the new player to the campaign, whose button
        // passes the step.
        [Fact]
        public void TheCoachSendsANewPlayerPastTheIntroToTheCampaign()
        {
            Assert.True(_game.Start());
            _game.Execute(new S.CommandTutorInfoPassed { Flag = S.TutorialFlags.OldMenuTutorialDone });
            Assert.True(_game.Start());

            var coach = Assert.IsType<MessageBoxEventScreen>(_game.TopScreen);
            var texts = _game.Resolve<PestelLib.Localization.LocalizationData>();
            Assert.Equal(texts.Get("stage_1_city1_1_caption"), coach.GetViewModel.Caption);
            _game.DismissNotifications();
            _game.TakeDailyReward();
            Assert.IsType<MainMenuScreen>(_game.TopScreen).ToCampaign();
            _game.Frames(30);

            Assert.True(_game.Core.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.SendToCampaign));
        }
    }
}
