/*
 * Keeps a pause flag that TogglePause flips: pausing sets soft time to 0 only outside a PVP fight,
 * while unpausing always sets it back to 1. The EventSystem is enabled on pause and disabled on
 * unpause, and OnPauseToggle receives the new state after each change.
 */
using System;
using PestelLib.Utils;
using UnityDI;
using UnityEngine.EventSystems;

namespace Fencing
{
    public class GamePause : InitableMonoBehaviour
    {
        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency]
        private EventSystem _eventSystem;

        public event Action<bool> OnPauseToggle = delegate { };

        private bool _paused;

        public bool IsPaused
        {
            get { return _paused; }
        }

        public bool IsSinglePlayerPause
        {
            get { return IsPaused && !_gameBbMediator.IsInPVPFight; }
        }

        /// <summary>
        /// Injects the dependencies; TogglePause called before this would find _gameBbMediator and
        /// _eventSystem unset.
        /// </summary>
        protected override void SafeStart()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void TogglePause()
        {
            if (_paused)
            {
                UnpauseGame();
            }
            else
            {
                PauseGame();
            }
        }

        private void PauseGame()
        {
            _paused = true;

            // In a PVP fight, pausing changes only the flag, UI input and listeners, and time
            // keeps its scale.
            if (!_gameBbMediator.IsInPVPFight)
            {
                TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Soft, 0);
            }

            _eventSystem.enabled = true;

            OnPauseToggle(true);
        }

        private void UnpauseGame()
        {
            _paused = false;

            TimeSwitcher.SetTimescale(TimeSwitcher.TimeType.Soft, 1);

            _eventSystem.enabled = false;

            OnPauseToggle(false);
        }
    }
}
