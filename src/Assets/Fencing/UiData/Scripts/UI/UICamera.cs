/*
 * Casts a ray from a screen point through this object's camera and returns the components of type
 * T found on the hit objects. The camera is cached in Awake, so SendClickRaycast depends on Awake
 * having run first. The returned list follows the hit order that Physics.RaycastAll reports.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(Camera))]
    public class UICamera : MonoBehaviour
    {
        public Camera Camera { get; private set; }

        private const float DefaultClickRaycastDistance = 150f;

        [Header("Editor Mode Settings")]
        [SerializeField]
        private bool _drawGizmo = true;

        private void Awake()
        {
            Camera = GetComponent<Camera>();
        }

        private Ray _ray;

        public List<T> SendClickRaycast<T>(Vector2 screenPosition, LayerMask mask, float maxDistance = DefaultClickRaycastDistance) where T : Component
        {
            _ray = Camera.ScreenPointToRay(screenPosition);
            RaycastHit[] hits = Physics.RaycastAll(_ray, maxDistance, mask);
            return GetHitComponents<T>(hits);
        }

        private List<T> GetHitComponents<T>(RaycastHit[] hits) where T : Component
        {
            List<T> buttons = new List<T>();
            foreach (var hit in hits)
            {
                // Looks only on the hit transform itself, not on its parents or children.
                T component = hit.transform.GetComponent<T>();
                if (!ReferenceEquals(component, null))
                {
                    buttons.Add(component);
                }
            }
            return buttons;
        }
    }
}
