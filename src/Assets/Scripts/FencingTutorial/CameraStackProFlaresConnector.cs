/*
 * Keeps a ProFlareBatch drawing for whichever camera the injected CameraStack reports as newly
 * active. SafeStart injects dependencies, caches the required component and subscribes.
 * OnCameraChanged ignores cameras being switched off, and OnDestroy unsubscribes.
 */
using UnityDI;

using UnityEngine;

using PestelLib.QualitySwitcher;

namespace Fencing
{
    [RequireComponent(typeof(ProFlareBatch))]
    public class CameraStackProFlaresConnector : InitableMonoBehaviour
    {
        private ProFlareBatch _proFlareBatch;
        
        [Dependency]
        private CameraStack _cameraStack;

        protected override void SafeStart()
        {
            base.SafeStart();
            
            ContainerHolder.Container.BuildUp(this);
            _proFlareBatch = GetComponent<ProFlareBatch>();

            _cameraStack.OnCameraChanged += OnCameraChanged;
        }

        private void OnCameraChanged(Camera camera, bool state)
        {
            if (state)
            {
                _proFlareBatch.SwitchCamera(camera);
            }
        }

        private void OnDestroy()
        {
            // This is null when SafeStart never ran.
            if (_cameraStack != null)
            {
                _cameraStack.OnCameraChanged -= OnCameraChanged;
            }
        }
    }
}
