using UnityDI;
using UnityEngine;

namespace Fencing
{
    // The camera shown behind the battle result: on top of the CameraStack from Play until Stop.
    public class OutroCamera : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        public void Play()
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }

            ContainerHolder.Container.Resolve<CameraStack>().Push(_camera);
        }

        public void Stop()
        {
            ContainerHolder.Container.Resolve<CameraStack>().RemoveCamera(_camera);
        }
    }
}
