// Switches all battle input buttons on or off at once.
using UnityEngine;

namespace Fencing
{
    public class CustomButtonManager : MonoBehaviour
    {
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }
    }
}
