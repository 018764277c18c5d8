/*
 * Shows the player's owned item cards grouped into one slot per card type, lets the player select,
 * preview and equip them, and displays the power and bonuses that result. On each Show it rebuilds
 * the slot view model from the shared-logic item card module, marks the equipped cards, reselects
 * the slot saved on the last Hide (or the first slot with cards), and then runs tutorial prompts.
 * Slot selection changes arrive through the view model's OnSelectionChange and go to
 * OnSelectedItemSlotChanged. That handler restores the previous slot's preview, marks the new slot
 * as seen and selects its equipped card. Equipping sends a command through the command processor
 * and then rereads card effects from the module. Leaving the screen is finished in Update once the
 * hide animation completes.
 */
using System.Collections.Generic;
using System.Linq;
using CameraTools;
using DarkTonic.MasterAudio;
using Fencing.Popups;
using Fencing.UI.Cards;
using Newtonsoft.Json;
using PestelLib.ServerShared;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic.Modules;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UI.Sources;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using S;
using PestelLib.SharedLogic.Utils;
using UiData;

namespace Fencing
{
    public class CustomizationScreen : AnimatedGuiScreen, IScreen, IReturnable
    {
        /// <summary>
        /// EquipSelectedCard plays this sound before it checks for a selected card, so it also
        /// plays when nothing is selected.
        /// </summary>
        private const string CustomizationEquipSoundName = "CustomizationEquip";

        [Dependency] private SharedLogicCore _sharedLogic;
        [Dependency] private Gui _gui;
        [Dependency] private SportsmenRoom _sportsmenRoom;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency("Player")] private SportsmanConstructor _playerConstructor;
        [Dependency("Player")] private Player _player;
        [Dependency] private IFencingStats _fencingStats;

        /// <summary>
        /// Raised by OnSelectedItemSlotChanged with the newly selected slot's card list, after that
        /// list has been sorted and its equipped card selected.
        /// </summary>
        public static event System.Action<Collection<SelectedCardContext>> SelectedItemSlotChanged;

        /// <summary>
        /// This is only a prefab: Awake instantiates a copy into _cardInfoPopup, and all later show
        /// and hide calls go to that copy.
        /// </summary>
        [SerializeField]
        private DetailedCardInfoPopup _detailedCardInfoPopup = null;

        [SerializeField]
        private ClickRaycastPopup _clickRaycastPopup = null;

        [SerializeField]
        private CardsViewManager _cardsViewManager = null;

        private TutorialModule _tutorialModule;

        private CustomizationContext _viewModel;

        private WeaponPreviewSlot _preview;

        private WeaponChanger _weaponChanger;

        //all cards of player
        private List<Card> _cards;
        /// <summary>
        /// Awake binds this to the main canvas's GraphicRaycaster and passes it to both popups.
        /// </summary>
        private CanvasRaycaster _canvasRaycaster;
        private DetailedCardInfoPopup _cardInfoPopup;
        /// <summary>
        /// The slot type to restore when the screen is shown. Awake sets it to Body, and the Hide
        /// event overwrites it by casting the selected slot index to ItemCardType. That relies on
        /// the slot list order matching the enum's numeric values.
        /// </summary>
        private S.ItemCardType _lastSelectedEquipmentType;

