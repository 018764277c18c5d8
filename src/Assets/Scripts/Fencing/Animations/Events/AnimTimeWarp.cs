/*
 * Drives the animator's playback speed from its "TimeWarp" float, and puts the speed back to
 * normal whenever the AnimEventDispatcher reports a state exit.
 */
using UnityEngine;

namespace Fencing
{
    public class AnimTimeWarp : MonoBehaviour
    {
        private Animator _animator;

        private AnimEventDispatcher _animEventDispatcher;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            _animEventDispatcher = GetComponent<AnimEventDispatcher>();
            _animEventDispatcher.OnAnimatorStateExitEvent += OnAnimationEnd;
        }

        private void Update()
        {
            float finalSpeedMultiplier = _animator.GetFloat("TimeWarp");
            // A zero or negative value leaves the speed as it is. A positive value is applied
            // again every frame, so the reset on exit only holds once the parameter is no longer
            // positive.
            if (finalSpeedMultiplier > 0)
            {
                _animator.speed = finalSpeedMultiplier;
            }
        }

        private void OnAnimationEnd(AnimationStateInfo stateInfo)
        {
            _animator.speed = 1;
        }

        private void OnDestroy()
        {
            if (_animEventDispatcher != null)
            {
                _animEventDispatcher.OnAnimatorStateExitEvent -= OnAnimationEnd;
            }
        }
    }
}
