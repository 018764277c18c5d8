/*
 * Takes a single snapshot of the game camera when a non-tutorial round finishes and shows it on an
 * animated screen plane. SafeStart creates the render texture and binds it to the plane's
 * renderers. OnRoundFinish starts the MakePhoto coroutine, which waits, renders one frame into the
 * texture, shows the plane for the length of its animation and hides it again.
 */
using System.Collections;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class FinishRoundCamera : InitableMonoBehaviour
    {
        [SerializeField] private GameObject _planeScreen;
        [SerializeField] private Camera _camera;

        [Dependency] private GameBBMediator _gameBbMediator;

        private RenderTexture _renderTexture;

        protected override void SafeStart()
        {
            base.SafeStart();
            ContainerHolder.Container.BuildUp(this);
            _gameBbMediator.OnRoundFinish += OnRoundFinish;
            // Texture height is the screen width divided by about 16/9, so a 1920-wide screen
            // gives (int)(1920 / 1.777777) = 1080. It has a 16-bit depth buffer.
            _renderTexture = new RenderTexture(Screen.width, (int) (Screen.width / 1.777777f), 16, RenderTextureFormat.ARGB32);

            // The plane is activated briefly because GetComponentsInChildren without
            // includeInactive finds no components on inactive objects, so no renderer would get
            // the texture.
            _planeScreen.SetActive(true);
            foreach (var t in _planeScreen.GetComponentsInChildren<Transform>())
            {
                var renderer = t.GetComponent<Renderer>();
                if (renderer == null)
                {
                    continue;
                }
                // The snapshot goes into the second material slot's _MainTex of every renderer
                // under the plane; each such renderer needs at least two materials.
                renderer.materials[1].SetTexture("_MainTex", _renderTexture);
            }
            _planeScreen.SetActive(false);
        }

        private void OnDestroy()
        {
            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnRoundFinish -= OnRoundFinish;
            }
        }

        private void OnRoundFinish()
        {
            // No photo is taken while this camera is disabled, or during a tutorial round.
            if (!_camera.enabled)
            {
                return;
            }

            if (_gameBbMediator.RoundLogic.IsTutorial())
            {
                return;
            }

            StartCoroutine(MakePhoto());
        }

        /// <summary>
        /// Waits 0.95 s of unscaled time so the delay holds even when time is slowed. It then
        /// renders one frame into the texture and shows the plane. targetTexture is cleared right
        /// after, so the camera draws to the screen again and the texture keeps that single frame.
        /// </summary>
        private IEnumerator MakePhoto()
        {
            float timer = .95f;
            while (timer > 0)
            {
                timer -= Time.unscaledDeltaTime;
                yield return null;
            }

            _camera.targetTexture = _renderTexture;
            _camera.Render();
            _planeScreen.SetActive(true);
            _camera.targetTexture = null;

            // Keeps the plane visible for the length of its "3dScreen_01" clip, counted in scaled
            // time, then hides it.
            timer = _planeScreen.GetComponent<Animation>()["3dScreen_01"].length;

            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            _planeScreen.SetActive(false);
        }
    }
}
