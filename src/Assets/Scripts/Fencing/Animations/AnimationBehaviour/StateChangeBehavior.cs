/*
 * Forwards state enter and exit to an IStateChangedListener on the animator's object. It passes
 * the tag set in the inspector, so the listener can tell which state fired.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Fencing.Animation
{
    public class StateChangedBehavior : StateMachineBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private string _animationTag;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);
            // GetComponent returns only the first listener it finds, so a second listener on the
            // same object gets no call. With no listener, nothing happens.
            var interestedObjects = animator.gameObject.GetComponent<IStateChangedListener>();
            if (interestedObjects != null)
                interestedObjects.OnAnimationEnter(_animationTag);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);
            var interestedObjects = animator.gameObject.GetComponent<IStateChangedListener>();
            if (interestedObjects != null)
                interestedObjects.OnAnimationExit(_animationTag);
        }
    }
}
