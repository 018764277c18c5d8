// Stand-in for the maker's framework (PestelLib.Utils.UnityEventsProvider): raises the application's pause, focus and quit messages as events.
using System;
using UnityEngine;

namespace PestelLib.Utils
{
    public class UnityEventsProvider : MonoBehaviour
    {
        public event Action<bool> OnPause;
        public event Action<bool> OnFocus;
        public event Action OnQuit;

        private void OnApplicationPause(bool paused)
        {
            if (OnPause != null)
            {
                OnPause(paused);
            }
        }

        private void OnApplicationFocus(bool focused)
        {
            if (OnFocus != null)
            {
                OnFocus(focused);
            }
        }

        private void OnApplicationQuit()
        {
            if (OnQuit != null)
            {
                OnQuit();
            }
        }
    }
}
