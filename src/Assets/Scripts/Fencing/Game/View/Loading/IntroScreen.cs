/*
 * Lets a touch or mouse press skip the intro through IntroCamera once touch input has been enabled
 * by SetTouchStatus, unless a GUI dialog is open.
 */
using UnityDI;
using UnityEngine;
using PestelLib.UI;

namespace Fencing
{
    public class IntroScreen : MonoBehaviour
    {
        [Dependency] private IntroCamera _intro;
        [Dependency] private Gui _gui;
        
        [SerializeField] private GameObject _touchHint;

        private bool _isTouchAvailable;

        public void SetTouchStatus(bool isAvailable)
        {
            _isTouchAvailable = isAvailable;
            _touchHint.SetActive(isAvailable);
        }

        private void Start ()
		{
			ContainerHolder.Container.BuildUp(this);
		}

        public void Skip()
        {
            if(_intro == null)
            {
                // Resolves the camera directly when Skip is called before Start has injected
                // dependencies.
                _intro = ContainerHolder.Container.Resolve<IntroCamera>();
            }

            _intro.Skip();
            // Disabling the component stops Update, so a single skip is sent per enable.
            enabled = false;
            SetTouchStatus(true);
        }

        private void Update()
        {
            var skipInput = false;
            if (_isTouchAvailable)
            {
                // The touch count is read once, and any touch that began this frame counts as
                // input.
                for (int i = Input.touchCount, n = 0; n < i; n++)
                {
                    if (Input.GetTouch(n).phase == TouchPhase.Began)
                    {
                        skipInput = true;
                        break;
                    }
                }
                // A held left mouse button also counts, not just a new press.
                skipInput |= Input.GetMouseButton(0);
            }

            if (skipInput && !_gui.AnyVisibleDialog)
            {
                Skip();
            }
        }
    }
}
