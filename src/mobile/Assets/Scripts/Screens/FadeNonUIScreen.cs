/*
 * Fades a full-screen Image's alpha in and out with coroutines. The static Fade helper shows the
 * screen through Gui, fades to opaque, runs a callback while the scene is covered, fades back and
 * then calls a completion callback. OnEnable resets alpha to zero so each showing starts
 * transparent. FadeIn and FadeOut stop any running fade before starting their own, so only one
 * fade coroutine runs at a time, and fading out ends by hiding this object through Gui.
 */
using PestelLib.UI;
using UnityDI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    [RequireComponent(typeof(Image))]
    public class FadeNonUIScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        private Image _image;
        private Coroutine _fadeRoutine;

        private void Awake()
        {
            _image = GetComponent<Image>();
        }
        
        private void OnEnable()
        {
            Color color = _image.color;
            color.a = 0;
            _image.color = color;
        }

        private void Start()
        {
            // Fills the [Dependency] field _gui, which the completion callback of FadeOut uses to
            // hide the screen.
            ContainerHolder.Container.BuildUp(this);
        }

        public void FadeIn(float time = 0.35f)
        {
            if (_fadeRoutine != null)
            {
                StopCoroutine(_fadeRoutine);
            }
            
            _fadeRoutine = StartCoroutine(Fade(1f, time));
        }
        
        public void FadeOut(float time = .35f)
        {
            if (_fadeRoutine != null)
            {
                StopCoroutine(_fadeRoutine);
            }
            
            _fadeRoutine = StartCoroutine(Fade(0f, time, () =>
            {
                _gui.Hide(gameObject);
            }));
        }

        public static FadeNonUIScreen Fade(float inTime, float outTime, Action somethingToDoInTheDark, Action onComplete)
        {
            FadeNonUIScreen screen = ContainerHolder.Container.Resolve<Gui>().Show<FadeNonUIScreen>(GuiScreenType.FadeTheScene);
            screen.StartCoroutine(screen.FadeInOut(inTime, outTime, somethingToDoInTheDark, onComplete));

            return screen;
        }

        /// <summary>
        /// The waits equal the fade durations, so somethingToDoInTheDark runs once the image has
        /// reached full opacity and onComplete runs after it is transparent again.
        /// </summary>
        private IEnumerator FadeInOut(float inTime, float outTime, Action somethingToDoInTheDark, Action onComplete)
        {
            FadeIn(inTime);
            yield return new WaitForSeconds(inTime);
            somethingToDoInTheDark();

            FadeOut(outTime);
            yield return new WaitForSeconds(outTime);
            onComplete();
        }

        private IEnumerator Fade(float target, float time, Action onComplete = null)
        {
            float timer = 0f;
            float initialAlpha = _image.color.a;
            while (timer < time)
            {
                timer += Time.deltaTime;
                Color color = _image.color;
                // Lerp starts from the alpha at the moment this fade began, so an interrupted fade
                // continues from where it stopped; on the last frame timer/time exceeds 1 and
                // Mathf.Lerp clamps it, leaving alpha exactly at target.
                color.a = Mathf.Lerp(initialAlpha, target, timer / time);
                _image.color = color;
                yield return null;
            }
            _fadeRoutine = null;
            onComplete?.Invoke();
        }
    }
}
