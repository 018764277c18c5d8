/*
 * Post-battle reward screen. ShowCards sets which buttons are visible from a state value and
 * tutorial progress, sorts the cards and wraps each one in a RewardCardModel, then decides whether
 * any item card beats what is equipped and starts the show animation. When
 * CardRewardScreenContext.Animated turns false, the buttons appear and playback speed returns to
 * normal. A mouse press during the animation speeds it up. The Equipment and Continue buttons both
 * hide the screen, run the stored completion callback and finish the battle, in different orders.
 */
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using PestelLib.UI;
using PestelLib.SharedLogic.Entity;
using PestelLib.SharedLogic;
using PestelLib.SharedLogicClient;
using PestelLib.SharedLogic.Utils;

namespace Fencing
{
    class CardRewardScreen : MonoBehaviour, IScreen
    {
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private Gui _gui;
        [Dependency] private CommandProcessor _commandProcessor;
        [Dependency] private GameBBMediator _gameBbMediator;
        [Dependency] private IFencingStats _fencingStats;

        /// <summary>
        /// True only after the player leaves through the Equipment button. OnContinue and the next
        /// OnBattlePrepare clear it again.
        /// </summary>
        public bool TransitionEquipment { get; private set; }

        public bool IsEquipmentVisible
        {
            get { return _viewModel.IsEquipmentVisible; }
            set { _viewModel.IsEquipmentVisible = value; }
        }

        public bool IsContinueVisible
        {
            get { return _viewModel.isContinueVisible; }
            set { _viewModel.isContinueVisible = value; }
        }

        private CardRewardScreenContext _viewModel;
        private Action _onComplete;

        /// <summary>
        /// Time scale applied while the player holds the animation sped up with a click, set in the
        /// inspector. DefTimeScale restores normal speed.
        /// </summary>
        [SerializeField] private float _maxTimeScale;
        private const float DefTimeScale = 1f;

        protected void Awake()
        {
            ContainerHolder.Container.BuildUp(GetType(), this);
            _viewModel = new CardRewardScreenContext(this);
            GetComponent<UiData.UIRootContext>().SetContext(_viewModel);

            // These subscriptions are removed in OnDestroy, so the mediator does not keep calling
            // handlers on a destroyed screen.
            _viewModel.AnimatedProperty.OnChange += OnAnimationChange;
            _gameBbMediator.OnBattlePrepare += OnBattlePrepare;

            TransitionEquipment = false;

            ResetTimeScale();
        }

        private void OnBattlePrepare()
        {
            TransitionEquipment = false;
        }

        private void ResetTimeScale()
        {
            _viewModel.TimeScale = DefTimeScale;
        }

        /// <summary>
        /// Only a change to false counts as the end of the animation. The false-then-true pulse in
        /// PlayCardShowAnimation also fires this handler on its false step, which only shows the
        /// buttons and resets the speed before the new animation begins.
        /// </summary>
        private void OnAnimationChange()
        {
            if (!_viewModel.Animated)
            {
                OnAnimationEnd();
            }
        }

        private void OnAnimationEnd()
        {
            _viewModel.isButtonsVisible = true;
            ResetTimeScale();
        }

        public void Update()
        {
            // Clicks count only while a card animation is running. Once OnAnimationEnd resets the
            // scale, further clicks do nothing.
            if (Input.GetMouseButtonDown(0) && _viewModel.Animated)
            {
                _viewModel.TimeScale = _maxTimeScale;
            }
        }

