/*
 * Queue step that animates the move from a just-completed campaign event to the newly unlocked
 * one. The constructor primes both event contexts so the target looks locked and the current event
 * looks open. Process blocks UI input, sets the tier scroll to its start value, sets a completion
 * code and tweens the scroll toward the target after a delay. Completion restores input, selects
 * the unlocked event, sends the animation-passed command, schedules the unlocked event's final
 * state two seconds later and advances the queue.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PestelLib.SharedLogicClient;
using PestelLib.UI;

namespace Fencing.ActionService
{
    public class NewLevelUnlockedAction : ActionBase
    {
        /// <summary>
        /// These are in seconds: the delay before the scroll tween, the delay before the unlocked
        /// event's final state is applied, and the length of the tween.
        /// </summary>
        private const float DelayTime = 2f;
        private const float UnlockContentDelayTime = 2f;
        private const float TransitionTime = 0.6f;

        /// <summary>
        /// These values are written to an event's AnimationState; 0 is used to clear it.
        /// </summary>
        public const int CampaignCompleted = 1;
        public const int CampaignOpened = 2;
        public const int BossOpened = 3;
        public const int BossCompleted = 4;

        private readonly int _currentIndex;
        private readonly int _lastUnlockIndex;
        private readonly CanvasGroup _canvasGroup;

        [Dependency] Gui _gui;
        [Dependency] CommandProcessor _commandProcessor;
        [Dependency] DelayedInvokingSystem _delayedInvokingSystem;

        /// <summary>
        /// This is set only when Process starts, so Dispose re-enables input only if this action
        /// disabled it, and disposing a queued action that never ran leaves input untouched.
        /// </summary>
        bool _processStarted;
        private CampaignMMXTier _campaignMmxTier;
        private float _initialScrollValue;
        private float _targetScrollValue;
        private UiData.Collection<CampaignMMXEventContext> _eventContexts;
        private CampaignMMXScreen _campaignMmxScreen;
        private CampaignMMXEventContext _lastUnlockedContext;
        private CampaignMMXEventContext _currentEventContext;
        private Canvas _mainCanvas;
        private Canvas _playerStatCanvas;

        public NewLevelUnlockedAction(CampaignMMXScreen campaignMmxScreen, int currentIndex, int lastUnlockIndex,
            CanvasGroup canvasGroup, CampaignMMXTier campaignMmxTier, float initialScrollValue, float targetScrollValue,
            UiData.Collection<CampaignMMXEventContext> eventContexts)
        {
            _currentIndex = currentIndex;
            _lastUnlockIndex = lastUnlockIndex;
            _canvasGroup = canvasGroup;
            _targetScrollValue = targetScrollValue;
            _initialScrollValue = initialScrollValue;
            _campaignMmxTier = campaignMmxTier;
            _eventContexts = eventContexts;
            _campaignMmxScreen = campaignMmxScreen;

            ContainerHolder.Container.BuildUp(this);

            // Both indices must be valid in eventContexts. These state changes happen at
            // construction, when the action is enqueued, so the target event already shows as
            // locked while earlier actions run.
            _lastUnlockedContext = _eventContexts.GetItem(_lastUnlockIndex);
            _currentEventContext = _eventContexts.GetItem(_currentIndex);

            _lastUnlockedContext.Locked = true;
            _currentEventContext.Passed = false;
            _currentEventContext.Opened = true;

            _mainCanvas = _gui.MainCanvas;
            _playerStatCanvas = _gui.PlayerStatCanvas;
        }

        public override void Process()
        {
            _processStarted = true;
            EnableInteractable(false);
            _campaignMmxTier.HorizontalScrollFocus = _initialScrollValue;

            // When the indices match there is nothing to scroll to, so the action completes at
            // once, with no completion code and no tween.
            if (_currentIndex != _lastUnlockIndex)
            {
                _currentEventContext.JustUnlocked = true;
                // For example, a ladder event gets code 4 and any other event gets 1.
                _currentEventContext.AnimationState = _currentEventContext.IsLadder ? BossCompleted : CampaignCompleted;

                // The tween moves HorizontalScrollFocus linearly from its current value, which was
                // just set to the initial value, to the target over 0.6 seconds after a 2 second
                // delay.
                DOTween.
                    To(() => _campaignMmxTier.HorizontalScrollFocus, y => _campaignMmxTier.HorizontalScrollFocus = y,
                        _targetScrollValue, TransitionTime).
                    SetDelay(DelayTime).
                    SetEase(Ease.Linear).
                    OnComplete(NewLevelUnlockedCompleted);
            }
            else
            {
                NewLevelUnlockedCompleted();
            }
        }

        private void NewLevelUnlockedCompleted()
        {
            // Dispose runs first so that input is given back before the selection and the command
            // run.
            Dispose();
            // Until this fires, the unlocked event keeps Locked true with its opened animation
            // code.
            _delayedInvokingSystem.InvokeDelayed(UpdateLastUnlockedContextState, UnlockContentDelayTime);
            
            if (_currentIndex != _lastUnlockIndex)
            {
                _currentEventContext.Passed = true;
                _currentEventContext.Opened = false;
                _currentEventContext.AnimationState = 0;
            }

            _lastUnlockedContext.AnimationState = _lastUnlockedContext.IsLadder
                ? BossOpened
                : CampaignOpened;

            _campaignMmxScreen.SelectEventItem(_lastUnlockIndex, true, true);
            _commandProcessor.ExecuteCommand(new S.CommandNewLevelAnimationPassed());
            ActionQueueService.ProcessNextAction();
        }

        void UpdateLastUnlockedContextState()
        {
            _lastUnlockedContext.AnimationState = 0;
            _lastUnlockedContext.Locked = false;
            _lastUnlockedContext.Opened = true;
            _lastUnlockedContext.Passed = false;
        }

        public override void Dispose()
        {
            if (_processStarted)
            {
                EnableInteractable(true);
            }
        }

        private void EnableInteractable(bool value)
        {
            _canvasGroup.blocksRaycasts = value;
            _canvasGroup.interactable = value;
            _mainCanvas.GetComponent<GraphicRaycaster>().enabled = value;
            _playerStatCanvas.GetComponent<GraphicRaycaster>().enabled = value;
        }
    }
}
