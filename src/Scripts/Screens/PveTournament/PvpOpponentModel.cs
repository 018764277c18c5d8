using System;
using System.Linq;
using PestelLib.FencingSerialization;
using PestelLib.ClientConfig;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;
using PestelLib.Utils;
using PestelLib.SharedLogic.Utils;
using PestelLib.UI;
using S;
using UnityDI;
using UnityEngine;
using Debug = Fencing.Debug;
using UI.Sources;
using Tweener = DG.Tweening.Tweener;


namespace Fencing
{
    public class PvpOpponentModel
    {
        [Dependency]
        private CommandProcessor _commandProcessor;
        [Dependency]
        private FacebookFriendProfileHolder _facebookFriendProfileHolder;
        [Dependency("Opponent")]
        private AISportsman _opponent;
        [Dependency]
        private SportsmenRoom _sportsmenRoom;
        [Dependency]
        private GameBBMediator _gameBbMediator;
        [Dependency]
        private Definitions _definitions;
        [Dependency]
        private SharedLogicCore _sharedLogicCore;
        [Dependency]
        private IFencingStats _fencingStats;
        [Dependency]
        private CityGrid _cityGrid;


        private SportsmanState _sportsmanState;

        private PvpOpponentsContext _windowContext;

        public PvpOpponentModel(PvpOpponentsContext windowContext, SportsmanState state, PvpOpponentTypeModel opponentType)
        {
            ContainerHolder.Container.BuildUp<PvpOpponentModel>(this);
            ViewModel = new PvpOpponentContext(this);
            _sportsmanState = state;
            ViewModel.Name = state.Name;
            SortingOpponent(opponentType);
            ViewModel.SetActionsBySettingDef(_opponent.CurrentSettingsDef, _sharedLogicCore.Defs.ActionDefs);
            _windowContext = windowContext;
            FacebookOpponent = false;
        }

        public PvpOpponentContext ViewModel { get; private set; }

