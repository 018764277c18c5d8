/*
 * Connects the on-screen battle input to the composite input while a fight is on and this
 * sportsman is the main player. The input screen is looked up every frame but added only once, and
 * it is kept in _currentInput. When the fight ends or the object is destroyed, exactly that input
 * is removed again.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class PlayerMovementUI : InitableMonoBehaviour
    {
        [Dependency]
        private PestelLib.UI.Gui _Gui;

        [Dependency]
        private GameBBMediator _gameManager;

        [Dependency]
        private CompositeInput _compositeInput;

        [Dependency]
        private PlayerMovement _playerMovement;

        [Dependency]
        private PlayerAttack _playerAttack;

        [Dependency]
        private Sportsman _player;

        private IPlayerInput _currentInput;

        public override void SafeUpdate()
        {
            if (!_gameManager.IsInFight)
            {
                TryCleanUpInput();
                return;
            }

            BattleInputContainerScreen ui = _Gui.Get<BattleInputContainerScreen>("BattleInputContainerScreen");
            // The input is attached only once the GUI holds the battle screen and that screen has
            // an input screen. Until then the check simply repeats on each later frame.
            if (_player.IsMainPlayer && ui != null && ui.InputScreen != null && _player.IsMainPlayer)
            {
                RegisterInput(ui);
            }
        }

        private void OnDestroy()
        {
            TryCleanUpInput();
        }

        private void RegisterInput(BattleInputContainerScreen ui)
        {
            // The guard keeps the same input from being added to the composite input on every
            // frame.
            if (_currentInput == null)
            {
                _currentInput = ui.InputScreen;
                _compositeInput.AddInput(_currentInput);
            }
        }

        private void TryCleanUpInput()
        {
            // Clearing the field allows a fresh registration in the next fight.
            if (_currentInput != null)
            {
                _compositeInput.RemoveInput(_currentInput);
                _currentInput = null;
            }
        }
    }
}
