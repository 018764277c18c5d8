/*
 * Shows the player's Facebook friends and loads the selected friend's sportsman state into the
 * opponent for a Facebook PvP fight. Start sets the mediator's level and mode, binds a
 * FriendsContext, and requests the player and the friend list from the Facebook Graph API. Each
 * selection change clears OpponentLoaded and fetches the friend's profile from the server, or
 * takes a debug state when the config uses local state. ApplyFriendState then copies gender, name,
 * settings and equipment onto the opponent and sets OpponentLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FacebookIntegration;
using PestelLib.ClientConfig;
using PestelLib.FencingSerialization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Utils;
using PestelLib.UI;
using PestelLib.Utils;
using SM.Core;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class FriendsScreen : MonoBehaviour
    {
        [Dependency] private FacebookFriendProfileHolder _facebookFriendProfileHolder;

        [Dependency("Player")] private Player _player;

        [Dependency("Opponent")] private AISportsman _opponent;

        [Dependency] private GameBBMediator _gameBbMediator;

        [Dependency] private RequestQueue _requestQueue;

        [Dependency] private Gui _gui;

        [Dependency] private FacebookApiRequestQueue _fbApi;

        [Dependency] private DefinitionsComponent _definitionsComponent;

        [Dependency] private Config _config;

        [Dependency] private SharedLogicCore _sharedLogicCore;

        private FriendsContext _viewModel;

        private string _currentRequest = null;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            // The level and mode are set before anything else, so a fight started from this screen
            // runs as Facebook PvP.
            _gameBbMediator.CurrentLevelId = "facebook_pvp_1";
            _gameBbMediator.CurrentGameMode = GameMode.PvpFacebook;

            _viewModel = new FriendsContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
            
            _viewModel.Friends.OnSelectionChange += FriendsOnOnSelectionChange;
            
            // Without an initialized Facebook SDK no requests are sent, and the player and friend
            // list stay empty.
            if (!FacebookWrapper.IsInitialized) return;

            // The error callbacks do nothing, so a failed request leaves PlayerLoaded false or the
            // list unfilled.
            _fbApi.Execute("/me", OnPlayerReceived, (_) => { });
            _fbApi.Execute("/me/friends/",  OnFriendsReceived, (_) => { });
        }

        private void OnDestroy()
        {
            _viewModel.Friends.OnSelectionChange -= FriendsOnOnSelectionChange;
        }
        
        private void FriendsOnOnSelectionChange()
        {
            _viewModel.OpponentLoaded = false;
            
            if (!_config.UseLocalState)
            {
                string facebookId = _viewModel.Friends.SelectedItem.Id;
                _requestQueue.SendRequest(new S.Request() {GetProfileByFacebookIdRequest = new S.GetProfileByFacebookIdRequest() {FacebookId = facebookId}},
                    OnFriendProfileReceived);
            }
            else
            {
                ApplyFriendState(_sharedLogicCore.Context.Queries.DebugSportsmanState);
            }
        }
        
        private void OnFriendProfileReceived(S.Response resp, S.DataCollection container)
        {
            // The profile arrives as serialized bytes in the response data and is decoded into a
            // SportsmanState.
            S.SportsmanState debugSportsmanState = FencingSerializer.Deserialize<S.SportsmanState>(container.Data);
            ApplyFriendState(debugSportsmanState);
        }
        
        private void ApplyFriendState(S.SportsmanState sportsmanState)
        {
            // The holder must get the state first, because Gender and Settings on the next lines
            // are read from it.
            _facebookFriendProfileHolder.State = sportsmanState;
            _opponent.SetGender(_facebookFriendProfileHolder.Gender);
            _opponent.ViewModel.Name = _viewModel.Friends.SelectedItem.Name;
            _opponent.CurrentSettingsDef = _facebookFriendProfileHolder.Settings;
            _opponent.SetEquipmentCards(CardUtils.Convert(sportsmanState.EquippedCards, sportsmanState.OwnedCards, _sharedLogicCore));
            _opponent.UpdateOpenedActions();
            _viewModel.OpponentLoaded = true;
        }
        
        private void OnPlayerReceived(IDictionary<string, object> dictionary)
        {
            _viewModel.Player = new FriendModel(dictionary["id"].ToString(), dictionary["name"].ToString()).ViewModel;
            _viewModel.PlayerLoaded = true;
        }

        private void OnFriendsReceived(IDictionary<string, object> dictionary)
        {
            // Graph API friend responses hold their entries under "data", each a dictionary with
            // "id" and "name".
            var data = (IList)dictionary["data"];
            foreach (Dictionary<string, object> d in data)
            {
                var friendModel = new FriendModel(d["id"].ToString(), d["name"].ToString());
                _viewModel.Friends.Add(friendModel.ViewModel);
            }
        }

        [BindableMethod]
        public void GoBack()
        {
            _gui.Show<CampaignMMXScreen>(GuiScreenType.Campaign);
        }

        [BindableMethod]
        public void Fight()
        {
            // Loading is raised before the battle starts so the bound UI can show progress.
            _viewModel.Loading = true;
            _gameBbMediator.SetBattleMode(S.CampaignEventType.FacebookFriend);
            _gameBbMediator.StartBattle();

            var pvp = _sharedLogicCore.Context.PvpModule;
            string currentTournamentId = pvp.CurrentTournamentId;
            TournamentStepDef currentTournamentStep = pvp.CurrentTournamentStep;
            int currentTournamentPRating = pvp.CurrentTournamentPRating;
        }
    }
}
