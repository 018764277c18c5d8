/*
 * Shows this object only on the customization screen. While it is visible, it copies the player's
 * local rotation every frame. Dependencies are injected in Start, before the screen-change handler
 * is attached.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class Postament : MonoBehaviour
    {
        [Dependency]
        private PestelLib.UI.Gui _gui;

        [Dependency("Player")]
        private Player _player;

        private bool _inCustomization = false;

        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            _gui.OnChangeScreen += GuiOnOnChangeScreen;
        }

        private void GuiOnOnChangeScreen(Component from, Component to)
        {
            // The check is an exact type match, so a screen type derived from CustomizationScreen
            // hides the object.
            _inCustomization = to.GetType() == typeof(CustomizationScreen);
            // Deactivating the object stops Update, but the screen-change handler stays attached,
            // so a later switch to customization shows it again.
            gameObject.SetActive(_inCustomization);
        }

        private void Update()
        {
            if (_player == null)
            {
                return;
            }

            if (_inCustomization == false)
            {
                return;
            }

            transform.localRotation = _player.transform.localRotation;
        }

        private void OnDestroy()
        {
            _gui.OnChangeScreen -= GuiOnOnChangeScreen;
        }
    }
}
