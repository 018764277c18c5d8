using System;
using System.Collections;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    // The fly-by before a battle: Play puts its camera on top of the CameraStack for the intro's length
    // (Skip cuts it short), then gives the view back and raises OnEnd.
    public class IntroCamera : MonoBehaviour
    {
        public event Action OnStart = () => { };
        public event Action OnEnd = () => { };

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private float _duration = 3f;

        private Coroutine _routine;
        private bool _playing;

        public void Play()
        {
            if (_playing)
            {
                Finish();
            }

            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }

            _playing = true;
            ContainerHolder.Container.Resolve<CameraStack>().Push(_camera);
            OnStart();
            _routine = StartCoroutine(PlayRoutine());
        }

        public void Skip()
        {
            if (_playing)
            {
                Finish();
            }
        }

        private IEnumerator PlayRoutine()
        {
            yield return new WaitForSeconds(_duration);
            _routine = null;
            Finish();
        }

        private void Finish()
        {
            if (_routine != null)
            {
                StopCoroutine(_routine);
                _routine = null;
            }

            _playing = false;
            ContainerHolder.Container.Resolve<CameraStack>().RemoveCamera(_camera);
            OnEnd();
        }
    }
}
