// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system, pointer data and handler interfaces; nothing is drawn, so raycasts find nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position;
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;

        public static EventSystem current
        {
            get
            {
                if (_current == null)
                {
                    _current = FindObjectOfType<EventSystem>();
                }
                // No scene data: the event system a scene would hold is made on first ask.
                if (_current == null)
                {
                    _current = Placeholder.Create<EventSystem>("EventSystem");
                    _current.gameObject.tag = "EventSystem";
                }
                return _current;
            }
            set { _current = value; }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
