using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Fake class to warn move API, Do not delete
    /// </summary>
    public class FakePlaymakerFsm : MonoBehaviour
    {
        public FakePlaymakerFsm()
        {
        }

        /// <summary>
        /// Accepts any event name and has no effect.
        /// </summary>
        public void SendEvent(string evtName)
        {
        }
    }
}
