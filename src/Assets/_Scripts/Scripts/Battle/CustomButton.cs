// A battle input button: passes a tap on to the Button beside it while it and the button manager are enabled.
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fencing
{
    public class CustomButton : MonoBehaviour, IPointerDownHandler
    {
        [Dependency] private CustomButtonManager _buttonManager;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!enabled || (_buttonManager != null && !_buttonManager.IsEnabled))
            {
                return;
            }

            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.OnPointerClick(eventData);
            }
        }
    }
}
