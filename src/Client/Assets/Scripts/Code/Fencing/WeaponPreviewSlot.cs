/*
 * Holds an inspector-set slot transform and ObjectPreview and exposes both read-only.
 */
using UnityEngine;

namespace Fencing
{
    public class WeaponPreviewSlot : MonoBehaviour
    {
        [SerializeField] private Transform _slot;
        [SerializeField] private ObjectPreview _objectPreview;
        public Transform Slot => _slot;
        public ObjectPreview ObjectPreview => _objectPreview;

    }
}
