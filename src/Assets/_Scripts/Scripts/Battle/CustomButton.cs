// A battle input button: its Button takes taps only while this component and the button manager are enabled.
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class CustomButton : MonoBehaviour
    {
        [Dependency] private CustomButtonManager _buttonManager;

        private Button _button;

        private void Awake()
        {
            if (ContainerHolder.Container != null)
            {
                ContainerHolder.Container.BuildUp(this);
            }
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            UpdateInteractable();
        }

        private void Update()
        {
            UpdateInteractable();
        }

        private void OnDisable()
        {
            if (_button != null)
            {
                _button.interactable = false;
            }
        }

        private void UpdateInteractable()
        {
            if (_button != null)
            {
                _button.interactable = _buttonManager == null || _buttonManager.IsEnabled;
            }
        }
    }
}
