/*
 * Unity screen for the club: builds mission slots from definitions and club module state, gathers
 * friends (Facebook friends with server-fetched profiles, plus AI friends from completed
 * ClubLittle campaign levels) and keeps mission views current. Setup waits for server time sync,
 * and until then _initialized keeps Update and the refresh coroutine idle. While the screen is
 * shown, a coroutine copies the marked friends into each mission every half second and calls its
 * Update. Mission removal, logout and showing the screen all lead into UpdateMission, which clears
 * friends and slots and rebuilds everything.
 */
using Facebook.Unity;
using FacebookIntegration;
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.ServerClientUtils;
using S;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UiData;
using UnityDI;
using PestelLib.ServerShared;
using PestelLib.FencingSerialization;
using UnityEngine;

namespace Fencing
{
    public class ClubScreen : MonoBehaviour, PestelLib.UI.IScreen, global::UI.Sources.IReturnable
    {
        private ClubContext _viewModel;
        /// <summary>
        /// Kept in step with _viewModel.Slots; UpdateMission clears both before LoadMissions
        /// refills them.
        /// </summary>
        private List<ClubMissionSlotModel> _missionSlots = new List<ClubMissionSlotModel>();
        /// <summary>
        /// Holds every friend known so far, including Facebook friends whose profile is still
        /// loading; those reach _viewModel.Friends only in ApplyFriendState.
        /// </summary>
        private List<FriendModel> _friendModels = new List<FriendModel>();

        [Dependency] private PestelLib.ServerClientUtils.RequestQueue _requestQueue;
        [Dependency] private PestelLib.UI.Gui _gui;
        [Dependency] private FacebookApiRequestQueue _fbApi;
        [Dependency] private PestelLib.ClientConfig.Config _config;
        [Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;
        [Dependency] private Definitions _definitions;
        [Dependency] private FencingNotificationManager _fencingNotificationManager;
        [Dependency] private FacebookLogin _facebookLogin;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private TutorialInfoDispatcher _tutorialInfoDispatcher;
        [Dependency] private SharedTime _sharedTime;

        private PestelLib.SharedLogic.Modules.ClubModule _clubModule;
        private string _currentRequest;
        private string _lockerId;
        private bool _initialized;
        private Coroutine _updateMissionCoroutine;

        private void Awake()
        {
            // The context is attached in Awake so bindings exist early; injected fields are still
            // null here, because BuildUp runs in Start.
            _viewModel = new ClubContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
        }

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            
            // When time is already synced, setup runs at once; otherwise it waits for the event,
            // and the handler unsubscribes itself.
            if (_sharedTime.ServerTimeSynced)
            {
                ServerTimeRecieved();
            }
            else
            {
                _sharedTime.EventServerTimeRecieved += ServerTimeRecieved;
            }
        }

        private void ServerTimeRecieved()
        {
            _sharedTime.EventServerTimeRecieved -= ServerTimeRecieved;

            _initialized = true;
            _clubModule = _sharedLogicCore.Context.ClubModule;
            // This lambda is never unsubscribed; the this != null test uses Unity's equality,
            // which treats a destroyed object as null, so a destroyed screen skips the rebuild.
            _clubModule.OnMissionRemoved += (s) => { if (this != null) UpdateMission(); };
            // First throws if no menu button has the id "Club".
            _lockerId = _definitions.MenuButtons.First(x => x.Id == "Club").LockerId;
            _facebookLogin.OnLogin += SetLoggedIn;
            _facebookLogin.OnLogout += OnLogout;
            LoadMissions();
        }

        private bool IsMenuLocked
        {
            get { return _sharedLogicCore.Context.LockerModule.IsLocked(_lockerId); }
        }

        private void OnShowInternal()
        {
            // Started on every show and stopped on hide; the immediate UpdateMission avoids
            // waiting for the first tick.
            _updateMissionCoroutine = StartCoroutine(UpdateMissionPerTime());
            UpdateMission();

            // When the tutorial dispatcher returns false, the Facebook prompt is shown directly;
            // otherwise the prompt is handed to the dispatcher as its callback.
            if (!_tutorialInfoDispatcher.DetectScreenAndShowInfo(true, ShowFacebookInfoIfNeeded))
            {
                ShowFacebookInfoIfNeeded();
            }
            if (!_sharedLogicCore.Context.PlayerIdentity.IsItemSpotted("ClubScreen"))
            {
                _commandProcessor.ExecuteCommand(new CommandSetItemSpotted
                {
                    ItemId = "ClubScreen"
                }, null);
            }
            TryCheckManyFriendsAchievment();
        }

