using UnityEngine;

namespace Fencing
{
    // Holds the arena's fight cameras: the one used for the screen's shape (a narrower one for 4:3-like
    // screens when the arena has it) and the outro camera of the battle's end.
    public class FightingCameraSelector : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Camera _narrowCamera;

        [SerializeField]
        private float _narrowAspect = 1.5f;

        [SerializeField]
        private OutroCamera _outroCamera;

        public Camera UsedCamera
        {
            get
            {
                bool narrow = Screen.height > 0 && (float)Screen.width / Screen.height < _narrowAspect;
                return narrow && _narrowCamera != null ? _narrowCamera : _camera;
            }
        }

        public OutroCamera OutroCamera
        {
            get { return _outroCamera; }
        }
    }
}
