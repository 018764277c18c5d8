/*
 * Relays animation enter and exit callbacks, each carrying an animation tag, to the handlers held
 * in the two public delegates; with no handler attached a call does nothing.
 */
using System;
using PestelLib.Log;
using SM.Core;
using UnityEngine;

namespace Assets.Scripts.Fencing.Animation
{
    public class AnimationStateListener : MonoBehaviour, IStateChangedListener
    {
        public Action<string> OnAnimationEnterEvent;
        public Action<string> OnAnimationExitEvent;

        public void OnAnimationEnter(string animationTag)
        {
            OnAnimationEnterEvent?.SafeInvoke(animationTag);
        }

        public void OnAnimationExit(string animationTag)
        {
            OnAnimationExitEvent?.SafeInvoke(animationTag);
        }
    }
}
