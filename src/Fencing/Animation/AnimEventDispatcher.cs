/*
 * Turns named animation events into typed C# events for the rest of the fencing code. In SafeStart
 * it subscribes to the injected AnimEventProcessor, and each incoming event name is matched to one
 * event. HitStart also passes the event timestamp, and names not listed are ignored. It also keeps
 * the tag and id of the last animator state entered, which other components read as the current
 * animation.
 */
using System;
using UnityDI;
using UnityEngine;
using Assets.Scripts.Fencing.Animation;

namespace Fencing
{
    public class AnimEventDispatcher : InitableMonoBehaviour, IBaseAnimDispatcher
    {
        [Dependency]
        private AnimEventProcessor _animEventProcessor;

        /// <summary>
        /// Every event starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event Action<float> OnHitStart = timestamp => { };
        public event Action OnHitEnd = () => { };
        public event Action OnBlockStart = () => { };
        public event Action OnBlockEnd = () => { };
        public event Action OnBlockComplete = () => { };
        public event Action OnAttackComplete = () => { };
        public event Action OnDisableCancel = () => { };
        public event Action OnCanInterruptByAction = () => { };

        public event Action<AnimationStateInfo> OnAnimatorStateEnterEvent = (s) => { };
        public event Action<AnimationStateInfo> OnAnimatorStateExitEvent = (s) => { };

        public event Action OnFirstStepEnd = () => { };
        public event Action OnLungeHack = () => { };

        /// <summary>
        /// Depends on _animEventProcessor having been injected before SafeStart runs.
        /// </summary>
        protected override void SafeStart()
        {
            _animEventProcessor.OnAnimEvent += ProcessAnimEventOnOnAnimEvent;
        }

        private void ProcessAnimEventOnOnAnimEvent(TimestampedAnimEvent e)
        {
            switch (e.Event)
            {
                case "HitStart":
                        OnHitStart(e.Timestamp);
                        break;

                case "HitEnd":
                        OnHitEnd();
                        break;

                case "BlockStart":
                        OnBlockStart();
                        break;

                case "BlockEnd":
                        OnBlockEnd();
                        break;

                case "BlockComplete":
                        OnBlockComplete();
                        break;

                case "AttackComplete":
                        OnAttackComplete();
                        break;

                case "DisableCancel":
                        OnDisableCancel();
                        break;

                case "CanInterruptByAction":
                        OnCanInterruptByAction();
                        break;

                // The FirstStep event name raises OnFirstStepEnd.
                case "FirstStep":
                        OnFirstStepEnd();
                        break;

                case "LungeHack":
                        OnLungeHack();
                        break;
            }
        }

        /// <summary>
        /// AnimTag and AnimId change only in OnAnimatorStateEnter and keep their defaults until a
        /// state is entered.
        /// </summary>
        public string AnimTag { get; private set; }
        public S.AnimationId AnimId { get; private set; }
        public AnimEventProcessor AnimEventProcessor
        {
            get { return _animEventProcessor; }
        }

        private void HitStart()
        {
        }

        private void HitEnd()
        {
        }

        private void BlockStart()
        {
        }

        private void BlockEnd()
        {
        }

        private void BlockComplete()
        {
        }

        private void AttackComplete()
        {
        }

        private void DisableCancel()
        {
        }

        private void CanInterruptByAction()
        {
        }

        private void FirstStep()
        {
        }

        private void LungeHack()
        {
        }

        private void OnAnimatorStateEnter(AnimationStateInfo stateInfo)
        {
            // The tag and id are stored before the event is raised, so subscribers reading AnimTag
            // or AnimId see the new state.
            AnimTag = stateInfo.Tag;
            AnimId = stateInfo.Id;
            OnAnimatorStateEnterEvent(stateInfo);
        }

        /// <summary>
        /// Exit only forwards the info; AnimTag and AnimId keep the values of the last entered
        /// state.
        /// </summary>
        private void OnAnimatorStateExit(AnimationStateInfo stateInfo)
        {
            OnAnimatorStateExitEvent(stateInfo);
        }
    }
}
