/*
 * Base class for GUI screens that hide themselves before navigating. SwitchToScreen records the
 * target type, while GoBack leaves it null. Both call PerformHide, which turns off input and then
 * either starts a fade or jumps the Animator to its Hide state. When either path finishes,
 * HideAnimationCompleted is set. The next Update then performs the navigation once and clears
 * NextScreenType.
 */
using PestelLib.SharedLogic;
using PestelLib.UI;
using System;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class AnimatedGuiScreen : MonoBehaviour
    {
        [Dependency] protected Animator Animator;
        [Dependency] protected Gui Gui;
        [Dependency] protected CanvasGroup CanvasGroup;
        [Dependency] protected SharedLogicCore SharedLogicCore;
        [Dependency] private FadeEffect _fadeEffect;

        protected bool HideAnimationCompleted;
        protected Type NextScreenType;

        protected virtual void Start()
        {
            // Subclasses that override Start must call this, or every Dependency field stays
            // unset.
            ContainerHolder.Container.BuildUp(this);
        }

        protected virtual void Update()
        {
            if (!HideAnimationCompleted)
                return;
            HideAnimationCompleted = false;
            if (NextScreenType == null)
            {
                Gui.GoBack();
            }
            else
            {
                Gui.Show(NextScreenType);
            }
            NextScreenType = null;
        }

        protected void GoBack(bool useFade, float timeToFade)
        {
            PerformHide(useFade, timeToFade);
        }

        protected void SwitchToScreen<T>(bool useFade = false, float timeToFade = 0.1f)
        {
            NextScreenType = typeof(T);
            PerformHide(useFade, timeToFade);
        }

        /// <summary>
        /// Only sets a flag; the navigation itself happens on the next Update.
        /// </summary>
        public void OnCompleteHideAnimation()
        {
            HideAnimationCompleted = true;
        }

        private void OnFadeComplete()
        {
            // Unsubscribes first so the handler runs once per fade. It then ends the hide and
            // fades back out over 0.5 seconds.
            _fadeEffect.OnFadeComplete -= OnFadeComplete;
            OnCompleteHideAnimation();
            _fadeEffect.FadeOut(0.5f);
        }

        private void PerformHide(bool useFade = false, float timeToFade = 0.1f)
        {
            if (CanvasGroup != null)
                CanvasGroup.interactable = false;
            if (useFade)
            {
                _fadeEffect.OnFadeComplete += OnFadeComplete;
                _fadeEffect.FadeIn(timeToFade);
            }
            else
            {
                Animator.CrossFade("Hide", 0, 0, 0f);
            }
        }
    }
}
