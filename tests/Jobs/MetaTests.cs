// The meta jobs from the main menu: the club's missions, quests and achievements, daily rewards, profile, character and settings.
using System;
using System.Linq;
using System.Reflection;
using Fencing;
using S;
using Xunit;

namespace Tests.Jobs
{
    [Collection("Game")]
    public class MetaTests : IDisposable
    {
        private readonly GameSession _game = new GameSession();

        public void Dispose()
        {
            _game.Dispose();
        }

        // The screen's own view model, as its bindings see it.
        private static T ViewModel<T>(object screen)
        {
            var field = screen.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).First(x => x.FieldType == typeof(T));
            return (T)field.GetValue(screen);
        }

        private static T Field<T>(object screen, string name)
        {
            return (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
        }

        // A won club level (its battle result) gives the club its AI friend; then the main menu's club button, and the
        // notifications the club shows tapped away.
        private ClubContext OpenClubWithAFriend()
        {
            var menu = _game.StartAtMainMenu();
            _game.Execute(new CommandPvpProcessResults { CurrentLevel = "club_little_1", Result = EloRatingGameResult.Win });
            _game.Frames(130);
            menu.ToClub();
            _game.Frames(2);
            var cards = _game.TopScreen; // the win's reward cards show over the club (an internal screen): its Continue
            Assert.Equal("CardRewardScreen", cards.GetType().Name);
            cards.GetType().GetMethod("OnContinue").Invoke(cards, null);
            _game.DismissNotifications();
            return ViewModel<ClubContext>(Assert.IsType<ClubScreen>(_game.TopScreen));
        }

        [Fact]
        public void ClubMissionStartsWithAMarkedFriendAndRuns()
        {
            var club = OpenClubWithAFriend();
            var friend = (FriendModel)Assert.Single(club.Friends).Model;
            friend.SwitchMarked();
            _game.Frames(20);
            var mission = (ClubMissionModel)club.Slots.First().Mission.Model;
            mission.StartMission();
            _game.Frames(20);

            var state = _game.Core.Context.ClubModule.GetMissionsClone().Single(x => x.Id == mission.Id);
            Assert.True(state.WasStarted);
            Assert.Equal(new[] { "club_little_1" }, state.Friends);
            Assert.True(club.Slots.First().Mission.WasStarted);
            Assert.False(club.Slots.First().Mission.Finished);
            Assert.True(Assert.Single(club.Friends).Occupied);
        }

        // The mission's hour can't pass in a test: its completion before the time is refused, and no friend, no start.
        [Fact]
        public void ClubMissionNeedsAFriendAndItsTime()
        {
            var club = OpenClubWithAFriend();
            var mission = (ClubMissionModel)club.Slots.First().Mission.Model;
            mission.StartMission();
            _game.Frames(2);
            Assert.False(_game.Core.Context.ClubModule.GetMissionsClone().Single().WasStarted);
            var coach = Assert.IsType<MessageBoxEventScreen>(_game.Resolve<PestelLib.UI.Gui>().TopDialog);
            Assert.Equal("club_mission_not_enough_friends_caption", coach.GetViewModel.Caption); // SetCoachHit keeps the key: the prefab's text shows its text

            ((FriendModel)club.Friends.First().Model).SwitchMarked();
            _game.Frames(20);
            mission.StartMission();
            var completed = 0;
            _game.Core.Context.ClubModule.OnMissionCompleted += id => completed++;
            _game.Execute(new CommandClubCompleteMission { MissionId = mission.Id });

            Assert.Equal(0, completed);
            Assert.False(_game.Core.Context.ClubModule.GetMissionsClone().Single().IsCompleted);
        }

        [Fact]
        public void AchievementRevenueIsTakenOnceFromTheAchievementsTab()
        {
            var menu = _game.StartAtMainMenu();
            _game.Execute(new CommandPvpProcessResults { CurrentLevel = "stage_1_city1_1", Result = EloRatingGameResult.Win });
            _game.Frames(130);
            var money = _game.Core.Context.MoneyModule;
            var ingame = money.Ingame;
            var real = money.Real;

            menu.Achievements();
            _game.Frames(5);
            var tab = _game.Resolve<PestelLib.UI.Gui>().Get<AchievementsScreen>();
            Assert.True(tab.gameObject.activeInHierarchy);
            var quest = ViewModel<AchievementsContext>(tab).Quests.Single(x => x.Id == "ach_first_win");
            Assert.True(quest.RevenueReady);
            ((QuestModel)quest.Model).GetRevenue();
            ((QuestModel)quest.Model).GetRevenue();

            Assert.Equal(ingame + 50, money.Ingame);
            Assert.Equal(real + 1, money.Real);
            Assert.True(_game.Core.Context.Queries.QuestStates.Single(x => x.Id == "ach_first_win").RevenueUsed);
            Assert.False(_game.Core.Context.QuestModule.HasUnusedAchievements);
        }

        // The main menu shows the day's reward while it can be claimed: the start takes the first day's from it; a new day
        // (the menu's debug button) shows the next day's when the menu shows again, and a claimed day shows none.
        [Fact]
        public void DailyRewardShowsOnTheMainMenuOnceADay()
        {
            var menu = _game.StartAtMainMenu();
            var daily = _game.Core.Context.DailyRewardsModule;
            var money = _game.Core.Context.MoneyModule;
            Assert.Equal(1, daily.GetCurrentDay());
            Assert.False(daily.CanClaim(DateTime.UtcNow));

            menu.DebugDailyReward();
            menu.Settings();
            _game.Frames(2);
            ((SettingsScreen)_game.TopScreen).GoBack();
            _game.Frames(2);
            var screen = Assert.IsType<DailyRewardsScreen>(_game.TopScreen);
            Assert.Equal(2, ViewModel<DailyRewardContext>(screen).CurrentDay);
            var ingame = money.Ingame;
            _game.TakeDailyReward();
            Assert.Equal(ingame + 100, money.Ingame);

            menu.Settings();
            _game.Frames(2);
            ((SettingsScreen)_game.TopScreen).GoBack();
            _game.Frames(2);
            Assert.Same(menu, _game.TopScreen);
        }

        [Fact]
        public void PlayerRenamesFromTheSettings()
        {
            var menu = _game.StartAtMainMenu();
            var gui = _game.Resolve<PestelLib.UI.Gui>();

            menu.Settings();
            _game.Frames(2);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);
            settings.RenameCharacter();
            _game.Frames(2);
            var nameChange = gui.Get<NameChangeScreen>();
            ViewModel<NameChangeContext>(nameChange).Name = "  Zorro   de  la Vega ";
            nameChange.Apply();
            _game.Frames(2);

            Assert.Equal("Zorro de la Vega", _game.Core.Context.PlayerIdentity.PlayerName);
            Assert.Equal("Zorro de la Vega", ViewModel<SettingsContext>(settings).Name);
            Assert.Null(gui.Get<NameChangeScreen>());
        }

