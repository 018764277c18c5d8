/*
 * Loads a scene additively behind a fade, optionally shows the RepertuarScreenTemp screen, then
 * tells the mediator that the loading screen closed and invokes the caller's callback. Each loader
 * registers itself in the static ActiveLoaders list while its coroutine runs on the mediator's
 * MonoBehaviour, so IsLoading reports whether any load is still in progress.
 */
using System.Collections;
using System.Collections.Generic;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fencing
{
    public class SceneLoader
    {
        public static readonly List<object> ActiveLoaders = new List<object>();

        [Dependency]
        private readonly Gui _gui;

        [Dependency]
        private readonly GameBBMediator _gameBbMediator;

        [Dependency]
        private FadeEffect _fadeEffect;

        private readonly System.Action _onLoadComplete;
        private RepertuarScreenTemp _loadingScreen;

        private SceneLoader(string sceneName, System.Action onLoadComplete, bool useVsScreen = true, bool isAutoClose = true)
        {
            ContainerHolder.Container.BuildUp(this);
            // The coroutine runs up to its first yield inside StartCoroutine, before the Add below
            // and the _onLoadComplete assignment; nothing before that yield uses either of them.
            _gameBbMediator.StartCoroutine(LoadScene(sceneName, isAutoClose, useVsScreen));

            ActiveLoaders.Add(this);

            _onLoadComplete = onLoadComplete;
        }

        public static bool IsLoading
        {
            get { return ActiveLoaders.Count > 0; }
        }

        public static SceneLoader LoadScene(string sceneName, System.Action onLoadComplete, bool useVsScreen = true, bool isAutoClose = true)
        {
            return new SceneLoader(sceneName, onLoadComplete, useVsScreen, isAutoClose);
        }

        private void LoadVsScreen()
        {
            _loadingScreen = _gui.Show<RepertuarScreenTemp>(GuiScreenType.GameScreen, isOverride: false, shouldOverrideIfAlreadyOpened: false);
        }

        private IEnumerator LoadScene(string sceneName, bool isAutoClose, bool useVsScreen)
        {
            _fadeEffect.FadeInstantly();

            yield return Resources.UnloadUnusedAssets();

            AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            yield return async;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (useVsScreen)
            {
                LoadVsScreen();

                _fadeEffect.FadeOut(0.5f);
            }
            else
            {
                _fadeEffect.FadeOut(0.75f);
            }

            // IsLoading turns false here, even when the screen below is still waiting for its
            // close click.
            ActiveLoaders.Remove(this);

            // Without the screen, _loadingScreen stays null and completion is immediate; with the
            // screen and isAutoClose false, completion waits for OnCloseClick.
            if (isAutoClose || !useVsScreen)
            {
                OnLoadingComplete(_loadingScreen);
            }
            else
            {
                _loadingScreen.OnCloseClick += OnLoadingComplete;
            }
        }

        void OnLoadingComplete(RepertuarScreen screen)
        {
            if (screen != null)
                screen.OnCloseClick -= OnLoadingComplete;

            _gameBbMediator.OnLoadingScreenClose();

            // onLoadComplete must not be null, or this throws after the mediator has already been
            // notified.
            _onLoadComplete();

        }
    }
}
