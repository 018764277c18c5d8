using UnityEngine;

namespace Fencing
{
    // A UI element that stays over a world object: each frame it moves to the target's screen point
    // as seen by its camera (the overriding camera when set, else the main camera).
    public class AlignToWorldObject : MonoBehaviour
    {
        public Camera OverrideCamera { get; set; }

        public Transform Target { get; set; }

        protected virtual Camera Camera
        {
            get { return OverrideCamera != null ? OverrideCamera : Camera.main; }
        }

        public void SetTarget(Transform target)
        {
            Target = target;
            Align();
        }

        private void Start()
        {
            SafeStart();
        }

        protected virtual void SafeStart()
        {
        }

        private void LateUpdate()
        {
            Align();
        }

        private void Align()
        {
            Camera cam = Camera;
            if (Target == null || cam == null)
            {
                return;
            }

            transform.position = cam.WorldToScreenPoint(Target.position);
        }
    }
}
