/*
 * Moves the injected shadow projector under this object at start. It keeps the projector's former
 * local position and rotation unless an override was set. The overrides only take effect if they
 * are set before SafeStart runs; later calls store a value that is never applied.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ShadowProjectorAligner : InitableMonoBehaviour
    {
        [Dependency]
        private Projector _shadowProjector;

        private Vector3? _overridePosition;
        private Quaternion? _overrideRotation;

        protected override void SafeStart()
        {
            base.SafeStart();
            // The local pose is read before reparenting, because SetParent keeps the world pose
            // and so changes the local values.
            Vector3 localPos = _shadowProjector.transform.localPosition;
            Quaternion localRot = _shadowProjector.transform.localRotation;
            _shadowProjector.transform.SetParent(transform);
            // Assigning the saved local values after reparenting puts the projector at the same
            // offset, now relative to this object.
            _shadowProjector.transform.localPosition = _overridePosition.HasValue ? _overridePosition.Value : localPos;
            _shadowProjector.transform.localRotation = _overrideRotation.HasValue ? _overrideRotation.Value : localRot;
        }

        public void OverrideLocalPosition(Vector3 pos)
        {
            _overridePosition = pos;
        }

        public void OverrideLocalRotation(Quaternion rot)
        {
            _overrideRotation = rot;
        }
    }
}