        /// <summary>
        /// The state sets the baseline visibility: both Equipment and Continue by default, or only
        /// one of them. A state outside these three cases leaves the previous values in place.
        /// </summary>
        public void ShowCards(List<Card> cards, Action onComplete,
            S.RewardScreenState state = S.RewardScreenState.EquipmentAnd2Buttons)
        {
            switch (state)
            {
                case S.RewardScreenState.EquipmentAnd2Buttons:
                    IsEquipmentVisible = true;
                    IsContinueVisible = true;
                    break;
                case S.RewardScreenState.OnlyContinue:
                    IsEquipmentVisible = false;
                    IsContinueVisible = true;
                    break;
                case S.RewardScreenState.OnlyEquipment:
                    IsEquipmentVisible = true;
                    IsContinueVisible = false;
                    break;
            }

            // This runs after the switch on purpose. For a first-time player,
            // NewPlayerMetaTutorialStart may hide Equipment and always rewrites Continue
            // visibility, overriding the state.
            TryToStartMetaTutorial();

            ResetTimeScale();
            _viewModel.Cards.Clear();
            // List.Sort works in place, so the caller's list is reordered too. Cards with a lower
            // CardUtils.GetSortPriority come first.
            cards.Sort((Card card, Card card1) =>
                CardUtils.GetSortPriority(card) - CardUtils.GetSortPriority(card1));

            // The flag is reset for each call. It only moves to true inside the loop and, once
            // true, no later card is checked.
            _viewModel.HasBetterEquipment = false;

            foreach (var card in cards)
            {
                var newRewardCardModel = new RewardCardModel(card);

                // Only item cards are compared, and only while no better one has been found. For
                // example, a reward card at power 3 against an equipped card of the same type at
                // power 2 sets the flag. At equal power it stays false and the next item card is
                // checked.
                if (!_viewModel.HasBetterEquipment && card.Item != null)
                {
                    var cardState = _sharedLogicCore.Context.ItemCardModule.GetCardStateById(card.Item.ItemCardDef.Id);
                    var cardLvl = (int) _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory
                        .GetContainer(cardState).Power;

                    var equippedSkin = _sharedLogicCore.Context.ItemCardModule.GetEquippedCardIdByType(card.Item
                        .ItemCardDef.Type);

                    if (equippedSkin != null)
                    {
                        var equippedCardState =
                            CardUtils.GetCardState(equippedSkin,
                                _sharedLogicCore.Context.ItemCardModule.OwnedCards, _sharedLogicCore);
                        var equippedSkinLvl = (int) _sharedLogicCore.Context.CardEffectsModule.CardEffectsFactory
                            .GetContainer(equippedCardState).Power;

                        _viewModel.HasBetterEquipment = cardLvl > equippedSkinLvl;
                    }
                    else
                    {
                        // If nothing of that type is equipped, any item card of that type counts
                        // as better.
                        _viewModel.HasBetterEquipment = true;
                    }
                }


                _viewModel.Cards.Add(newRewardCardModel.ViewModel);
            }

            // The animation starts only after every card context has been added, so it plays over
            // the full sorted list.
            _viewModel.PlayCardShowAnimation();

            // The callback is stored here and run by OnEquipment or OnContinue.
            _onComplete = onComplete;
        }

        [BindableMethod]
        public void OnEquipment()
        {
            // In this method the battle is finished and the customization screen shown before this
            // screen hides and the callback runs. The transition is then logged as coming from the
            // reward screen.
            TransitionEquipment = true;
            _gameBbMediator.FinishBattle();
            _gui.Show<CustomizationScreen>(GuiScreenType.Fullscreen);
            _gui.Hide<CardRewardScreen>();
            _onComplete?.Invoke();
            _fencingStats.LogTransitionInEquipment(Transition.OfReward);
        }

        [BindableMethod]
        public void OnContinue()
        {
            // Continue hides the screen and runs the callback before finishing the battle, which
            // is the reverse of the Equipment order.
            TransitionEquipment = false;
            _gui.Hide<CardRewardScreen>();
            _onComplete?.Invoke();
            _gameBbMediator.FinishBattle();
        }

        #region GuiScreen implementation

        /// <summary>
        /// Every known screen event is accepted and ignored. Only a value outside the enum throws.
        /// </summary>
        public void OnScreenEvent(ScreenEvent evt)
        {
            switch (evt)
            {
                case ScreenEvent.BackButton:
                    break;
                case ScreenEvent.Pause:
                    break;
                case ScreenEvent.Resume:
                    break;
                case ScreenEvent.Hide:
                    break;
                case ScreenEvent.Show:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("evt", evt, null);
            }
        }

        #endregion

        /// <summary>
        /// Only the FIRST_TIME state starts the meta tutorial. Passed and any other state leave
        /// visibility as ShowCards set it.
        /// </summary>
        public void TryToStartMetaTutorial()
        {
            switch (_sharedLogicCore.Context.TutorialModule.ConcentrationTutorialState)
            {
                case S.ConcentrationTutorialPassedState.Passed:
                    break;
                case S.ConcentrationTutorialPassedState.FIRST_TIME:
                    NewPlayerMetaTutorialStart();
                    break;
            }
        }

        private void OnDestroy()
        {
            _viewModel.AnimatedProperty.OnChange -= OnAnimationChange;
            _gameBbMediator.OnBattlePrepare -= OnBattlePrepare;
        }

        public void NewPlayerMetaTutorialStart()
        {
            // Once the reward-start step is passed, the Equipment button stays hidden for the rest
            // of this tutorial check.
            if (_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags
                    .TUTORIAL_METAGAME_REWARD_START))
            {
                IsEquipmentVisible = false;
            }

            // The && operators bind before ||. Continue is hidden while either step pair is half
            // done: the open-reward step is passed but its passed-confirmation flag is not, or the
            // exp-back step is passed but its confirmation flag is not. In every other case
            // Continue is forced visible.
            if (
                _sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags
                    .TUTORIAL_METAGAME_REWARD_SHOW_OPEN) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags
                    .TUTORIAL_METAGAME_REWARD_SHOW_OPEN_PASSED) || _sharedLogicCore.Context.TutorialModule
                    .IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags.TUTORIAL_METAGAME_EXP_BACK) &&
                !_sharedLogicCore.Context.TutorialModule.IsMetaTutorialStepPassed(S.MetaTutorialNewPlayersFlags
                    .TUTORIAL_METAGAME_EXP_BACK_PASSESED)
            )
            {
                _viewModel.isContinueVisible = false;
            }
            else
            {
                _viewModel.isContinueVisible = true;
            }
        }
    }
}
