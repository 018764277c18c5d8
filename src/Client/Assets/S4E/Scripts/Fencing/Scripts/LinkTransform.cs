using UnityEngine;

namespace Fencing
{
    // Keeps its object at a target's position (plus an offset), and with its rotation when asked.
    public class LinkTransform : MonoBehaviour
    {
        public Transform Target;
        public Vector3 Offset;
        public bool IsInheritRotation;

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }

            transform.position = Target.position + Offset;
            if (IsInheritRotation)
            {
                transform.rotation = Target.rotation;
            }
        }
    }
}