        private void SortingOpponent(PvpOpponentTypeModel opponentType)
        {
            var result = RandomResultCount(opponentType.Order);
            float  power = 0;
            switch (opponentType.PvpOpponentType)
            {
                case PvpOpponentType.AiFriend:
                {
                    var levelDefs = _sharedLogicCore.Defs.LevelDefs.FindAll(level => level.Level != 0);
                    var flag = false;
                    foreach (var levelDef in levelDefs)
                    {
                        var itemCardPresetDef = _sharedLogicCore.Defs.ItemCardPresets.First(x => x.Id == levelDef.OppCustomization);
                        var itemCards = _sharedLogicCore.Context.ItemCardModule.GetCardsByPresetDef(itemCardPresetDef);
                        var cardEffects = _sharedLogicCore.Context.CardEffectsModule.CardsEffectsFactory.GetContainer(itemCards, StyleSchoolType.Unknown, CampaignLevelUtils.GetAdditionEffects(levelDef));
                        power =  cardEffects.Power;
                        if (power >= result)
                        {
                            var aiSettingsDef = _definitions.AiSettingsDefs.FirstOrDefault(x => x.Id == levelDef.AiBehaviourPreset);
                            _opponent.SetEquipAndEffects(itemCards, aiSettingsDef);
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        var levelDef = _definitions.LevelDefs.FindAll(x => x.Level != 0);
                        var aiSettingsDef = _definitions.AiSettingsDefs.FirstOrDefault(x => x.Id == levelDef.Last().AiBehaviourPreset);
                        var itemCardPresetDef = _sharedLogicCore.Defs.ItemCardPresets.First(x => x.Id == levelDef.Last().OppCustomization);
                        var itemCards = _sharedLogicCore.Context.ItemCardModule.GetCardsByPresetDef(itemCardPresetDef);                      
                        _opponent.SetEquipAndEffects(itemCards, aiSettingsDef);
                    }
                    break;
                }
                case PvpOpponentType.FacebookFriend:
                {
                    var currentStyle = _sharedLogicCore.Context.StyleModule.GetStyleDef(_sportsmanState.CurrentStyleId);
                    _opponent.CurrentSettingsDef.SetBattleActionsType(currentStyle);
                    _opponent.SetCardEffectsContainer(_sportsmanState.EquippedCards.Convert(_sportsmanState.OwnedCards, _sharedLogicCore), 
                        _sharedLogicCore.Context.StyleModule.GetSchoolToStyle(_sportsmanState.CurrentStyleId));
                    power = _opponent.CardEffectsContainer.Power;
                    break;
                }
            }
            ViewModel.Power = power;
        }

        private float RandomResultCount(int count)
        {
            var heroPower = _sharedLogicCore.Context.ItemCardModule.CardEffects.Power;
            var sortPower = _sharedLogicCore.ConstantSettings.SortingTournamentOpponentsCoef;
            var result = 1f;
            switch (count)
            {
                case 0:
                {
                    var value = heroPower - sortPower;
                    if (value < 1)
                    {
                        value = 1;
                    }
                    result = UnityEngine.Random.Range((float)(value - 1), heroPower);
                    break;
                }
                case 1:
                {
                    var value = heroPower + sortPower;
                    result = UnityEngine.Random.Range((float)(heroPower - 1), value);
                    break;
                }
            }
            return result;
        }

        private string LevelId { get
        {
            return ViewModel.FacebookOpponent ? "facebook_pvp_friend" : "facebook_pvp_1";
        } }


        private bool _facebookOpponent;
        public bool FacebookOpponent
        {
            get { return _facebookOpponent; }
            set
            {
                _facebookOpponent = value;
                ViewModel.FacebookOpponent = value;
                var revenueId = _definitions.LevelDefs.First(x => x.Id == LevelId).RevenueId;
                var revenueDef = _definitions.Revenues.First(y => y.Id == revenueId);
                var revenue = new RevenueModel(revenueDef);
                ViewModel.Revenue = revenue.ViewModel;
            }
        }

        [BindableMethod]
        public void Fight()
        {
            _windowContext.IsRoundStarted = true;
#if UNITY_EDITOR
            if (Input.GetKey(KeyCode.LeftControl))
            {
                _commandProcessor.ExecuteCommand(new CommandPvpProcessResults
                {
                    Result = EloRatingGameResult.Win,
                    CurrentLevel = LevelId,
                    PlayerHits = 0,
                    OpponentPoints = 0,
                    OpponentHits = 0
                }, null);
                return;
            }
#endif
            
            _windowContext.Loading = true;
            _gameBbMediator.CurrentLevelId = LevelId;
            _gameBbMediator.CurrentGameMode = GameMode.PvpFacebook;
            _gameBbMediator.SetBattleMode(CampaignEventType.Pvp);
            _facebookFriendProfileHolder.State = _sportsmanState;
            _opponent.SetGender(_sportsmanState.Character);
            _opponent.ViewModel.Name = ViewModel.Name;
            _opponent.SetEquipmentCards(_sportsmanState.EquippedCards.Convert(_sportsmanState.OwnedCards,_sharedLogicCore), true);
            _opponent.UpdateOpenedActions();
            _opponent.OriginalBehaviourPreset.BannerId = FindBannerId();
            _opponent.OriginalBehaviourPreset.CountryId = _sportsmanState.Country;
            _sportsmenRoom.SetOpponentFlag();
            var personOpponentCustomization = _sportsmenRoom.OpponentCustomization;
            personOpponentCustomization.SetAnim("Customization");
            LayerUtils.ChangeLayersRecursively(personOpponentCustomization.gameObject, "Character");
            _fencingStats.LogAmountOfFightTournament();
            _cityGrid.SetVisible(false);
            _gameBbMediator.StartBattle();
        }

        private string FindBannerId()
        {
            var cardId = _sportsmanState.EquippedCards.Count > 0 ? _sportsmanState.EquippedCards.Where(
                    x => CardUtils.ItemCardTypeById(_sharedLogicCore, x.Id) == ItemCardType.Banner).Select(x => x.Id).FirstOrDefault() ?? string.Empty : string.Empty;
            return cardId != string.Empty ? _sharedLogicCore.Defs.ItemCardsById[cardId].ItemId : _sharedLogicCore.Defs.ItemCardsById["zentano_card"].ItemId;
        }
    }

    public class PvpOpponentTypeModel
    {
        public PvpOpponentTypeModel(int order ,PvpOpponentType pvpOpponentType)
        {
            Order = order;
            PvpOpponentType = pvpOpponentType;
        }

        public int Order { get; private set; }

        public PvpOpponentType PvpOpponentType { get; private set; }
    }
}