        private void OnHideInternal()
        {
            if (_updateMissionCoroutine != null)
            {
                StopCoroutine(_updateMissionCoroutine);
                _updateMissionCoroutine = null;
            }
        }

        private void ShowFacebookInfoIfNeeded()
        {
            if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.FacebookInfoPassed) &&
                !FacebookWrapper.IsLoggedIn)
            {
                // The flag is recorded before the hint is shown, so the hint appears at most once
                // and only to players who are logged out.
                _commandProcessor.ExecuteCommand(new CommandTutorInfoPassed{Flag = TutorialFlags.FacebookInfoPassed}, null);

                MessageBoxScreen.ShowCoachHit(
                    "facebook_club_caption",
                    "facebook_club_description",
                    () => { });
            }
        }

        private void TryCheckManyFriendsAchievment()
        {
            if (!IsMenuLocked)
            {
                // Counts _viewModel.Friends, which holds AI friends and friends with a loaded
                // profile, not pending ones.
                _commandProcessor.ExecuteCommand(new CommandCheckClubFriendsCount
                {
                    FriendCount = _viewModel.Friends.Count
                }, null);
            }
        }

        private void OnLogout()
        {
            _viewModel.Friends.Clear();
            _friendModels.Clear();
            // Missions that used friends are dropped through a command, then OnMissionRemoved
            // rebuilds the screen.
            _commandProcessor.ExecuteCommand(new CommandClubRemoveMissionsWithFriends(), null);
            OnMissionRemoved(null);
        }

        private void RequestFriendList()
        {
            // Request failures are ignored, leaving the current friends unchanged.
            _fbApi.Execute("/me/friends/", OnFriendsReceived, (s) => { });
        }

        private void LoadMissions()
        {
            _viewModel.Slots.Clear();

            // Refreshing available missions first makes the clone below include the result.
            _commandProcessor.ExecuteCommand(new CommandClubUpdateAvailableMissions(), null);
            
            var missions = _clubModule.GetMissionsClone().OrderBy (x => x.Id).ToList();

            // Missions sorted by id go to slots by index, so with 3 slots and 2 missions, slots 0
            // and 1 are assigned and slot 2 stays empty; missions beyond the slot count get no
            // slot.
            for (int i = 0; i < _definitions.ClubMissionSlots.Count; i++)
            {
                var slot = _definitions.ClubMissionSlots[i];
                var model = new ClubMissionSlotModel(_sharedLogicCore, slot, _viewModel.Slots);
                if (i < missions.Count)
                {
                    var missionModel = new ClubMissionModel(missions[i]);
                    missionModel.OnRemove += OnMissionRemoved;
                    missionModel.OnStartMission += UpdateOccupiedFriends;
                    missionModel.OnFinishedMission += UpdateOccupiedFriends;
                    model.AssignMission(missionModel);
                }
                _missionSlots.Add(model);
            }

            _viewModel.Slots.SelectItem(0);
        }

        private void OnMissionRemoved(ClubMissionModel model)
        {
            UpdateMission();
        }

        private void Update()
        {
            // Nothing runs before server time sync.
            if (!_initialized)
            {
                return;
            }

            _fencingNotificationManager.ShowNotifications();
        }

        public IEnumerator UpdateMissionPerTime()
        {
            // _initialized is checked only once; if the screen is shown before sync, the coroutine
            // ends, and refreshing resumes only on the next show.
            if (!_initialized)
            {
                yield break;
            }

            while (true)
            {
                // Marked friends are collected on each tick, and the same list goes to every
                // mission.
                var markedFriendStates = _friendModels.Where(x => x.Marked).ToList().ConvertAll(x => x.SportsmanState);
                foreach (var slot in _missionSlots)
                {
                    if (slot.Mission == null)
                    {
                        continue;
                    }
                    slot.Mission.Friends = markedFriendStates;
                    slot.Mission.Update();
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        private void OnDestroy()
        {
            // Login handlers are unsubscribed here; the club module lambda from ServerTimeRecieved
            // stays subscribed.
            _facebookLogin.OnLogin -= SetLoggedIn;
            _facebookLogin.OnLogout -= OnLogout;
            CleanUp();
        }

        private void UpdateOccupiedFriends()
        {
            foreach (var friend in _friendModels)
            {
                friend.UpdateOccupiedState();
            }
        }

        /// <summary>
        /// Detaches callbacks only from the missions in the current slot list.
        /// </summary>
        private void CleanUp()
        {
            foreach (var model in _missionSlots)
            {
                if (model.Mission == null)
                {
                    continue;
                }
                model.Mission.OnRemove -= OnMissionRemoved;
                model.Mission.OnStartMission -= UpdateOccupiedFriends;
                model.Mission.OnFinishedMission -= UpdateOccupiedFriends;
            }
        }

        private void OnFriendsReceived(IDictionary<string, object> dictionary)
        {
            _viewModel.Friends.Clear();
            _friendModels.Clear();

            // Expects a "data" list of dictionaries with "id" and "name"; repeated ids are
            // skipped.
            IList data = (IList) dictionary["data"];
            foreach (Dictionary<string, object> d in data)
            {
                var friendModel = new FriendModel(d["id"].ToString(), d["name"].ToString());
                if (_friendModels.Any(x => x.Uid == friendModel.Uid))
                {
                    continue;
                }
                AddFriendModel(friendModel);
            }

            // AI friends are added after the Facebook friends, and occupied state is refreshed
            // last.
            GenerateAiFriends();
            UpdateOccupiedFriends();
        }

        private void AddFriendModel(FriendModel friendModel)
        {
            // Duplicate Uids are ignored, so each friend gets one model and at most one profile
            // request.
            if (_friendModels.Exists(x => x.Uid.Equals(friendModel.Uid)))
            {
                return;
            }
            _friendModels.Add(friendModel);

            // Online, the profile is requested by Facebook id and applied when
            // OnFriendProfileReceived runs; with local state, the debug state is applied at once.
            if (!_config.UseLocalState)
            {
                var fbId = friendModel.Uid;
                _requestQueue.SendRequest(new Request()
                {
                    GetProfileByFacebookIdRequest = new GetProfileByFacebookIdRequest()
                    {
                        FacebookId = fbId
                    }
                }, OnFriendProfileReceived);
            }
            else
            {
                ApplyFriendState(_sharedLogicCore.Context.Queries.DebugSportsmanState, friendModel.Uid);
            }
        }

        [BindableMethod]
        public void OnDebugFriendsReceived()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>()
            {
                { "100000000000001", "John Sample" },
                { "100000000000002", "Jane Example" },
                { "100000000000003", "Max Placeholder" },
                { "100000000000004", "Anna Testcase" },
                { "100000000000005", "Paul Mockup" }
            };

            foreach (var d in dict)
            {
                var friendModel = new FriendModel(d.Key, d.Value);
                AddFriendModel(friendModel);
            }
            
            GenerateAiFriends();
            UpdateOccupiedFriends();
        }

        private void GenerateAiFriends()
        {
            // Adds one AI friend for each campaign level that is completed and has the ClubLittle
            // event type.
            _sharedLogicCore.Context.CampaignModule.ExecuteForEachLevelState(
                state =>
                    state.EventState == EventState.Completed &&
                    _sharedLogicCore.Defs.LevelDefsById[state.Id].EventType == CampaignEventType.ClubLittle,
                state =>
                {
                    AddAiFriends(_sharedLogicCore.Defs.LevelDefsById[state.Id]);
                });
        }

        private void AddAiFriends(CampaignLevelDef levelDef)
        {
            // The level id doubles as the friend Uid, so each level yields at most one AI friend.
            if (_friendModels.Any(x => x.Uid == levelDef.Id))
            {
                return;
            }

            var state = AiSportsmanStateGenerator.CreateByLevel(levelDef, _sharedLogicCore, _definitions);
            var model = new FriendModel(levelDef.Id, state.Name);
            _friendModels.Add(model);
            // Shown at once, because the state is generated locally with no profile request.
            _viewModel.Friends.Add(model.ViewModel);
            model.SportsmanState = state;

            TryCheckManyFriendsAchievment();
        }

        private void OnFriendProfileReceived(Response resp, DataCollection container)
        {
            // Two steps: the container data becomes a profile response, whose Profile bytes then
            // become the SportsmanState.
            var getProfileResponse = CommonSerializer.Deserialize<GetProfileByFacebookIdResponse>(container.Data);
            ApplyFriendState(FencingSerializer.Deserialize<SportsmanState>(getProfileResponse.Profile), getProfileResponse.FacebookId);
        }

        private void ApplyFriendState(SportsmanState sportsmanState, string facebookId)
        {
            foreach (var f in _friendModels)
            {
                // The Contains check keeps a friend from being added twice when a profile arrives
                // again.
                if (f.Uid == facebookId)
                {
                    sportsmanState.FacebookId = facebookId;
                    f.SportsmanState = sportsmanState;
                    if (!_viewModel.Friends.Contains(f.ViewModel))
                    {
                        _viewModel.Friends.Add(f.ViewModel);
                    }
                }
            }
            TryCheckManyFriendsAchievment();
        }

        [BindableMethod]
        public void FBLogin()
        {
            if (!FacebookWrapper.IsLoggedIn)
            {
                _facebookLogin.FBLogin(() => { }, () => { });
            }
        }

        private void SetLoggedIn()
        {
            // The friend list is requested on each login; AI friends are added when the response
            // arrives.
            RequestFriendList();
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
        }

        [BindableMethod]
        public void GoBack()
        {
            _gui.GoBack();
        }

        [BindableMethod]
        public void Invite()
        {
            _facebookLogin.Invite(result =>
            {
                // An invite counts only when it was not cancelled and no error came back.
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                {
                    _commandProcessor.ExecuteCommand(new CommandInviteFriendToClub(), null);
                }
            });
        }
        
        public void UpdateMission()
        {
            // An inactive screen skips the rebuild; the next show calls UpdateMission again.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            _viewModel.Friends.Clear();
            _friendModels.Clear();
            _missionSlots.Clear();
            LoadMissions();

            if (Application.isEditor)
            {
                if (_config.UseLocalState)
                {
                    // In the editor with local state, a cloned debug state with 1000 experience
                    // and a shifted UserId stands apart from the player's own state.
                    var sportsmanState = FencingSerializer.Clone(_sharedLogicCore.Context.Queries.DebugSportsmanState);
                    sportsmanState.Experience = 1000;
                    sportsmanState.UserId += 1;
                    _friendModels.Add(new FriendModel("100000000000006", "Test player1", sportsmanState));
                    // Indexes 0 and 1 hold because _friendModels was cleared just above.
                    _viewModel.Friends.Add(_friendModels[0].ViewModel);

                    _friendModels.Add(new FriendModel("100000000000004", "Test player2", _sharedLogicCore.Context.Queries.DebugSportsmanState));
                    _viewModel.Friends.Add(_friendModels[1].ViewModel);
                }
                else
                {
                    OnDebugFriendsReceived();
                }
            }
            _viewModel.LoggedIn = FacebookWrapper.IsLoggedIn;
            // Logged out, only AI friends are generated; logged in, the friend request's handler
            // adds them later.
            if (!FacebookWrapper.IsLoggedIn)
            {
                GenerateAiFriends();
            }
            else
            {
                RequestFriendList();
            }
            UpdateOccupiedFriends();
        }

        public void OnScreenEvent(PestelLib.UI.ScreenEvent evt)
        {
            switch (evt)
            {
                case PestelLib.UI.ScreenEvent.Show:
                    OnShowInternal();
                    break;
                case PestelLib.UI.ScreenEvent.Hide:
                    OnHideInternal();
                    break;
            }
        }

        public static void Show()
        {
            // Entry point: the screen opens only after server time sync, and otherwise a message
            // box is shown instead.
            var time = ContainerHolder.Container.Resolve<SharedTime>();
            if (time.ServerTimeSynced)
            {
                ContainerHolder.Container.Resolve<PestelLib.UI.Gui>().Show<ClubScreen>();
            }
            else
            {
                MessageBoxScreen.Show(
                    "sync_time_with_server_caption",
                    "sync_time_with_server_description",
                    "unlock_yes",
                    null,
                    null);
            }
        }
    }
}
