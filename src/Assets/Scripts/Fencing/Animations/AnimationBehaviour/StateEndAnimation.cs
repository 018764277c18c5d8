/*
 * On entering the state, reports completion through the object's EndAnimationNotificator, which
 * must be present or the call throws.
 */
using UnityEngine;

namespace Fencing
{
    public class StateEndAnimation : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.gameObject.GetComponent<EndAnimationNotificator>().OnComplete();
        }
    }
}
