/*
 * Runs the card shop screen: on each show it marks the shop visited, runs a soft refresh command
 * and rebuilds one ShopCardSlotModel per entry in ShopCardsModule.ShopSlots once the command
 * completes. Each slot model builds its ShopCardSlotContext view model from the slot and routes
 * its button presses back to ShopCardsScreen, which holds all confirmation, purchase and popup
 * logic. A coroutine updates the refresh countdown once per second and runs a refresh command when
 * the target time has passed. Purchases go through a confirmation box before
 * CommandPurchaseShopCard is executed, and both buying and leaving the screen can complete the
 * shop step of the new-player meta tutorial. The detailed card popup and the locked-slot hint each
 * hide themselves after PopupWaitTime seconds.
 */
using System;
using System.Collections;
using Boo.Lang;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using PestelLib.Localization;
using PestelLib.ServerClientUtils;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Utils;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using S;
using Fencing.Popups;
using Fencing.UI.Cards;
using UiData;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fencing
{
    /// <summary>
    /// View model of one shop slot; each property raises binding updates through its
    /// Property&lt;T&gt;, and Model points back to the ShopCardSlotModel that created it.
    /// </summary>
    public class ShopCardSlotContext : Context, IModelReference
    {
        protected Property<CardContext> CardProperty { get; } = new Property<CardContext>(false);
        public Property<string> CardNameProperty { get; } = new Property<string>(false);
        public Property<bool> IsPurchasedProperty { get; } = new Property<bool>(false);
        public Property<bool> CanPurchaseProperty { get; } = new Property<bool>(false);
        public Property<int> PriceProperty { get; } = new Property<int>(false);
        public Property<bool> IsSlotBlockedProperty { get; } = new Property<bool>(false);
        public Property<string> UnBlockLevelProperty { get; } = new Property<string>(false);
        public Property<string> RomanNumberProperty { get; } = new Property<string>(false);
        public Property<bool> ShowBlockInfoProperty { get; } = new Property<bool>(false);
        public Property<bool> ShowPurchaseButtonProperty { get; } = new Property<bool>(false);
        public Property<bool> ShowUnlockCityInfoProperty { get; } = new Property<bool>(false);
        public Property<bool> IsPriceHighlightedProperty { get; } = new Property<bool>(false);


        public  ShopCardSlotContext(ShopCardSlotModel model)
        {
            Model = model;
        }


        public CardContext Card
        {
            get { return CardProperty.GetValue(); }
            set { CardProperty.SetValue(value); }
        }

        public string CardName
        {
            get { return CardNameProperty.GetValue(); }
            set { CardNameProperty.SetValue(value); }
        }

        public bool IsPurchased
        {
            get { return IsPurchasedProperty.GetValue(); }
            set { IsPurchasedProperty.SetValue(value); }
        }

        public bool CanPurchase
        {
            get { return CanPurchaseProperty.GetValue(); }
            set { CanPurchaseProperty.SetValue(value); }
        }

        public int Price
        {
            get { return PriceProperty.GetValue(); }
            set { PriceProperty.SetValue(value); }
        }

        public bool IsSlotBlocked {
            get { return IsSlotBlockedProperty.GetValue(); }
            set { IsSlotBlockedProperty.SetValue(value); }
        }

        public string UnBlockLevel {
            get { return UnBlockLevelProperty.GetValue(); }
            set { UnBlockLevelProperty.SetValue(value); }
        }

        public string RomanNumber {
            get { return RomanNumberProperty.GetValue(); }
            set { RomanNumberProperty.SetValue(value); }
        }

        public bool ShowBlockInfo {
            get { return ShowBlockInfoProperty.GetValue(); }
            set { ShowBlockInfoProperty.SetValue(value); }
        }

        public bool ShowPurchaseButton {
            get { return ShowPurchaseButtonProperty.GetValue(); }
            set { ShowPurchaseButtonProperty.SetValue(value); }
        }

        public bool ShowUnlockCityInfo {
            get { return ShowUnlockCityInfoProperty.GetValue(); }
            set { ShowUnlockCityInfoProperty.SetValue(value); }
        }

        public bool IsPriceHighlighted {
            get { return IsPriceHighlightedProperty.GetValue(); }
            set { IsPriceHighlightedProperty.SetValue(value); }
        }

        /// <summary>
        /// Set only by the constructor; it gives bound UI elements a way back to the owning
        /// ShopCardSlotModel.
        /// </summary>
        public object Model { get; }
    }


    /// <summary>
    /// Turns one shop slot from the shared logic into a ShopCardSlotContext and forwards that
    /// slot's button actions to ShopCardsScreen.
    /// </summary>
    public class ShopCardSlotModel
    {
        public ShopCardSlotContext ShopCardSlotContext { get; private set; }

        public int Index { get; }

        /// <summary>
        /// Left null for locked slots, which return from the constructor before a card is created.
        /// </summary>
        public Card Card { get; }

        public CardModel CardModel { get; }

        [Dependency] private SharedLogicCore _sharedLogicCore;
        private ShopCardsScreen _screen;


        /// <summary>
        /// blockInfoShowed is shared by every slot built in one refresh: it starts true, and the
        /// first locked slot takes the hint and sets it to false, so only one slot per refresh gets
        /// ShowBlockInfo. For example, with slots 0 and 1 open and slots 2 and 3 locked, only slot
        /// 2 gets it.
        /// </summary>
        public ShopCardSlotModel(ShopCardsScreen screen, int index, ShopCardSlot shopCardSlot, ref bool blockInfoShowed)
        {
            Index = index;
            _screen = screen;
            // Injection must happen before _sharedLogicCore is read on the following lines.
            ContainerHolder.Container.BuildUp(this);

            ShopCardSlotContext = new ShopCardSlotContext(this);
            // Indexes SlotDefs with the shop-slot index, so SlotDefs must have at least as many
            // entries as ShopSlots.
            ShopCardSlotContext.UnBlockLevel = _sharedLogicCore.Context.ShopCardsModule.SlotDefs[index].RequiredTier.ToString();
            ShopCardSlotContext.RomanNumber = RomanNumberConvertor.ToRoman(_sharedLogicCore.Context.ShopCardsModule.SlotDefs[index].RequiredTier);

            ShopCardSlotContext.IsSlotBlocked = !_sharedLogicCore.Context.ShopCardsModule.IsSlotAvailable(index);
            if (blockInfoShowed && ShopCardSlotContext.IsSlotBlocked)
            {
                ShopCardSlotContext.ShowBlockInfo = true;
                blockInfoShowed = false;
            }
            else
            {
                ShopCardSlotContext.ShowBlockInfo = false;
            }

            // Locked slots get an empty card view and no purchase button, and they return early,
            // so CardName, Price and IsPurchased keep their defaults.
            if (ShopCardSlotContext.IsSlotBlocked)
            {
                CardModel = new CardModel();
                ShopCardSlotContext.Card = CardModel.ViewModel;
                UpdateCanPurchase();
                ShopCardSlotContext.ShowPurchaseButton = false;
                return;
            }
            
            // Builds the card from the slot's own card id and quantity, which is the stack being
            // sold in this slot.
            var itemCard = new ItemCard(_sharedLogicCore, shopCardSlot.CardId, shopCardSlot.Quantity);
            Card = new Card(itemCard);
            CardModel = new CardModel(Card);
            CardModel.ViewModel.IsShowCardsCountBar = true;

            ShopCardSlotContext.Card = CardModel.ViewModel;
            ShopCardSlotContext.CardName = ShopCardSlotContext.Card.Name;
            ShopCardSlotContext.Price = _sharedLogicCore.Context.ShopCardsModule.GetSlotItemPrice(index);

            UpdateCanPurchase();

            ShopCardSlotContext.IsPurchased = shopCardSlot.PurchaseState == ShopCardSlotPurchaseState.Purchased;

            ShopCardSlotContext.ShowPurchaseButton = !ShopCardSlotContext.IsPurchased;
            // During the new-player tutorial, a free slot (price 0) has its price highlighted
            // until the purchase tutorial step is passed.
            if (ShopCardSlotContext.Price == 0 &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost))
            {
                ShopCardSlotContext.IsPriceHighlighted = true;
            }
        }

        /// <summary>
        /// CanPurchase depends only on whether the slot is locked, not on money or on whether the
        /// slot has already been bought.
        /// </summary>
        public void UpdateCanPurchase()
        {
            if (ShopCardSlotContext.IsSlotBlocked)
            {
                ShopCardSlotContext.CanPurchase = false;
            }
            else
            {
                ShopCardSlotContext.CanPurchase = true;
            }
        }

        [UsedImplicitly]
        [BindableMethod]
        public void PurchaseCard()
        {
            _screen.PurchaseCard(this);
        }

        [UsedImplicitly]
        [BindableMethod]
        public void OnCardButtonClick()
        {
            _screen.ShowInfoPopup(this);

        }


        [UsedImplicitly]
        [BindableMethod]
        public void ShowBlockInfo()
        {
            // Only the slot chosen to carry the hint during construction forwards the tap; other
            // locked slots ignore it.
            if (ShopCardSlotContext.ShowBlockInfo)
                _screen.ShowBlockInfo(this);
        }
    }

    public class ShopCardsScreen : MonoBehaviour, IScreen
    {
        /// <summary>
        /// Seconds before the detailed card popup and the locked-slot hint hide themselves.
        /// </summary>
        private const int PopupWaitTime = 7;

        [Dependency]
        private SharedLogicCore _sharedLogicCore;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private CommandProcessor _commandProcessor;

        [Dependency]
        private SharedTime _sharedTime;

        [Dependency]
        private FencingNotificationManager _fencingNotificationManager;

        [Dependency]
        private IFencingStats _fencingStats;

        [Dependency]
        private LocalizationData _localizationData;

        [SerializeField]
        private GameObject _detailedCardInfoPrefab;
        [SerializeField]
        private GameObject _detailedCardInfoRoot;
        [SerializeField]
        private ClickRaycastPopup _BlockInfoClickRaycast;

        private ShopCardsScreenContext _viewModel;
        private DateTime _targetDatetime;
        private List<ShopCardSlotModel> _slotModels;

        private DetailedCardInfoPopup _detailedCardInfoPopup;

        private CanvasRaycaster _canvasRaycaster;

        private IEnumerator _dialogEnumerator;
        private IEnumerator _blockInfoEnumerator;
        private ShopCardSlotModel _blockInfoSlotModel;

        /// <summary>
        /// Time left until the shop's target refresh moment; it becomes negative once that moment
        /// has passed, which UpdateCoroutine checks for.
        /// </summary>
        private TimeSpan TimeSpanToRefresh
        {
            get
            {
                var result = _targetDatetime.Subtract(_sharedTime.GetNowDateTime(true));
                return result;
            }
        }

        [UsedImplicitly]
        void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _canvasRaycaster = GetComponent<CanvasRaycaster>();
            // The screen's raycaster is tied to the main canvas's GraphicRaycaster, and the popup
            // and the hint click catcher below are both initialized with it.
            _canvasRaycaster.BaseInitialize(_gui.MainCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>());

            // Passing false keeps the popup positioned relative to its parent; it starts hidden
            // and is shown through ShowInfoPopup.
            var canvas = Instantiate(_detailedCardInfoPrefab, _detailedCardInfoRoot.transform, false);
            _detailedCardInfoPopup = canvas.GetComponent<DetailedCardInfoPopup>();
            _detailedCardInfoPopup.BaseInitialize(_canvasRaycaster);
            _detailedCardInfoPopup.gameObject.SetActive(false);
            _detailedCardInfoPopup.Opened += DetailedCardInfoPopupOnOpened;
            _detailedCardInfoPopup.Closed += DetailedCardInfoPopupOnClosed;
            _BlockInfoClickRaycast.BaseInitialize(_canvasRaycaster);

            _viewModel = new ShopCardsScreenContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
            // Read once here; the price is not re-read if it changes while the screen exists.
            _viewModel.RefreshPrice = _sharedLogicCore.Context.ShopCardsModule.RefreshPrice;
        }

        [UsedImplicitly]
        void OnDestroy()
        {
            _detailedCardInfoPopup.Opened -= DetailedCardInfoPopupOnOpened;
            _detailedCardInfoPopup.Closed -= DetailedCardInfoPopupOnClosed;
        }

        void DetailedCardInfoPopupOnOpened()
        {
            // Each opening starts a PopupWaitTime timer that hides the popup; the enumerator is
            // kept so a manual close can stop it.
            _dialogEnumerator = CloseDialog();
            StartCoroutine(_dialogEnumerator);
        }

        void DetailedCardInfoPopupOnClosed()
        {
            if (_dialogEnumerator != null)
            {
                StopCoroutine(_dialogEnumerator);
                _dialogEnumerator = null;
            }
        }

        IEnumerator CloseDialog()
        {
            yield return new WaitForSeconds(PopupWaitTime);
            _detailedCardInfoPopup.Hide();
        }

        private void OnRefreshCompleted()
        {
            // Every refresh rebuilds all slot models and view models from scratch, and the
            // block-hint flag starts over at true for the new set.
            _viewModel.Slots.Clear();

            var blockInfoShowed = true;
            _slotModels = new List<ShopCardSlotModel>();
            for (int i = 0; i < _sharedLogicCore.Context.ShopCardsModule.ShopSlots.Count; i++)
            {
                var slotModel = new ShopCardSlotModel(this, i, _sharedLogicCore.Context.ShopCardsModule.ShopSlots[i], ref blockInfoShowed);
                _slotModels.Add(slotModel);
                _viewModel.Slots.Add(slotModel.ShopCardSlotContext);
            }

        }

        [UsedImplicitly]
        public void CloseButtonClick()
        {
            if (!_gui.AnyVisibleDialog)
                _gui.GoBack();
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.Show:
                    {
                        ShowScreenInternal();
                        break;
                    }
                // Hiding and closing both run the same tutorial completion check.
                case ScreenEvent.Hide:
                    {
                        CompleteShopMetaTutorial();
                        break;
                    }
                case ScreenEvent.Closeed:
                    {
                        CompleteShopMetaTutorial();
                        break;

                    }
            }
        }

        [UsedImplicitly]
        [BindableMethod]
        public void RefreshButtonClick()
        {
            // Paid refresh; the slots are rebuilt when the command reports completion.
            _commandProcessor.ExecuteCommand(new CommandRefreshShopCardsForMoney(), OnRefreshCompleted);
            // Recomputes whether another paid refresh is affordable.
            UpdateRefreshState();

            _fencingStats.LogUpdatedShopCards();
        }

        private void ShowScreenInternal()
        {
            // Marks the shop visited, then runs a soft refresh, which rebuilds the slots on
            // completion.
            _commandProcessor.ExecuteCommand(new CommandCardShopIsViseted());
            _commandProcessor.ExecuteCommand(new CommandRefreshShopCardsSoft(), OnRefreshCompleted);
            UpdateRefreshState();

            UpdateRefreshDateTime();

            // Starts the once-per-second countdown loop for this showing.
            var updateEnumerator = UpdateCoroutine();
            StartCoroutine(updateEnumerator);
        }

        private void UpdateRefreshState()
        {
            // Compares real currency with the refresh price, e.g. 50 against a price of 60 gives
            // false.
            _viewModel.CanRefreshCards = _sharedLogicCore.Context.MoneyModule.Real >= _sharedLogicCore.Context.ShopCardsModule.RefreshPrice;
        }

        private void UpdateRefreshDateTime()
        {
            _targetDatetime = _sharedLogicCore.Context.ShopCardsModule.TargetDateTime;
        }

        private IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                var timeToRefresh = TimeSpanToRefresh;
                if (timeToRefresh < TimeSpan.Zero)
                {
                    // When the countdown has passed zero, a refresh command runs and the target
                    // time is re-read, so the text below counts down to the new target instead of
                    // showing a negative time.
                    _commandProcessor.ExecuteCommand(new CommandRefreshShopCards(), OnRefreshCompleted);
                    UpdateRefreshDateTime();
                    timeToRefresh = TimeSpanToRefresh;
                }

                _viewModel.TimeToRefresh = timeToRefresh.ToDaysPrettyString(_localizationData.GetTimerContainer());
                yield return new WaitForSeconds(1);
            }
        }

        public void PurchaseCard(ShopCardSlotModel slotModel)
        {
            // Ingame currency is compared with the slot price, e.g. 100 against 120 gives canBuy
            // false; the confirmation box receives this flag together with BankScreen.ShowAtMoney.
            var isShopTutorial = !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost);
            var canBuy = _sharedLogicCore.Context.MoneyModule.Ingame >= slotModel.ShopCardSlotContext.Price;

            if (isShopTutorial)
            {
                // During the purchase tutorial the price highlight is turned off while the box is
                // open; the two other callbacks below turn it back on if no purchase is confirmed.
                slotModel.ShopCardSlotContext.IsPriceHighlighted = false;
                MessageBoxScreen.ShowPurchaseConform(canBuy, () =>
                {
                    PerformPurchase(slotModel);
                }, () => { slotModel.ShopCardSlotContext.IsPriceHighlighted = true; }, BankScreen.ShowAtMoney, null, () => { slotModel.ShopCardSlotContext.IsPriceHighlighted = true; });
                return;
            }

            MessageBoxScreen.ShowPurchaseConform(canBuy, () => { PerformPurchase(slotModel); }, null, BankScreen.ShowAtMoney);
        }

        private void PerformPurchase(ShopCardSlotModel slotModel)
        {
            // After issuing the purchase command, the slot is marked bought locally rather than
            // rebuilt from a refresh.
            _commandProcessor.ExecuteCommand(new CommandPurchaseShopCard { SlotId = slotModel.Index });

            slotModel.ShopCardSlotContext.CanPurchase = false;
            slotModel.ShopCardSlotContext.IsPurchased = true;
            slotModel.ShopCardSlotContext.ShowPurchaseButton = false;

            // A purchase completes the buy-card tutorial step, but only after the
            // check-shop-after-fight step and only once.
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.CheckedShopAfterFight) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost))
            {
                slotModel.ShopCardSlotContext.IsPriceHighlighted = false;
                _commandProcessor.ExecuteCommand(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost });
            }

            // Resyncs CanPurchase on every slot from its locked state.
            UpdateCanPurchase();

            _fencingNotificationManager.ShowNotifications();
            slotModel.CardModel.UpdateCardProgress();

            _fencingStats.LogPurchaseCard(slotModel.ShopCardSlotContext.Price);
        }

        public void ShowInfoPopup(ShopCardSlotModel slotModel)
        {
            // The popup shows how many copies the player owns, not the slot's quantity: a fresh
            // Card is built from the owned card state, with 0 when the player has none.
            var itemCardId = slotModel.Card.Item.ItemCardState.Id;
            var itemCardState = _sharedLogicCore.Context.ItemCardModule.GetCardStateById(slotModel.Card.Item.ItemCardState.Id);
            var itemCardQuantity = 0;
            if (itemCardState != null)
                itemCardQuantity = itemCardState.Quantity;

            var card = new Card(_sharedLogicCore, itemCardId, itemCardQuantity);
            var selectedCardModel = new SelectedCardModel(card);
            _detailedCardInfoPopup.Show(selectedCardModel.Context);
        }

        private void UpdateCanPurchase()
        {
            foreach (var slot in _slotModels)
            {
                slot.UpdateCanPurchase();
            }
        }

        [BindableMethod]
        public void HideBlockInfo()
        {
            // Only acts while a hint timer is running; it hides the hint on the slot that showed
            // it and turns off the click catcher.
            if (_blockInfoEnumerator != null)
            {
                StopCoroutine(_blockInfoEnumerator);
                _blockInfoEnumerator = null;
                _blockInfoSlotModel.ShopCardSlotContext.ShowUnlockCityInfo = false;
                _BlockInfoClickRaycast.gameObject.SetActive(false);
            }
        }

        public void ShowBlockInfo(ShopCardSlotModel shopCardSlotModel)
        {
            // Any hint already showing is hidden first, so at most one slot displays it; passing
            // null only hides it.
            HideBlockInfo();

            if (shopCardSlotModel != null)
            {
                _blockInfoSlotModel = shopCardSlotModel;
                _blockInfoEnumerator = BlockInfoCor();
                StartCoroutine(_blockInfoEnumerator);
                _BlockInfoClickRaycast.gameObject.SetActive(true);
            }
        }

        public void OnPointerDownClick()
        {
            // A tap anywhere hides the hint, through the null path of ShowBlockInfo.
            ShowBlockInfo(null);
        }

        /// <summary>
        /// Shows the unlock hint on the stored slot, then hides it and the click catcher after
        /// PopupWaitTime seconds unless HideBlockInfo stops it sooner.
        /// </summary>
        IEnumerator BlockInfoCor()
        {
            _blockInfoSlotModel.ShopCardSlotContext.ShowUnlockCityInfo = true;
            yield return new UnityEngine.WaitForSeconds(PopupWaitTime);
            _blockInfoSlotModel.ShopCardSlotContext.ShowUnlockCityInfo = false;
            _BlockInfoClickRaycast.gameObject.SetActive(false);
        }

        private void CompleteShopMetaTutorial()
        {
            // Leaving the screen passes the buy-card tutorial step once the check-shop-after-fight
            // step is done, even if nothing was bought.
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.CheckedShopAfterFight) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost))
            {
                _commandProcessor.ExecuteCommand(new CommandSetNewPlayerMetaTutorialStepPassed { flag = MetaTutorialNewPlayersFlags.ExecutedShopBuyCardCost });
            }
        }
    }
}
