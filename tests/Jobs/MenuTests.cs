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

        // The main menu's lockers (LockerModel over the data's lockers, by the names the menu reads) refuse with the level they
        // open at; the win that opens level 2 opens PvP's, and on the map the coach asks about PvP (CoachPvpQuestion), not yet
        // about the club (level 3); the question shows after the win's reward and leads to PvP.
        [Fact]
        public void MenuLockersOpenWithTheCampaignAndTheCoachAsksAboutPvp()
        {
            var menu = _game.StartAtMainMenu();
            var view = menu.GetComponent<MainMenuContext>();
            Assert.True(view.PvpLocker.Locked);
            ((LockerModel)((UiData.IModelReference)view.ClubLocker).Model).OnClick();
            _game.Frames(5);
            var box = Assert.IsAssignableFrom<MessageBoxScreen>(_game.TopScreen);
            Assert.Equal("Opens at level 3", GameSession.ViewModel<MessageBoxContext>(box).Description);
            box.OnPressA();

            _game.Execute(new S.CommandPvpProcessResults { Result = S.EloRatingGameResult.Win, CurrentLevel = "stage_1_city1_1" });
            _game.Frames(150); // the first win's achievement closes by itself
            menu.Settings();
            _game.Frames(30);
            Assert.IsType<SettingsScreen>(_game.TopScreen).GoBack();
            _game.Frames(30);
            Assert.False(view.PvpLocker.Locked);
            Assert.True(view.ClubLocker.Locked);
            menu.ToCampaign();
            _game.Frames(120);

            var campaign = _game.Core.Context.CampaignModule;
            Assert.True(campaign.IsMessageEventReceived("tutorial_tournament"));
            Assert.False(campaign.IsMessageEventReceived("tutorial_club"));

            _game.TapAwayNotifications("CoachQuestionScreen"); // the win's reward and its cards
            var question = Assert.IsAssignableFrom<MessageBoxScreen>(_game.TopScreen); // CoachPvpQuestion, queued by the map
            question.OnPressA();
            _game.Frames(60);
            _game.DismissNotifications(); // the coach's next message
            Assert.IsType<PvpScreen>(_game.TopScreen);
            Assert.DoesNotContain(_game.Core.State.Notifications, n => n.CommandCoachQuestionNotification != null);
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
