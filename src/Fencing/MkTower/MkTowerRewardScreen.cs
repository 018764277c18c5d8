/*
 * Shows the outcome of a tower fight and handles what follows: continuing, paying for a retry,
 * buying hard money and sharing a win. Awake injects the dependencies, creates and binds the view
 * model, and subscribes to three events: retry-paid, purchase-complete and money-changed.
 * OnDestroy removes those three subscriptions. Init computes a TowerResult on the client from the
 * round's hits, blocks and opponent points and hands it to ShowResults. Continue sends the full
 * results command to shared logic, with ShowResults subscribed to PointsCalculated first. Again
 * pays for a retry by ad or by money, or opens the shop; RestartRound restarts the level once the
 * tower module raises TowerAgainRoundPayed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FacebookIntegration;
using PestelLib.Localization;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using UI.Sources;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
namespace Fencing{

    public class MkTowerRewardScreen : MonoBehaviour, IInitableScreen
    {
        /// <summary>
        /// Every [Dependency] field is filled by ContainerHolder.Container.BuildUp in Awake, so
        /// none can be used before that call.
        /// </summary>
        [Dependency] private EventSystem _eventSystem;

        [Dependency] private DelayedInvokingSystem _delayedInvokingSystem;
        
        [Dependency] private Gui _gui;

        [Dependency] private GameBBMediator _gameBbMediator;

        [Dependency] private Animator _animator;

        [Dependency] private PestelLib.SharedLogic.SharedLogicCore _sharedLogicCore;

        [Dependency] private Definitions _definitions;
        
        [Dependency] private QuestStateStorage _questStateStorage;

        [Dependency] private FacebookLogin _facebookLogin;
        [Dependency] private LocalizationData _localizationData;    
        
        /// <summary>
        /// The named registrations tell the player's sportsman object apart from the opponent's.
        /// </summary>
        [Dependency("Player")] private Player _player;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private QuestEventsProcessor _questEventProcessor;
        [Dependency] private FencingNotificationManager _notificationManager;        

        [Dependency] private AdsManager _adsManager;
        [Dependency] private Billing.IBilling _billing;
        [Dependency] private IFencingStats _fencingStats;
        [Dependency] private GameSessionData _gameSessionData;

        private MkTowerRewardContext _viewModel;
        /// <summary>
        /// Captured in Init; ShareOnFB reads the player and opponent points from it.
        /// </summary>
        private RoundLogicBase _roundLogic;
        /// <summary>
        /// The result last shown; Continue uses it to decide whether to leave the battle.
        /// </summary>
        private EloRatingGameResult _result;

        private void Awake()
        {
            // Must run first, because every following line uses an injected field.
            ContainerHolder.Container.BuildUp(this);
            _viewModel = new MkTowerRewardContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);
            // The retry is only started when the tower module reports the retry as paid, not
            // directly in Again.
            _sharedLogicCore.Context.MkTowerModule.TowerAgainRoundPayed += RestartRound;
            _billing.OnPurchaseComplete += OnPurchaseComplete;
            _sharedLogicCore.Context.MoneyModule.OnRealChanged += UpdateMoneyCount; 
        }

        /// <summary>
        /// Show and WillBecameUnloaded both display pending notifications; the other known events
        /// do nothing, and any unknown value throws.
        /// </summary>
        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Hide:
                    break;
                case ScreenEvent.Show:
                    _notificationManager.ShowNotifications();
                    break;
                case ScreenEvent.WillBecameShown:
                    break;
                case ScreenEvent.WasHidden:
                    break;
                case ScreenEvent.WillBecameUnloaded:
                    _notificationManager.ShowNotifications();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("evt", evt, null);
            }
        }

        public void Init()
        {
            var result = _gameBbMediator.RoundLogic.GetResultCode();
            var playerHits = _player.TotalBattleHits;
            var opponentHits = _opponent.TotalBattleHits;
            var opponentPoints = _opponent.Points;
            var playerBlocks = _player.Blocks;


            _roundLogic = _gameBbMediator.RoundLogic;
            // Whether the victory was flawless is judged only from the opponent's points and hits.
            var isFlawless = BattelResultsUtils.IsFlawlessVictory(opponentPoints, opponentHits);
            
            TowerResult towerResult = MkTowerUtils.CalculateTotalPoints(new TowerResult(),result, isFlawless, playerHits, playerBlocks, _sharedLogicCore);
            ShowResults(towerResult);
        }

        private void SendPvpProcessResultCommand()
        {
            // Subscribed before the command runs, so an event raised during ExecuteCommand still
            // reaches ShowResults. ShowResults then removes itself.
            _sharedLogicCore.Context.MkTowerModule.PointsCalculated += ShowResults;

            var commandPvpProcessResults = new CommandPvpProcessResults
            {
                Result = _gameBbMediator.RoundLogic.GetResultCode(),
                CurrentLevel = _gameBbMediator.CurrentLevelId,

                PlayerHits = _player.TotalBattleHits,
                PlayerPoints = _player.Points,
                OpponentHits = _opponent.TotalBattleHits,
                OpponentPoints = _opponent.Points,
                Blocks = _player.Blocks
            };
            _commandProcessor.ExecuteCommand(commandPvpProcessResults, null);
        }

        private void ShowResults(TowerResult result)
        {
            _viewModel.WinPoints = result.WinPoints;
            _viewModel.ChampionPoints = result.ChampionPoints;
            _viewModel.FlawlessVictoryPoints = result.FlawlessVictoryPoints;
            _viewModel.JabPoints = result.AttacksPoints;
            _viewModel.BlockPoints = result.BlockPoints;
            // The tower length is fixed at 12 here and in the IsLastlevel check below.
            _viewModel.MaxLevel = 12;
            _viewModel.LevelBonus = result.LevelMultiplier;
            _viewModel.TotalPoints = result.TotalPoints;
            // For example, TotalWins = 11 gives 11 + 1 == 12, so IsLastlevel is true.
            _viewModel.IsLastlevel = (_sharedLogicCore.Context.MkTowerModule.TotalWins + 1) == 12;
            _result = result.Result;
            if (result.Result == EloRatingGameResult.Win)
            {
                _viewModel.IsWin = true;
                _gameSessionData.TowerFightVictory = true;
                _viewModel.BattleResult = _localizationData.Get("result_victory_reward_screen");
                _viewModel.NextLevel = result.NextLevel;
            }
            else
            {                
                _viewModel.NextLevel = result.NextLevel;
                _viewModel.IsWin = false;
                _viewModel.HardMoneyCount = _sharedLogicCore.Context.MoneyModule.Real;

                // The retry price table is keyed by Current. The entry matching the last retry
                // step decides, through Next, how the next retry is paid.
                var lastStep = _sharedLogicCore.Context.MkTowerModule.LastTowerAgainStep;
                var step = _sharedLogicCore.Defs.TowerAgainRoundPriceDefs.Find(x => x.Current == lastStep);
                if (step.Next == "Advertisement")
                {
                    _viewModel.AgainButtonImage = "Advertisement";
                    _viewModel.AgainButtonText = _localizationData.Get("result_restart");
                }
                else
                {
                    _viewModel.AgainButtonImage = "Hard";
                    _viewModel.AgainButtonText = step.Price.ToString();
                }

                // Only Lose and Draw set a text, so any other non-win result keeps the previous
                // BattleResult.
                if (result.Result == EloRatingGameResult.Lose)
                {
                    _viewModel.BattleResult = _localizationData.Get("result_defeat");
                }
                else if (result.Result == EloRatingGameResult.Draw)
                {
                    _viewModel.BattleResult = _localizationData.Get("result_draw");
                }

                // For example, after 3 wins NextLevel shows 5 in this frame. It then becomes
                // result.NextLevel one frame later, so the bound value changes across two frames.
                _viewModel.NextLevel = _sharedLogicCore.Context.MkTowerModule.CurrentTowerState.TotalWins + 2;
                _delayedInvokingSystem.ExecutInNextFrame(() =>
                {
                    _viewModel.NextLevel = result.NextLevel;
                });
            }

            // Removing a handler that is not subscribed does nothing for a C# event, so this is
            // harmless when ShowResults was called from Init.
            _sharedLogicCore.Context.MkTowerModule.PointsCalculated -= ShowResults;
        }

        [BindableMethod]
        public void Continue()
        {
            SendPvpProcessResultCommand();
            _gui.Hide<MkTowerRewardScreen>();
            if (_result != EloRatingGameResult.Win)
            {
                _gameBbMediator.CleanUpAndExitFromBattle();
            }
        }

        [BindableMethod]
        public void Again()
        {
            var lastStep = _sharedLogicCore.Context.MkTowerModule.LastTowerAgainStep;
            var step = _sharedLogicCore.Defs.TowerAgainRoundPriceDefs.Find(x => x.Current == lastStep);
            if (step.Next == "Advertisement")
            {
                _adsManager.ShowAd(() =>
                {
                    _commandProcessor.ExecuteCommand(new CommandAgainTowerRoundUse(), null);
                }, "rewardedVideo");
                return;
            }
            if (_sharedLogicCore.Context.MoneyModule.Real >= step.Price)
            {
                _commandProcessor.ExecuteCommand(new CommandAgainTowerRoundUse(), null);
            }
            else
            {
                OpenHardMoneyShop();
            }
        }

        private void RestartRound()
        {
            // The screen is hidden only when RestartLevel reports success; otherwise it stays
            // visible.
            if (_gameBbMediator.RestartLevel())
            {
                _gui.Hide(gameObject);
            }
        }

        private void OnDestroy()
        {
            _sharedLogicCore.Context.MkTowerModule.TowerAgainRoundPayed -= RestartRound;
            _billing.OnPurchaseComplete -= OnPurchaseComplete;
            _sharedLogicCore.Context.MoneyModule.OnRealChanged -= UpdateMoneyCount;
        }

        /// <summary>
        /// Pairs each hard-money bank card def with the billing product whose sku equals the def's
        /// Id. First throws if a def has no matching product.
        /// </summary>
        private List<Shop.MarketOfferEntity> GetMarketOffer()
        {
            var bankCardsDefs =
                _sharedLogicCore.Defs.BankCards.FindAll(def => def.MoneyType == MoneyType.HardMoney);
            var products = _billing.GetProducts();
            return bankCardsDefs.Select(def =>
                    new Shop.MarketOfferEntity(products.First(product => product.sku == def.Id), def))
                .ToList();
        }

        public void OpenHardMoneyShop()
        {
            _viewModel.IsMoneyShopPopupVisible = true;
            
            _viewModel.HardMoney.Clear();
            foreach (var marketOfferEntity in GetMarketOffer())
            {
                _viewModel.HardMoney.Add(new Shop.MarketMoneyModel(marketOfferEntity).ViewModel);
            }
        }

        [BindableMethod]
        public void CloseHardMoneyShop()
        {
            _viewModel.IsMoneyShopPopupVisible = false;
        }

        /// <summary>
        /// Subscribes OnRealChanged so that the money credited by this purchase can pay for the
        /// retry automatically. The payment is logged only when both the product and the def are
        /// found.
        /// </summary>
        private void OnPurchaseComplete(string s)
        {
            var product = _billing.GetProducts().FirstOrDefault(x => x.sku == s);
            var moneyDef = _sharedLogicCore.Defs.BankCards.FirstOrDefault(def => def.Id == s);
            _sharedLogicCore.Context.MoneyModule.OnRealChanged += OnRealChanged;
            if (moneyDef != null && product != null)
            {
                // price_amount_micros is parsed with the invariant culture and passed on as
                // parsed, without scaling.
                _fencingStats.OnLogPayment(moneyDef.Name, moneyDef.Id, 1,
                    double.Parse(product.price_amount_micros, NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo),
                    product.price_currency_code, product.sku);
            }
        }

        private void OnRealChanged()
        {
            // Money changes while the popup is hidden are ignored, and the handler stays
            // subscribed.
            if (!_viewModel.IsMoneyShopPopupVisible)
            {
                return;
            }
            // After one visible change the handler unsubscribes, even when the money still falls
            // short. For example, with Price 10 and Real 8 it returns and waits for no further
            // change.
            _sharedLogicCore.Context.MoneyModule.OnRealChanged -= OnRealChanged;
            var lastStep = _sharedLogicCore.Context.MkTowerModule.LastTowerAgainStep;
            var step = _sharedLogicCore.Defs.TowerAgainRoundPriceDefs.Find(x => x.Current == lastStep);
            if (_sharedLogicCore.Context.MoneyModule.Real < step.Price)
            {
                return;
            }
            _commandProcessor.ExecuteCommand(new CommandAgainTowerRoundUse(), null);
            CloseHardMoneyShop();
        }

        private void UpdateMoneyCount()
        {
            _viewModel.HardMoneyCount = _sharedLogicCore.Context.MoneyModule.Real;
        }
        
        [BindableMethod]
        public void ShareOnFB()
        {
            // Does nothing unless the FacebookLogin component is active and enabled.
            if (!_facebookLogin.isActiveAndEnabled)
            {
                return;
            }
            // The description format receives the opponent's name, the player's points and the
            // opponent's points, in that order.
            _facebookLogin.Share(_localizationData.Get("share_win_pve_cap"), string.Format(_localizationData.Get("share_win_pve_desc"), _opponent.ViewModel.Name, _roundLogic.GetPlayerPoints(), _roundLogic.GetOpponentPoints()), _localizationData.Get("share_win_pve_img"));

        }
    }
}