        // Sign-in from the settings: Facebook answers after its dialog (here it refuses) and the "signing in" indicator clears;
        // the Play Games player signed in at the start shows signed in, and its buttons sign out and in again.
        [Fact]
        public void SettingsSignInClearsTheFacebookIndicatorAndShowsThePlayGamesPlayer()
        {
            var menu = _game.StartAtMainMenu();
            menu.Settings();
            _game.Frames(2);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);
            var view = ViewModel<SettingsContext>(settings);

            settings.FBLogin();
            Assert.True(view.IsLoggingInFB);
            _game.Frames(2);
            Assert.False(view.IsLoggingInFB);
            Assert.False(view.LoggedIn);

            Assert.True(view.GooglePlayLoggedIn);
            settings.GooglePlayLogout();
            Assert.False(view.GooglePlayLoggedIn);
            settings.GooglePlayLogin();
            Assert.True(view.GooglePlayLoggedIn);
        }

        // Delete account, accepted in its box: the game clears its prefs and quits; the next start is a new player's (the intro fight).
        [Fact]
        public void ADeletedAccountStartsAsANewPlayer()
        {
            var menu = _game.StartAtMainMenu();
            menu.Settings();
            _game.Frames(2);
            Assert.IsType<SettingsScreen>(_game.TopScreen).DeleteAccount();
            _game.Frames(2);
            Assert.IsType<MessageBoxScreen>(_game.Resolve<PestelLib.UI.Gui>().TopDialog).OnPressB();
            _game.Frames(30);

            Assert.True(_game.Start());
            Assert.False(_game.Core.Context.TutorialModule.IsStepPassed(TutorialFlags.OldMenuTutorialDone));
            Assert.IsType<BattleInputContainerScreen>(_game.TopScreen);
        }

        // The credits from the settings roll their lines by and close themselves once the last is past.
        [Fact]
        public void CreditsFromTheSettingsRollToTheirEndAndClose()
        {
            var menu = _game.StartAtMainMenu();
            menu.Settings();
            _game.Frames(2);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);
            var logged = UnityEngine.Debug.Lines.Count;

            settings.ShowCredits();
            _game.Frames(30);
            Assert.IsType<CreditsScreen>(_game.TopScreen);
            _game.Frames(90);

            Assert.Same(settings, _game.TopScreen);
            Assert.DoesNotContain(UnityEngine.Debug.Lines.Skip(logged), l => l.StartsWith("Exception", StringComparison.Ordinal));
        }

        // Rate the app from the main menu: a tap on the fourth star lights the four (a positive rating) and makes the buttons
        // available; rating in the app goes on to the feedback screen.
        [Fact]
        public void FourStarsTappedMakeAPositiveRatingThatGoesOnToTheFeedback()
        {
            _game.StartAtMainMenu().RateThisApp();
            _game.Frames(30);
            var rating = Assert.IsType<RatingScreen>(_game.TopScreen);
            var viewModel = GameSession.ViewModel<RatingScreenContext>(rating);
            Assert.False(viewModel.IsButtonsAvailable);

            rating.GetComponentsInChildren<UnityEngine.UI.Button>()[3].OnPointerClick(null);
            Assert.True(viewModel.IsRatingPositive);
            Assert.True(viewModel.IsButtonsAvailable);
            rating.RateInApp();
            _game.Frames(30);
            Assert.IsType<FeedbackScreen>(_game.TopScreen);
        }

        // The profile from the player stats bar over the main menu (a first visit: its coach hint, CommandResetShowed).
        [Fact]
        public void ProfileRefusesABadWordForAName()
        {
            _game.StartAtMainMenu();
            var gui = _game.Resolve<PestelLib.UI.Gui>();
            var name = _game.Core.Context.PlayerIdentity.PlayerName;

            gui.Get<PlayerStatsScreen>().OpenProfile();
            _game.Frames(5);
            var profile = gui.Get<ProfileScreen>();
            Assert.True(profile.gameObject.activeInHierarchy);
            Assert.Equal("weapon_foil_05", ViewModel<ProfileScreenContext>(profile).FavoriteWeapon);
            profile.RenameCharacter();
            _game.Frames(2);
            var nameChange = gui.Get<NameChangeScreen>();
            ViewModel<NameChangeContext>(nameChange).Name = "Big Bastard";
            nameChange.Apply();
            _game.Frames(2);

            Assert.Equal(name, _game.Core.Context.PlayerIdentity.PlayerName);
            Assert.NotNull(gui.Get<NameChangeScreen>());
            Assert.IsType<MessageBoxScreen>(gui.TopDialog);
        }

        [Fact]
        public void TheCharacterScreenSetsTheOtherCharacterActive()
        {
            var menu = _game.StartAtMainMenu();
            menu.ChangeCharacter();
            _game.Frames(2);
            var screen = Assert.IsType<ChangeCharacterScreen>(_game.TopScreen);
            var characters = ViewModel<ChangeCharacterContext>(screen).Objects;
            screen.NextPage();
            characters.GetItem(characters.SelectedIndex).SetAsActive();

            Assert.Equal(PlayerChar.Female, _game.Core.Context.Queries.Gender);
            Assert.True(characters.GetItem(1).Activated);
            Assert.False(characters.GetItem(0).Activated);
        }

        [Fact]
        public void SettingsSetTheSoundBusesAndTheLanguage()
        {
            var menu = _game.StartAtMainMenu();
            var gui = _game.Resolve<PestelLib.UI.Gui>();

            menu.Settings();
            _game.Frames(2);
            var settings = Assert.IsType<SettingsScreen>(_game.TopScreen);
            Assert.Equal("en_US", ViewModel<SettingsContext>(settings).CurrentLanguage.Locale);
            Field<UnityEngine.UI.Slider>(settings, "_soundSlider").value = 0f;
            Field<UnityEngine.UI.Slider>(settings, "_musicSlider").value = 0.5f;
            settings.PickLanguage();
            _game.Frames(2);
            var picker = gui.Get<LanguagePickerScreen>();
            ViewModel<LanguagePickerContext>(picker).Languages.SelectItem(1);
            picker.Apply();
            _game.Frames(2);

            Assert.Equal(0f, DarkTonic.MasterAudio.MasterAudio.GetBusVolume(new DarkTonic.MasterAudio.MasterAudioGroup { busName = "UI" }));
            Assert.Equal(0.5f, DarkTonic.MasterAudio.MasterAudio.GetBusVolume(new DarkTonic.MasterAudio.MasterAudioGroup { busName = "Music" }));
            Assert.Equal("ru_RU", _game.Resolve<PestelLib.Localization.LocalizationData>().CurrentLocale);
            Assert.Equal("Да", _game.Resolve<PestelLib.Localization.LocalizationData>().Get("common_yes"));
            Assert.Equal("ru_RU", ViewModel<SettingsContext>(settings).CurrentLanguage.Locale);
            Assert.Null(gui.Get<LanguagePickerScreen>());
        }
    }
}
