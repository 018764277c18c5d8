/*
 * Broadcasts state enter and exit through SendMessage to every script on the animator's object,
 * carrying the AnimationStateInfo set in the inspector.
 */
using UnityEngine;

namespace Fencing
{
    public class StateChangeNotify : StateMachineBehaviour
    {
        [SerializeField]
        private AnimationStateInfo _stateInfo;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // DontRequireReceiver stops Unity from logging an error when no script defines
            // OnAnimatorStateEnter.
            animator.gameObject.SendMessage("OnAnimatorStateEnter", _stateInfo, SendMessageOptions.DontRequireReceiver);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            animator.gameObject.SendMessage("OnAnimatorStateExit", _stateInfo, SendMessageOptions.DontRequireReceiver);
        }
    }
}
