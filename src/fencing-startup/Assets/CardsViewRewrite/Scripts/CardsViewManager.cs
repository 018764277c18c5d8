/*
 * Drives a horizontally scrolling strip of cards. It spawns card views lazily, keeps one focused
 * card enlarged and selected in the shared collection, and keeps the scrollbar and the back and
 * forward buttons in step with that focus. A new collection arrives through
 * CustomizationScreen.SelectedItemSlotChanged; the old state is reset, views are prespawned, and
 * the collection's selected item is focused. After that, focus moves in three ways: through the
 * buttons or clicks on neighbouring cards (Move), by dragging the scrollbar past half a card step
 * (UpdateFocusCardPosition), or through WarpTo. Scroll positions come from CardsViewWidthConverter
 * and depend on the number of spawned views.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fencing.UI.Cards;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityDI;

namespace Fencing
{
    public class CardsViewManager : MonoBehaviour
    {
        private const int FirstCardIndex = 0;
        /// <summary>
        /// Marks that nothing is focused. Cards and ResetAll also store this value as the count
        /// when there is no collection.
        /// </summary>
        private const int NoCardsIndex = -1;

        [Header("Dependencies")]
        [SerializeField] private CustomizationScreen _customizationScreen;
        [SerializeField] private SimpleCollectionSpawner _spawner;
        [SerializeField] private CardsViewWidthConverter _cardsViewWidthConverter;

        [Header("Card Settings")]
        [SerializeField] private Vector3 _selectedCardScale = new Vector3(1.5f, 1.5f, 1);
        
        [Header("UI Controls")]
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Button _backButton;
        [SerializeField] private Button _forwardButton;        

        [Header("Animation")]
        [SerializeField] private float _scrollAnimDuration = 0.3f;
        [SerializeField] private float _selectCardAnimDuration = 0.4f;
        [SerializeField] private float _deselectCardAnimDuration = 0.4f;

        /// <summary>
        /// The initial values match an empty strip: no focus, and the view starts at the first
        /// card.
        /// </summary>
        private int _focusCardIndex = NoCardsIndex;
        private bool _isFirstCard = true;
        private bool _isLastCard;
        
        private UiData.Collection<SelectedCardContext> _cards;
        private List<CardBehaviour> _cardsBehaviour;
        private CardBehaviour _focusCard;
        private Scrollbar _scrollbar;
        private Tweener _sctollTweener;

        private int _cardsCount;
        private int _cardsSpawned;
        /// <summary>
        /// Scrollbar value at which the focused card sits; drag distances are measured from here.
        /// </summary>
        private float _cardScrollPosition;
        /// <summary>
        /// Half the scrollbar distance to card index 1, which is half a card step. Dragging further
        /// than this from _cardScrollPosition moves focus. For example, if card 1 sits at 0.2, the
        /// threshold is 0.1.
        /// </summary>
        private float _cardSeparatorPosition;
        /// <summary>
        /// True while a button- or click-driven tween runs, so the scrollbar callbacks that the
        /// tween triggers do not shift focus again. It is cleared when the tween completes.
        /// </summary>
        private bool _isMovementByButtons;

        public int FocusCardIndex
        {
            get { return _focusCardIndex; }
            // Setting the index also updates the edge flags, and through them the button states.
            // With 5 cards, index 0 disables back and index 4 disables forward (4 > 5 - 2). With
            // index -1 and count -1, both buttons are disabled.
            set
            {
                _focusCardIndex = value;
                IsFirstCard = value < 1;
                IsLastCard = value > _cardsCount - 2;
            }
        }

        public bool IsFirstCard
        {
            get { return _isFirstCard; }
            set
            {
                _isFirstCard = value;
                _backButton.interactable = !value;
            }
        }

        public bool IsLastCard
        {
            get { return _isLastCard; }
            set
            {
                _isLastCard = value;
                _forwardButton.interactable = !value;
            }
        }

        protected UiData.Collection<SelectedCardContext> Cards
        {
            get { return _cards; }
            set
            {
                _cards = value;
                // A null collection stores -1 as the count, which FocusCardIndex treats as an
                // empty strip.
                _cardsCount = value?.Count ?? NoCardsIndex;
            }
        }
        
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            _scrollbar = _scrollRect.horizontalScrollbar;
            _cardsBehaviour = new List<CardBehaviour>();

            // The event is reached through the type, so it is static. The removal in OnDestroy is
            // what stops a destroyed manager from still receiving it.
            CustomizationScreen.SelectedItemSlotChanged += CollectionChanged;
            // Every scrollbar change goes to UpdateFocusCardPosition, including the changes made
            // by the scroll tween.
            _scrollbar.onValueChanged.AddListener(UpdateFocusCardPosition);
        }

        private void OnDestroy()
        {
            CustomizationScreen.SelectedItemSlotChanged -= CollectionChanged;
            _scrollbar.onValueChanged.RemoveListener(UpdateFocusCardPosition);            
        }

        private void CollectionChanged(UiData.Collection<SelectedCardContext> cards)
        {
            // Teardown runs only when a previous collection was shown with a focused card, because
            // ResetAll dereferences both.
            if (!ReferenceEquals(_cards, null) && _focusCard != null) ResetAll();
            
            Cards = cards;

            _spawner.Initialize(Cards);
            // This fills _cardsBehaviour from the spawner's prespawned views; GetCardPosition
            // counts those views.
            InitializeCardsBehaviour();
            RecalculateContentWidth();

            // An empty collection leaves focus at -1, and nothing is then selected or scrolled.
            FocusCardIndex = _cardsCount > 0 ? _cards.SelectedIndex : NoCardsIndex;
            if (FocusCardIndex == NoCardsIndex) return;
            
            // A view must exist for the focused index before _cardsBehaviour is indexed below.
            SpawnCardsTo(FocusCardIndex);            
            
            _cards?.SelectItem(FocusCardIndex);
            
            _focusCard = _cardsBehaviour[FocusCardIndex];

            SelectCard(FocusCardIndex);
            ScrollTo(FocusCardIndex);
        }

        /// <summary>
        /// Undoes the current selection and view state: it deselects the selected context and the
        /// focused view, removes click listeners, forgets the views, sets count and focus to -1 and
        /// zeroes the scroll positions.
        /// </summary>
        private void ResetAll()
        {
            _cards.SelectedItem.Selected = false;
            _focusCard.Deselect();
            
            ResetCards();

            _cardsBehaviour.Clear();

            // Count is set first, so the FocusCardIndex setter sees -1 for both values and
            // disables both buttons.
            FocusCardIndex = _cardsCount = NoCardsIndex;

            _scrollbar.value = 0;
            _cardScrollPosition = _cardSeparatorPosition = 0;

            _focusCard = null;
        }

        private void InitializeCardsBehaviour()
        {
            List<CardBehaviour> spawnedObjects = _spawner.Prespawn<CardBehaviour>();
            foreach (CardBehaviour card in spawnedObjects)
            {
                _cardsBehaviour.Add(card);
                card.Deselect();
            }
            
            AddClickListeners();            

            // Recomputed after prespawning, because card positions depend on the number of views.
            _cardSeparatorPosition = GetCardPosition(1) / 2;
        }

        private void RecalculateContentWidth()
        {
            _cardsViewWidthConverter.CalculateWidth();
        }

        private void ResetCards()
        {
            foreach (CardBehaviour c in _cardsBehaviour)
            {
                c.RemoveClickListeners();                
            }
        }

        private void AddClickListeners()
        {
            for (int i = 0; i < _cardsBehaviour.Count; i++)
            {
                // The loop variable is copied so that each listener keeps its own index.
                int cardIndex = i;
                _cardsBehaviour[i].AddClickListener(() => CardClick(cardIndex));
            }
        }

        /// <summary>
        /// Clicking a card left of focus steps back by one and clicking a card right of focus steps
        /// forward by one, not straight to the clicked card. Clicking the focused card opens the
        /// detail popup.
        /// </summary>
        public void CardClick(int cardIndex)
        {
            if (cardIndex < _focusCardIndex)
                MoveBack();
            else if (cardIndex > _focusCardIndex) 
                MoveForward();
            else _customizationScreen.ShowDetailedCardPopup();
        }

        /// <summary>
        /// Moves focus by one card when the bar passes half a step beyond the focused card's
        /// position. For example, with focus at 0.4 and a threshold of 0.1, a value below 0.3
        /// focuses the previous card and a value above 0.5 focuses the next one. Only one step is
        /// taken per call, so a fast drag advances over several callbacks.
        /// </summary>
        private void UpdateFocusCardPosition(float scrollBarPosition)
        {
            // Ignored during button tweens so the tween's own updates do not step focus, and
            // ignored before any collection is set.
            if (_isMovementByButtons || _cards == null) return;

            if (!IsFirstCard && scrollBarPosition < _cardScrollPosition - _cardSeparatorPosition)
            {
                int cardIndex = --FocusCardIndex;
                ManualScroll(cardIndex);
                return;
            }

            if (!IsLastCard && scrollBarPosition > _cardScrollPosition + _cardSeparatorPosition)
            {
                int cardIndex = ++FocusCardIndex;
                ManualScroll(cardIndex);
            }
        }

        /// <summary>
        /// Updates the reference position without tweening, so the bar keeps following the drag;
        /// snapping happens in EndManualScrolling.
        /// </summary>
        private void ManualScroll(int cardIndex)
        {
            _cardScrollPosition = GetCardPosition(cardIndex);
            SelectCard(FocusCardIndex);
        }

        /// <summary>
        /// Tweens the bar to the focused card's position; this is skipped when there are fewer than
        /// two cards.
        /// </summary>
        public void EndManualScrolling()
        {
            if (_cardsCount > 1) ScrollTo(FocusCardIndex);
        }

        public void MoveBack()
        {
            if (_isFirstCard) return;

            int cardIndex = --FocusCardIndex;
            Move(cardIndex);
        }

        public void MoveForward()
        {
            if (_isLastCard) return;

            int cardIndex = ++FocusCardIndex;            
            Move(cardIndex);
        }

        /// <summary>
        /// Jumps to any index rather than stepping. View 0 becomes the card whose deselect
        /// animation SelectCard plays, then the new index is selected and scrolled to. This needs
        /// at least one spawned view.
        /// </summary>
        public void WarpTo(int newCardIndex)
        {
            _focusCard = _cardsBehaviour[0];
            SelectCard(newCardIndex);
            ScrollTo(newCardIndex);
        }

        private void Move(int newCardIndex)
        {
            // Set before the tween starts so that scrollbar callbacks during it are ignored;
            // ScrollTo's OnComplete clears it.
            _isMovementByButtons = true;
            SelectCard(newCardIndex);
            ScrollTo(newCardIndex);
        }        

        /// <summary>
        /// Spawns views up to one past the new card, so the next card exists and can be clicked. It
        /// then deselects the previous item and view, selects the new index in the collection,
        /// recalculates its stats and enlarges its view. Finally it asks the customization screen
        /// to try the card on.
        /// </summary>
        private void SelectCard(int newCardIndex)
        {
            SpawnCardsTo(newCardIndex + 1);
            
            if (_cards.SelectedItem != null)
            {
                _focusCard.DeselectAnim(_deselectCardAnimDuration);
                _cards.SelectedItem.Selected = false;
            }

            // SelectItem is called only when the collection's selected index differs from
            // FocusCardIndex.
            if (_cards.SelectedIndex != FocusCardIndex) _cards.SelectItem(newCardIndex);
            
            SelectedCardContext selectedContext = _cards.SelectedItem;
            selectedContext.SelectedCardModel.RecalculateStats();
            selectedContext.Selected = true;

            _focusCard = _cardsBehaviour[newCardIndex];
            _focusCard.Select(_selectedCardScale, _selectCardAnimDuration);

            _customizationScreen.TryOnSelectedCard();
        }

        private void SpawnCardsTo(int newCardIndex)
        {
            // Spawns one view at a time until index newCardIndex exists or the spawner is full.
            // For example, with 3 views and newCardIndex 5, this spawns indices 3, 4 and 5.
            for (int i = _cardsBehaviour.Count; i <= newCardIndex && !_spawner.IsFull; ++i)
                SpawnNextCard();
        }

        private void SpawnNextCard()
        {
            CardBehaviour card = _spawner.SpawnNext<CardBehaviour>();
            _cardsBehaviour.Add(card);
            
            int cardIndex = _cardsBehaviour.Count - 1;            
            card.Deselect();

            card.AddClickListener(() => CardClick(cardIndex));
            // GetCardPosition depends on the view count, so the threshold is recomputed after each
            // spawn.
            _cardSeparatorPosition = GetCardPosition(1) / 2;
        }

        private void ScrollTo(int cardIndex)
        {
            _cardScrollPosition = GetCardPosition(cardIndex);
            
            // Any running scroll tween is killed first, so only one tween writes the bar at a
            // time.
            _sctollTweener?.Kill();
            _sctollTweener = DOTween.To(() => _scrollbar.value,
                    (scrollPos) => _scrollbar.value = scrollPos,
                    _cardScrollPosition, _scrollAnimDuration)
                .OnComplete(() => _isMovementByButtons = false)
                .SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Scrollbar value for a card index, given the current number of spawned views.
        /// </summary>
        private float GetCardPosition(int cardIndex)
        {
            return _cardsViewWidthConverter.GetWidth(cardIndex, _cardsBehaviour.Count);
        }
    }
}
