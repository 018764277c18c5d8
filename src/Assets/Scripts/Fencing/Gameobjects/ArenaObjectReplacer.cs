/*
 * Switches between two sets of arena objects depending on whether the camera chosen by the
 * injected FightingCameraSelector is enabled. An enabled camera shows the in-game set, and a
 * disabled one shows the cutscene set. Start turns the cutscene set on, which matches the initial
 * false value of _lastCameraState.
 */
using UnityDI;
using UnityEngine;

namespace Fencing {
    public class ArenaObjectReplacer : MonoBehaviour {

        [SerializeField]
        private GameObject[] _ingameObjs;

        [SerializeField]
        private GameObject[] _cutsceneObjs;

        [Dependency]
        private FightingCameraSelector _cameraSelector;

        private bool _lastCameraState;

        private void Start() {
            ContainerHolder.Container.BuildUp(this);

            for (int i = 0; i < _ingameObjs.Length; i++) {
                _ingameObjs[i].SetActive(false);
            }
            for (int i = 0; i < _cutsceneObjs.Length; i++) {
                _cutsceneObjs[i].SetActive(true);
            }
        }

        private void Update() {
            // Acts only when the camera's enabled flag changes, so SetActive is not called every
            // frame. While the selected camera is null, both sets stay as they are.
            if (_cameraSelector.UsedCamera == null || _cameraSelector.UsedCamera.enabled == _lastCameraState) {
                return;
            }

            _lastCameraState = _cameraSelector.UsedCamera.enabled;

            for (int i = 0; i < _ingameObjs.Length; i++) {
                _ingameObjs[i].SetActive(_lastCameraState);
            }
            for (int i = 0; i < _cutsceneObjs.Length; i++) {
                _cutsceneObjs[i].SetActive(!_lastCameraState);
            }
        }
    }
}
