// Finds the components of type T under a screen point on one canvas (the canvas of the raycaster given).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
    public class CanvasRaycaster : MonoBehaviour
    {
        private GraphicRaycaster _graphicRaycaster;

        public void BaseInitialize(GraphicRaycaster graphicRaycaster)
        {
            _graphicRaycaster = graphicRaycaster;
        }

        public List<T> Raycast<T>(Vector3 screenPosition)
        {
            var targets = new List<T>();
            EventSystem eventSystem = EventSystem.current;
            if (_graphicRaycaster == null || eventSystem == null)
            {
                return targets;
            }

            var eventData = new PointerEventData(eventSystem);
            eventData.position = screenPosition;
            var results = new List<RaycastResult>();
            eventSystem.RaycastAll(eventData, results);

            foreach (RaycastResult result in results)
            {
                if (result.gameObject == null || !result.gameObject.transform.IsChildOf(_graphicRaycaster.transform))
                {
                    continue;
                }
                targets.AddRange(result.gameObject.GetComponents<T>());
            }
            return targets;
        }
    }
}
