/*
 * Turns three parameterless method calls into events that CutsceneController uses to time its
 * fades and the reward screen. The events start with empty handlers, so raising them with no
 * subscribers does not throw.
 */
using System;
using UnityEngine;

namespace Fencing {
    public class CutsceneAnimEventProcessor : MonoBehaviour
    {
        public event Action OnShowRewardScreen = () => { };
        public event Action OnFadeIn = () => { };
        public event Action OnFadeOut = () => { };

        private void ShowRewardScreen() {
            OnShowRewardScreen();
        }

        private void FadeIn() {
            OnFadeIn();
        }

        private void FadeOut() {
            OnFadeOut();
        }
    }
}