        /// <summary>
        /// Reading this property has a side effect. While the new-player tutorial is between two
        /// specific steps, it shows that step's message and returns false, which blocks GoBack. In
        /// every other state it returns true.
        /// </summary>
        private bool IsMetaTutorialBackButtonCanGo
        {
            get
            {
                if (_tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed)
                {
                    if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_TRAINING_SPLIT_SECTIONS) &&
                            !_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_INSIDE_EQ))
                    {
                        MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["stage_1_city1_5"]);
                        return false;
                    }
                    if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_SECOND_MATCH) &&
                            !_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_BONUS_SET))
                    {
                        MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["stage_1_city1_12"]);
                        return false;
                    }
                }
                return true;
            }
        }

        private void Awake()
        {
            _lastSelectedEquipmentType = ItemCardType.Body;

            // Fills the [Dependency] fields, so it must run before any of them is used below.
            ContainerHolder.Container.BuildUp(this);

            _tutorialModule = _sharedLogic.Context.TutorialModule;

            _canvasRaycaster = GetComponent<CanvasRaycaster>();
            _canvasRaycaster.BaseInitialize(_gui.MainCanvas.GetComponent<GraphicRaycaster>());

            _cardInfoPopup = Instantiate(_detailedCardInfoPopup, transform, false);
            _cardInfoPopup.BaseInitialize(_canvasRaycaster);
            // The popup stays hidden until ShowDetailedCardPopup opens it.
            _cardInfoPopup.gameObject.SetActive(false);

            _clickRaycastPopup.BaseInitialize(_canvasRaycaster);

            _viewModel = new CustomizationContext(this);
            GetComponent<UIRootContext>().SetContext(_viewModel);
            // The handler is removed again in OnDestroy.
            _viewModel.Slots.OnSelectionChange += OnSelectedItemSlotChanged;
        }

        private void OnDestroy()
        {
            _viewModel.Slots.OnSelectionChange -= OnSelectedItemSlotChanged;
        }

        /// <summary>
        /// Polls the hide-animation flag. Once the flag is set, it is cleared first, so navigation
        /// happens only once per hide. The screen then opens NextScreenType if one is set;
        /// otherwise it goes back, or opens the main menu when there is no history to go back to.
        /// </summary>
        protected override void Update()
        {
            if (!HideAnimationCompleted)
            {
                return;
            }
            HideAnimationCompleted = false;
            if (null == NextScreenType)
            {
                if(false == Gui.CanGoBack)
                {
                    _gui.Show<MainMenuScreen>(GuiScreenType.DEFAULT);
                }
                else
                {
                    Gui.GoBack();
                }
            }
            else
            {
                Gui.Show(NextScreenType, GuiScreenType.DEFAULT);
            }
            // Clearing this means the next hide defaults to going back unless a target screen is
            // set again.
            NextScreenType = null;
        }

        public void OnScreenEvent(ScreenEvent screenEvent)
        {
            switch (screenEvent)
            {
                case ScreenEvent.Show:
                    OnShowScreen();
                    break;
                case ScreenEvent.Shown:
                    _player.Customization.UpdateView();
                    break;
                case ScreenEvent.Hide:
                    _player.Customization.UpdateView();
                    // Saved here so that OnShowScreen can reopen the same slot the next time the
                    // screen is shown.
                    _lastSelectedEquipmentType = (S.ItemCardType)_viewModel.Slots.SelectedIndex;
                    break;
            }
        }

        /// <summary>
        /// The slots must be built before TrySelectCardSlot reads them. The tutorial runs last, so
        /// its own selection of the Body slot can override the restored one.
        /// </summary>
        private void OnShowScreen()
        {
            _sportsmenRoom.TogglePlayerPreviewEnabled(true);
            InitializeItemCardSlots();
            if (false == TrySelectCardSlot(_lastSelectedEquipmentType))
            {
                SelectAnySlotWithItems();
            }
            MetaTutorialOnScreenShown();
        }

        private void InitializeItemCardSlots()
        {
            // Clearing first keeps repeated shows from adding a second copy of every slot.
            _viewModel.Slots.Clear();
            var ownedCards = _sharedLogic.Context.ItemCardModule.OwnedCards;
            // _cards must be filled before CreateCardSlotsContext, because CreateCardSlotContext
            // filters this list.
            _cards = GetCards(ownedCards);
            CreateCardSlotsContext();
            InitializeEquippedCards();
            UpdatePlayerCharacteristics();
        }

        /// <summary>
        /// Converts saved card states into Card objects using each state's Id and Quantity. A state
        /// whose Id has no entry in ItemCardsById is skipped, so the result can be shorter than the
        /// input.
        /// </summary>
        private List<Card> GetCards(IEnumerable<ItemCardState> cardStates)
        {
            var itemCardById = _sharedLogic.Defs.ItemCardsById;
            var cards = new List<Card>();
            foreach (var cardState in cardStates)
            {
                ItemCardDef itemCardDef;
                if (false == itemCardById.TryGetValue(cardState.Id, out itemCardDef))
                    continue;

                var card = new Card(_sharedLogic, itemCardDef.Id, cardState.Quantity);
                cards.Add(card);
            }
            return cards;
        }

        /// <summary>
        /// Adds one slot per slot state, in the module's order. TrySelectCardSlot and the Hide
        /// handler treat that order as indexed by ItemCardType.
        /// </summary>
        private void CreateCardSlotsContext()
        {
            var slotStates = _sharedLogic.Context.ItemCardModule.SlotStates;
            foreach (var slotState in slotStates)
            {
                var slot = CreateCardSlotContext(slotState.Type);
                ApplySlotState(slot, slotState);
                _viewModel.Slots.Add(slot);
            }
        }

        private void ApplySlotState(ItemCardSlotContext slot, SlotState slotState)
        {
            // IsNew is the only field copied from the slot state; the slot's type is already set
            // by CreateCardSlotContext.
            slot.IsNew = slotState.IsNew;
        }

        private ItemCardSlotContext CreateCardSlotContext(ItemCardType cardType)
        {
            var slotContext = new ItemCardSlotContext(cardType);

            // Each card is placed only in the slot whose type matches its definition's Type.
            var cardsByType = _cards.Where(card => card.Item.ItemCardDef.Type == cardType).ToList();
            foreach (var card in cardsByType)
            {
                var cardModel = new SelectedCardModel(card);
                slotContext.Cards.Add(cardModel.Context);
            }
            return slotContext;
        }

        /// <summary>
        /// For each equipped card, this looks up the slot whose CardType matches the card's type,
        /// so every equipped card's type needs a slot. If the player owns a card context with the
        /// same Id, that context is marked as equipped. Otherwise the card's definition is
        /// registered as the default card for its slot.
        /// </summary>
        private void InitializeEquippedCards()
        {
            var equippedCards = _sharedLogic.Context.ItemCardModule.EquippedCards;
            foreach (var equippedCard in equippedCards)
            {
                var cardContexts = _viewModel.Slots.FirstOrDefault(slotContext => CardUtils.ItemCardTypeById(_sharedLogic, equippedCard.Id) ==
                        slotContext.CardType).Cards;
                var cardContext = cardContexts.FirstOrDefault(cardContext => equippedCard.Id == cardContext.SelectedCardModel.CardState.Id);
                if (object.ReferenceEquals(cardContext, null))
                {
                    var cardDef = GetCardDef(equippedCard);
                    _viewModel.EquippedCardInfo.AddDefaultCard(cardDef);
                }
                else
                {
                    _viewModel.EquippedCardInfo.EquipCard(cardContext);
                }
            }
        }

        /// <summary>
        /// Returns null when the Id has no definition, because TryGetValue leaves cardDef at its
        /// default.
        /// </summary>
        private ItemCardDef GetCardDef(ItemCardState card)
        {
            ItemCardDef cardDef;
            _sharedLogic.Defs.ItemCardsById.TryGetValue(card.Id, out cardDef);
            return cardDef;
        }

        /// <summary>
        /// Uses the enum's numeric value as the slot index. If that slot has no cards, it returns
        /// false and leaves the current selection unchanged.
        /// </summary>
        private bool TrySelectCardSlot(ItemCardType cardType)
        {
            int selectedIndex = (int)cardType;
            ItemCardSlotContext cardSlot = _viewModel.Slots.GetItem(selectedIndex);
            if (false == cardSlot.Cards.HasItems)
            {
                return false;
            }

            _viewModel.Slots.SelectItem(selectedIndex);
            return true;
        }

        /// <summary>
        /// Picks the first slot in list order that has cards. If every slot is empty, nothing is
        /// selected.
        /// </summary>
        private void SelectAnySlotWithItems()
        {
            var firstCardSlot = _viewModel.Slots.FirstOrDefault(context => context.Cards.HasItems);
            if (object.ReferenceEquals(firstCardSlot, null))
            {
                return;
            }
            int firstCardSlotIndex = _viewModel.Slots.IndexOf(firstCardSlot);
            _viewModel.Slots.SelectItem(firstCardSlotIndex);
        }

        [BindableMethod]
        public void GoBack()
        {
            // The detailed popup is closed even when the tutorial check below keeps the screen
            // open.
            if (_cardInfoPopup.IsShow)
            {
                _cardInfoPopup.Hide();
            }
            if (false == IsMetaTutorialBackButtonCanGo)
            {
                return;
            }
            OnCompleteHideAnimation();
        }

        [BindableMethod]
        public void GoToStyleScreen()
        {
            this.SwitchToScreen<StylesGroupsScreen>();
            _fencingStats.LogTransitionInStyle(Transition.OfEquipment);
        }

        [BindableMethod]
        public void GoToBankScreen()
        {
            // The flag is set before switching screens, so the bank screen can open on its cards
            // section.
            Gui.Get<BankScreen>().AfterShowingSwithToCards = true;
            this.SwitchToScreen<BankScreen>();
            _fencingStats.LogTransitionInShop(Transition.OfEquipment);
        }

        [BindableMethod]
        public void ShowDetailedCardPopup()
        {
            var selectedCardContext = _viewModel.GetSelectedCard;
            if (ReferenceEquals(selectedCardContext, null))
            {
                return;
            }

            // Shows the same context that the null check above tested.
            _cardInfoPopup.Show(_viewModel.GetSelectedCard);
        }

        /// <summary>
        /// Also clears the power highlight and unlocks the indicator locker.
        /// MetaTutorialOnScreenShown only re-highlights power while that locker is still locked, so
        /// after this call the highlight is not restored on later visits.
        /// </summary>
        [BindableMethod]
        public void ToggleDetailedPowerPanelVisible()
        {
            _viewModel.IsDetailedPowerPopupVisible = !_viewModel.IsDetailedPowerPopupVisible;
            _viewModel.IsPowerHighlighted = false;
            _commandProcessor.ExecuteCommand(new CommandUnlockLocker {LockerId = LockerIdEnum.customization_indicator_lock.ToString()});
        }

        [BindableMethod]
        public void ToggleQuestionPopupVisible()
        {
            _viewModel.IsQuestionPopupVisible = !_viewModel.IsQuestionPopupVisible;
        }

        /// <summary>
        /// Order matters here. The equip command updates the shared-logic state first, then the
        /// local view model is updated, and then UpdatePlayerCharacteristics rereads the effects
        /// that the command produced. The equip tutorial step runs last, after the new state is in
        /// place.
        /// </summary>
        [BindableMethod]
        public void EquipSelectedCard()
        {
            MasterAudio.PlaySound(CustomizationEquipSoundName);
            var selectedCardContext = _viewModel.GetSelectedCard;
            if (ReferenceEquals(selectedCardContext, null))
            {
                return;
            }

            var cardState = selectedCardContext.SelectedCardModel.CardState;

            _commandProcessor.ExecuteCommand(new CommandEquipCard
            {
                itemCardState = cardState
            });
            selectedCardContext.IsNew = false;
            _viewModel.EquippedCardInfo.EquipCard(selectedCardContext);
            // This check runs after the command, so it logs only when the card is not found in the
            // module's equipped list.
            if (false == _sharedLogic.Context.ItemCardModule.EquippedCards.Exists(x => x.Id == cardState.Id))
            {
                _fencingStats.LogChangeEquipment();
            }

            UpdatePlayerCharacteristics();
            MetaTutorialEquipCard();
        }

        /// <summary>
        /// Copies the shared-logic card effects into the view model. Energy, Attack and Protection
        /// are cast to int, which truncates any fraction. The SchoolBonuses lookup needs an entry
        /// for all five card types read here.
        /// </summary>
        private void UpdatePlayerCharacteristics()
        {
            var cardEffects = _sharedLogic.Context.ItemCardModule.CardEffects;
            _viewModel.PlayerFullPower = cardEffects.Power;
            _viewModel.EquippedCardInfo.UpdateSetBonusOnEquippedCards(cardEffects.SetItemsIds);
            _viewModel.MasteryBonusPercent = _sharedLogic.Context.ItemCardModule.Mastered;
            _viewModel.Energy  = (int)cardEffects.Energy;
            _viewModel.Attack  = (int)cardEffects.Attack;
            _viewModel.Protection = (int)cardEffects.Protection;
            _viewModel.HeadBonus = cardEffects.SchoolBonuses[S.ItemCardType.Helmet];
            _viewModel.BodyBonus = cardEffects.SchoolBonuses[S.ItemCardType.Body];
            _viewModel.LegsBonus = cardEffects.SchoolBonuses[S.ItemCardType.Legs];
            _viewModel.WeaponBonus = cardEffects.SchoolBonuses[S.ItemCardType.Weapon];
            _viewModel.BannerBonus = cardEffects.SchoolBonuses[S.ItemCardType.Banner];
            // Set bonus is shown only when set item ids exist and are not all default cards. For
            // example, ids ["a", "b"] with only "a" marked as default gives true.
            _viewModel.SetBonus = (cardEffects.SetItemsIds != null) && !IsDeafultEquipment(cardEffects.SetItemsIds);
        }

        /// <summary>
        /// Returns true only when at least one default card definition exists and every id in the
        /// list matches one of them. An empty id list therefore returns true as long as any default
        /// card exists.
        /// </summary>
        private bool IsDeafultEquipment(List<string> setItemIds)
        {
            var defaultCards = _sharedLogic.Defs.ItemCards.Where(card => card.IsDefault).ToList();
            if (defaultCards.Count <= 0)
            {
                return false;
            }
            foreach(var itemId in setItemIds)
            {
                if (false == defaultCards.Exists(x => x.Id == itemId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Changes only the character preview and sends no command. ResetPlayerView puts the
        /// equipped look back when the slot changes.
        /// </summary>
        public void TryOnSelectedCard()
        {
            var selectedCardContext = _viewModel.GetSelectedCard;
            if (ReferenceEquals(selectedCardContext, null))
            {
                return;
            }
            var cardDef = selectedCardContext.SelectedCardModel.CardDef;
            _player.Customization.EquipItemCard(cardDef);
        }

        /// <summary>
        /// First the previous slot is unhighlighted and its preview restored to the equipped card.
        /// Then the new slot is stored and highlighted, marked as seen, sorted and given its
        /// equipped selection, and finally listeners are notified. If no slot is selected, the
        /// method stops after restoring the old slot.
        /// </summary>
        private void OnSelectedItemSlotChanged()
        {
            var oldItemCardSlot = _viewModel.SelectedItemCardSlot;
            if(false == ReferenceEquals(oldItemCardSlot, null))
            {
                oldItemCardSlot.ToggleSelected();
                ResetPlayerView(oldItemCardSlot.CardType);
            }

            var newItemCardSlot = _viewModel.Slots.SelectedItem;
            if (ReferenceEquals(newItemCardSlot, null))
                return;
            _viewModel.SelectedItemCardSlot = newItemCardSlot;
            newItemCardSlot.ToggleSelected();
            UpdateSlotStateIfNeed(newItemCardSlot);

            // Sorting happens before the equipped card is selected, because
            // SelectEquipedItemInSlot finds the card's index in the sorted order.
            newItemCardSlot.Cards.Sort(new SelectedCardContextComparer());
            SelectEquipedItemInSlot(newItemCardSlot);
            if(null != SelectedItemSlotChanged)
            {
                SelectedItemSlotChanged(newItemCardSlot.Cards);
            }
        }

        /// <summary>
        /// Selects the equipped card of this slot's type within the slot's list. If that card is
        /// not among the slot's contexts, the current selection is left as it is.
        /// </summary>
        private void SelectEquipedItemInSlot(ItemCardSlotContext slotCards)
        {
            var card = _sharedLogic.Context.ItemCardModule.GetEquippedCardDefByType(slotCards.CardType);
            var equipedCard = slotCards.Cards.FirstOrDefault(context => card.Id == context.SelectedCardModel.CardDef.Id);
            if(null != equipedCard)
            {
                int equipedCardIndex = slotCards.Cards.IndexOf(equipedCard);
                slotCards.Cards.SelectedIndex = equipedCardIndex;
            }
        }

        /// <summary>
        /// Restores the preview for one card type to the equipped card's definition, or to the
        /// slot's default definition when no owned card is equipped there.
        /// </summary>
        private void ResetPlayerView(ItemCardType cardType)
        {
            var equippedCard = _viewModel.EquippedCardInfo.GetEquippedCard(cardType);
            if (object.ReferenceEquals(equippedCard, null))
            {
                var defaultCardDef = _viewModel.EquippedCardInfo.GetDefaultCard(cardType);
                _player.Customization.EquipItemCard(defaultCardDef);
                return;
            }

            var cardDef = equippedCard.SelectedCardModel.CardDef;
            _player.Customization.EquipItemCard(cardDef);
        }

        /// <summary>
        /// Persists the seen state only once: the local flag is cleared and a command is sent only
        /// while the slot is still marked new.
        /// </summary>
        private void UpdateSlotStateIfNeed(ItemCardSlotContext slot)
        {
            if (false == slot.IsNew)
                return;

            slot.IsNew = false;
            _commandProcessor.ExecuteCommand(new CommandChangeSlotState
            {
                slotState = new SlotState
                {
                    IsNew = false,
                    Type = slot.CardType
                }
            });
        }

        /// <summary>
        /// There are two tutorial branches. After the concentration tutorial has passed, new-player
        /// steps apply. Otherwise the old-player welcome-bonus step applies.
        /// </summary>
        private void MetaTutorialEquipCard()
        {
            if (_tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed)
            {
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_TRAINING_SPLIT_SECTIONS) &&
                        (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_INSIDE_EQ)))
                {
                    // The step flag is set right away, so IsMetaTutorialBackButtonCanGo stops
                    // blocking and this branch does not run again. The customization locker is
                    // unlocked only when the message is dismissed.
                    _commandProcessor.ExecuteCommand(new CommandSetNewPlayerMetaTutorialStepPassed
                    {
                        flag = MetaTutorialNewPlayersFlags.k_WAS_INSIDE_EQ
                    });
                    _viewModel.isPutOnButtonHighlighted = false;
                    _viewModel.IsPowerHighlighted = true;
                    MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["tutorial_equip"],
                        () =>
                    {
                        _commandProcessor.ExecuteCommand(
                            new CommandUnlockLocker {LockerId = LockerIdEnum.customizationlocker.ToString()});
                    });
                    _fencingStats.LogFirstEquipedByTutorial();
                }
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_SECOND_MATCH) &&
                        (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_BONUS_SET)))
                {
                    // Builds ItemCard objects from the equipped states to check whether they
                    // complete a set. The message appears only when IsSetCompleted returns a
                    // non-null result, and the bonus-set flag is set in the message's dismissal
                    // callback.
                    var cards = new List<ItemCard>();
                    var itemCards = _sharedLogic.Context.ItemCardModule.EquippedCards;
                    foreach (var itemCard in itemCards)
                    {
                        cards.Add(new ItemCard(_sharedLogic, itemCard.Id, itemCard.Quantity));
                    }
                    var setCompleted = _sharedLogic.Context.CardEffectsModule.IsSetCompleted(cards);
                    if (null != setCompleted)
                    {
                        MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["bonus_set_departure"],
                            () =>
                            {
                                _commandProcessor.ExecuteCommand(new CommandSetNewPlayerMetaTutorialStepPassed
                                {
                                    flag = MetaTutorialNewPlayersFlags.k_WAS_BONUS_SET
                                });
                            });
                        _fencingStats.LogBonusDeparture();
                    }
                }
            }
            else
            {
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.SHOULD_SHOW_STEP_4_WELCOME_BONUS_V2) &&
                        (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.WAS_STEP_4_WELCOME_BONUS_V2)))
                {
                    // The same old-player flag is set now and again when the message is dismissed.
                    // The highlight changes happen only on dismissal.
                    _commandProcessor.ExecuteCommand(new CommandSetOldPlayerMetaTutorialStepPassed()
                    {
                        flag = MetaTutorialOldPlayersFlags.WAS_STEP_4_WELCOME_BONUS_V2
                    });
                    MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["tutorial_old_players_4"], () =>
                    {
                        _viewModel.isPutOnButtonHighlighted = false;
                        _viewModel.IsPowerHighlighted = true;
                        _commandProcessor.ExecuteCommand(new CommandSetOldPlayerMetaTutorialStepPassed
                        {
                            flag = MetaTutorialOldPlayersFlags.WAS_STEP_4_WELCOME_BONUS_V2
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Runs on every Show, after the slot selection has been restored. Each branch checks
        /// flags, so messages appear only at their tutorial step.
        /// </summary>
        private void MetaTutorialOnScreenShown()
        {
            if (_tutorialModule.ConcentrationTutorialState == ConcentrationTutorialPassedState.Passed)
            {
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_TRAINING_SPLIT_SECTIONS) &&
                        (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_INSIDE_EQ)))
                {
                    // Forces the Body slot for this tutorial step, overriding the slot restored in
                    // OnShowScreen, if that slot has cards.
                    TrySelectCardSlot(ItemCardType.Body);
                    MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["stage_1_city1_4"],
                        () => { _viewModel.isPutOnButtonHighlighted = true; });
                    _fencingStats.LogFirstEquipedByTutorial();
                }
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_SECOND_MATCH) &&
                    (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_BONUS_SET)))
                {
                    MessageBoxScreen.ShowMessageEvent(_sharedLogic.Defs.MessageEventsById["stage_1_city1_11"],
                        () => {}, 0);
                    _fencingStats.LogEquipLightning();
                }
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_EQUIPMENT_FIRST_VISIT))
                {
                    // New players see the upgrade button only after their first equipment visit;
                    // players outside the new-player branch always see it.
                    _viewModel.IsUpgradeButtonShown = true;
                }
            }
            else
            {
                _viewModel.IsUpgradeButtonShown = true;
                if (_tutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.SHOULD_SHOW_STEP_4_WELCOME_BONUS_V2) &&
                        (false == _tutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.WAS_STEP_4_WELCOME_BONUS_V2)))
                {
                    MessageBoxScreen.ShowMessageEvent(SharedLogicCore.Defs.MessageEventsById["tutorial_old_players_2"],
                        () => { _viewModel.isPutOnButtonHighlighted = true; });
                }
            }

            // Power stays highlighted while the indicator locker is locked and either tutorial has
            // reached its equip step. ToggleDetailedPowerPanelVisible unlocks the locker, which
            // ends this.
            if (_sharedLogic.Context.LockerModule.IsLocked(LockerIdEnum.customization_indicator_lock.ToString()))
            {
                if (_sharedLogic.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags.k_WAS_INSIDE_EQ) ||
                        _sharedLogic.Context.TutorialModule.IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags.WAS_STEP_4_WELCOME_BONUS_V2))
                {
                    _viewModel.IsPowerHighlighted = true;
                }
            }
        }

        [BindableMethod]
        public void ToggleSchoolPopupVisible()
        {
            _viewModel.IsSchoolPopupVisible = !_viewModel.IsSchoolPopupVisible;
        }
    }
}
