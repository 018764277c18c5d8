/*
 * When the state this behaviour is attached to is entered, sets the animator's "State" integer
 * back to 0.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Fencing.Animation
{
    public class ResetState : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animator.SetInteger("State", 0);
        }
    }
}
