/*
 * Builds and keeps the list of PvP opponent cards from two sources: profiles of random players
 * fetched from the server, and a Facebook friend whose power falls in a window above the player's.
 * Start either restores opponents from the saved PvP state or rerolls them. A reroll asks the
 * server for random user ids, stores them with CommandSetPvpState and then requests each profile.
 * Each load also queries the Facebook friend list when logged in, and a matching friend profile is
 * put in the second slot. When Config.UseLocalState is set, no requests are sent and the debug
 * sportsman state is used for every profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using FacebookIntegration;
using PestelLib.FencingSerialization;
using PestelLib.ClientConfig;
using PestelLib.ServerClientUtils;
using PestelLib.ServerShared;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UI.Sources;
using UnityDI;
using UnityEngine;
using Debug = Fencing.Debug;

namespace Fencing
{
    public class PvpOpponentsScreen : MonoBehaviour, IScreen, IReturnable
    {
        [Dependency]
        private Config _config;
        [Dependency]
        private FacebookLogin _facebookLogin;
        [Dependency]
        private PestelLib.UI.Gui _gui;
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private RequestQueue _requestQueue;
        [Dependency]
        private CommandProcessor _commandProcessor;
        [Dependency]
        private SharedTime _sharedTime;
        [Dependency]
        private FacebookApiRequestQueue _fbApi;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private TutorialInfoDispatcher _tutorialInfoDispatcher;
        


        /// <summary>
        /// Friends from the latest /me/friends/ reply. The list is replaced on each reply and is
        /// used to put a friend's Facebook name and id on the matching card.
        /// </summary>
        private List<FriendModel> friendModels = new List<FriendModel>();
        /// <summary>
        /// Facebook ids of friends whose profiles the server has already returned. They are sent
        /// back as StackIds with the next friend-list request and cleared when the server reports
        /// no profile.
        /// </summary>
        private List<string> stackFriend = new List<string>();

        public PvpOpponentsContext ViewModel { get; private set; }
        /// <summary>
        /// Friend matched to the last returned profile. It stays null when the profile's id is not
        /// in friendModels.
        /// </summary>
        private FriendModel currentFriend;

        /// <summary>
        /// Injects dependencies before Start uses them, then binds a new context, with this screen
        /// as its Model, to the UIRootContext on the same object.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            ViewModel = new PvpOpponentsContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(ViewModel);
        }

        private void Start()
        {
            // A non-empty saved opponent list is loaded again as it is. Only an empty list
            // triggers a reroll.
            var oldOpponents = _sharedLogicCore.Context.PvpModule.GetState().Opponents;
            if (oldOpponents.Count > 0)
            {
                LoadOpponents(oldOpponents);
            }
            else
            {
                RerollOpponents();
            }
            var revenueDef = _definitions.Revenues.First(x => x.Id == "pvp_win_friend");
            ViewModel.InviteRevenue = new RevenueModel(revenueDef).ViewModel;
            // Clears Loading, which PvpOpponentModel.Fight sets, once the battle returns.
            // OnDestroy removes this handler.
            _gameBbMediator.OnReturnFromBattle += GameBbMediatorOnOnReturnFromBattle;
        }

        private void OnDestroy()
        {
            _gameBbMediator.OnReturnFromBattle -= GameBbMediatorOnOnReturnFromBattle;
        }

        private void GameBbMediatorOnOnReturnFromBattle()
        {
            ViewModel.Loading = false;
        }

        private void OnIdsReceived(Response resp, DataCollection container)
        {
            var data = container.Data;
            var responseData = CommonSerializer.Deserialize<GetRandomUserIdsResponse>(data);
            UpdatePVPState(responseData.UserIds);
        }

        /// <summary>
        /// Runs only when logged in to Facebook. Otherwise callback is never called and no friend
        /// card is added. Request errors are ignored.
        /// </summary>
        private void TryToLoadFacebookOpponent(Action<IDictionary<string, object>> callback)
        {
            if(FacebookWrapper.IsLoggedIn)
            {
                _fbApi.Execute("/me/friends/",
                               callback,
                               s => { });
            }
        }

        /// <summary>
        /// Replaces the saved PvP state with one opponent per id, in the given order, then loads
        /// their profiles.
        /// </summary>
        private void UpdatePVPState(List<int> uids)
        {
            var originalFencingState = new PvpState();
            originalFencingState.Opponents.Clear();
            for(var i = 0; i < uids.Count; i++)
            {
                originalFencingState.Opponents.Add(new PvpOpponent
                {
                    PlayerId = uids[i]
                });
            }
            _commandProcessor.ExecuteCommand(new CommandSetPvpState
            {
                PvpState = originalFencingState
            });
            LoadOpponents(originalFencingState.Opponents);
        }

        private void LoadOpponents(List<S.PvpOpponent> opponents)
        {
            foreach (var opponent in opponents)
            {
                Load(opponent.PlayerId, OnOpponentReceived);
            }
            TryToLoadFacebookOpponent(OnFriendsReceived);
        }

        /// <summary>
        /// Remote profiles arrive later through callback, while local mode builds the card at once.
        /// CheckOpponentsCount runs here in both cases, so FriendsLoading reflects the cards
        /// present before any reply.
        /// </summary>
        private void Load(int playerId, Action<Response, DataCollection> callback)
        {
            if (!_config.UseLocalState)
            {
                _requestQueue.SendRequest(
                    new Request
                    {
                        GetProfileByFacebookIdRequest = new GetProfileByFacebookIdRequest
                        {
                            PlayerId = playerId
                        }
                    }, callback);
            }
            else
            {
                // Opponents.Count becomes the new card's order. In PvpOpponentModel, order 0 draws
                // a target power just below the hero's and order 1 just above it. With hero power
                // 50 and SortingTournamentOpponentsCoef 10, order 0 draws from 39 to 50 and order
                // 1 draws from 49 to 60.
                var opponent = new PvpOpponentModel(ViewModel, _sharedLogicCore.Context.Queries.DebugSportsmanState, new PvpOpponentTypeModel(ViewModel.Opponents.Count,PvpOpponentType.AiFriend));
                ViewModel.Opponents.Add(opponent.ViewModel);
            }
            CheckOpponentsCount();
        }
        
        private void OnOpponentReceived(Response response, DataCollection dataContainer)
        {
            var responseData = CommonSerializer.Deserialize<GetProfileByFacebookIdResponse>(dataContainer.Data);
            var opponentSportsman = FencingSerializer.Deserialize<SportsmanState>(responseData.Profile);
            opponentSportsman.FacebookId = responseData.FacebookId;
            var opponent = new PvpOpponentModel(ViewModel, opponentSportsman, new PvpOpponentTypeModel(ViewModel.Opponents.Count,PvpOpponentType.AiFriend));
            ViewModel.Opponents.Add(opponent.ViewModel);
            // The first card to arrive becomes the selected item.
            if (ViewModel.Opponents.Count == 1) 
            {
                ViewModel.Opponents.SelectItem(0);
            }
            CheckOpponentsCount();
        }

        [BindableMethod]
        public void RerollOpponents()
        {
            // FriendsLoading stays on until CheckOpponentsCount sees at least one card.
            ViewModel.FriendsLoading = true;
            ViewModel.Opponents.Clear();
            if (!_config.UseLocalState)
            {
                var currentOpponents = _sharedLogicCore.Context.PvpModule.GetState().Opponents;
                var randomRequest = new GetRandomUserIds();
                // The player's own id and the current opponents go into IgnorePlayerIds for the
                // random-id request.
                randomRequest.IgnorePlayerIds.Add(_sharedLogicCore.Context.Queries.UserId);
                if(currentOpponents.Count > 0)
                    randomRequest.IgnorePlayerIds.Add(currentOpponents[0].PlayerId);
                if(currentOpponents.Count > 1)
                    randomRequest.IgnorePlayerIds.Add(currentOpponents[1].PlayerId);
                for (var i = 0; i < currentOpponents.Count; i++)
                {
                    randomRequest.IgnorePlayerIds.Add(currentOpponents[i].PlayerId);
                }
                _requestQueue.SendRequest(new Request
                {
                    GetRandomUserIds = randomRequest
                }, OnIdsReceived);
            }
            else
            {
                // Local mode has no server ids. Two copies of the own id produce two cards, both
                // built from the debug state.
                var listId = new List<int> {_sharedLogicCore.Context.Queries.UserId, _sharedLogicCore.Context.Queries.UserId};
                UpdatePVPState(listId);
            }
        }

        [BindableMethod]
        public void Invite()
        {
            _facebookLogin.Invite(result =>
            {
                OnFacebookFriendsInviteResultReceived(result.To);
            });
        }

        private void OnFacebookFriendsInviteResultReceived(IEnumerable<string> resultTo)
        {
            var to = new List<string>(resultTo);

            // Nothing is requested when the invite dialog returned no recipients.
            if (to.Count <= 0)
                return;
            if (_config.UseLocalState)
            {
                ApplyFacebookFriendProfile(_sharedLogicCore.Context.Queries.DebugSportsmanState);
                return;
            }
            // Asks for a profile among the invited ids with power between PlayerPower and
            // PlayerPower plus SortingTournamentOpponentsCoef. For example, power 50 and
            // coefficient 10 give a window of 50 to 60. The reply goes to the same handler as
            // friend-list lookups.
            var responseFacebook = new GetFriendsSortProfileByFacebookIdRequest
            {
                fromPower = _sharedLogicCore.PlayerPower,
                beforePower = _sharedLogicCore.PlayerPower + _sharedLogicCore.ConstantSettings.SortingTournamentOpponentsCoef,
                Version = _config.SharedConfig.Version
            };
            foreach (var str in to)
            {
                responseFacebook.StackIds.Add(str);
            }
            _requestQueue.SendRequest(new Request
            {
                GetFriendsSortProfileByFacebookIdRequest = responseFacebook
            }, OnFacebookFriendProfileReceived);
        }

        private void OnFriendsReceived(IDictionary<string, object> dictionary)
        {
            // Expects a "data" list whose entries are dictionaries with "id" and "name". A reply
            // of any other shape throws on these casts or key lookups.
            var data = (IList)dictionary["data"];
            friendModels = new List<FriendModel>();
            foreach (var item in data)
            {
                var potentialFriend = (Dictionary<string, object>)item;
                friendModels.Add(new FriendModel(potentialFriend["id"].ToString(), potentialFriend["name"].ToString()));
            }
            if (friendModels.Count <= 0)
                return;
            if (_config.UseLocalState)
            {
                ApplyFacebookFriendProfile(_sharedLogicCore.Context.Queries.DebugSportsmanState);
                return;
            }
            var responseFacebook = new GetSortProfileByFacebookIdRequest
            {
                fromPower = _sharedLogicCore.PlayerPower,
                beforePower = _sharedLogicCore.PlayerPower + _sharedLogicCore.ConstantSettings.SortingTournamentOpponentsCoef,
                Version = _config.SharedConfig.Version
            };
            // Friend ids returned earlier are sent as StackIds, together with the whole friend
            // list.
            foreach (var str in stackFriend)
                responseFacebook.StackIds.Add(str);
            foreach (var friendModel in friendModels)
                responseFacebook.FacebookModels.Add(new FacebookModel
                {
                    Id = friendModel.Uid,
                    Name = friendModel.Name
                });
            _requestQueue.SendRequest(new Request
            {
                GetSortProfileByFacebookIdRequest = responseFacebook
            }, OnFacebookFriendProfileReceived);
        }

        private void OnFacebookFriendProfileReceived(Response response, DataCollection dataContainer)
        {
            var responseData = CommonSerializer.Deserialize<GetSortProfileFacebookResponce>(dataContainer.Data);
            // When no profile is in range, the stack of returned ids is reset and no card changes.
            if (!responseData.HasProfile)
            {
                stackFriend.Clear();
                return;
            }
            var opponentSportsman = FencingSerializer.Deserialize<SportsmanState>(responseData.Profile);
            stackFriend.Add(responseData.FacebookId);
            currentFriend = friendModels.FirstOrDefault(x => x.Uid == responseData.FacebookId);
            // Records the chosen friend's Facebook id in shared state before the card is built.
            _commandProcessor.ExecuteCommand(new CommandSetFacebookOpponentId
            {
                FacebookId = responseData.FacebookId
            });
            ApplyFacebookFriendProfile(opponentSportsman);
        }

        private void ApplyFacebookFriendProfile(SportsmanState sportsmanState)
        {
            // Setting FacebookOpponent switches the card's reward to the revenue of the
            // "facebook_pvp_friend" level.
            var opponent = new PvpOpponentModel(ViewModel, sportsmanState, new PvpOpponentTypeModel(ViewModel.Opponents.Count,PvpOpponentType.FacebookFriend))
            {
                FacebookOpponent = true
            };
            if (currentFriend != null)
            {
                opponent.ViewModel.Name = currentFriend.Name;
                opponent.ViewModel.Id = currentFriend.Uid;
            }
            // The friend card takes the second slot. With two cards, index 1 is removed before
            // adding, so the first card is kept.
            if (ViewModel.Opponents.Count == 2)
            {
                ViewModel.Opponents.Remove(1);
            }
            ViewModel.Opponents.Add(opponent.ViewModel);
            CheckOpponentsCount();
        }

        /// <summary>
        /// Removes cards from the front until at most two remain, so the oldest cards go first.
        /// FriendsLoading is true only while the list is empty.
        /// </summary>
        private void CheckOpponentsCount()
        {
            while (ViewModel.Opponents.Count > 2)
            {
                ViewModel.Opponents.Remove(0);
            }
            ViewModel.FriendsLoading = ViewModel.Opponents.Count == 0;
        }

        [BindableMethod]
        public void Fight()
        {
            // Only shows a message box naming the selected opponent. The battle itself starts from
            // PvpOpponentModel.Fight.
            MessageBoxScreen.Show("Fight mock", "Fight with sportsman #" + ViewModel.Opponents.SelectedItem.Name,
                                  null, "OK", () => { }, () => { });
        }

        [BindableMethod]
        public void GoBack()
        {
            // Leaving the screen is blocked once a round has started.
            if (!ViewModel.IsRoundStarted)
            {
                _gui.GoBack();
            }
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    // On a show with no Facebook login, the Started flag is marked passed, so this
                    // branch runs only while that flag is unset.
                    if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.Started) &&
                        !FacebookWrapper.IsLoggedIn)
                    {
                        _commandProcessor.ExecuteCommand(new CommandTutorInfoPassed()
                        {
                            Flag = TutorialFlags.Started
                        });
                        // If Tut10 is not yet passed, it is marked and the box offers a Facebook
                        // login, with FBLogin called from the first button. After that, a box with
                        // one button and no actions is shown instead.
                        if (!_sharedLogicCore.Context.TutorialModule.IsStepPassed(TutorialFlags.Tut10))
                        {
                            _commandProcessor.ExecuteCommand(new CommandTutorInfoPassed()
                            {
                                Flag = TutorialFlags.Tut10
                            });
                            MessageBoxScreen.Show("facebook_pvp_caption",
                                "facebook_pvp_description",
                                "facebook_login_offer_yes",
                                "facebook_login_offer_no",
                                () => { _facebookLogin.FBLogin(() => { }, () => { }); },
                                () => { },
                                () => { });
                        }
                        else
                        {
                            MessageBoxScreen.Show("facebook_pvp_caption",
                               "facebook_pvp_description",
                               "unlock_yes",
                               null, null, null, null);

                        }
                    }
                    break;
            }
        }
 }
}
