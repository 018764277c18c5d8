/*
 * Raises EventComplete when OnComplete is called. With no subscribers, the call does nothing.
 */
using System;
using UnityEngine;

namespace Fencing
{
    internal class EndAnimationNotificator : MonoBehaviour
    {
        public event Action EventComplete;

        public virtual void OnComplete()
        {
            EventComplete?.Invoke();
        }
    }
}
