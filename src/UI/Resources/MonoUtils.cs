/*
 * Finds a Context of type T, starting at the behaviour's parent and searching upward, so any
 * Context on the behaviour's own object is skipped; returns null if none is found.
 */
using UiData;
using UnityEngine;

namespace Fencing
{
    public static class MonoUtils
    {
        public static T GetRootContext<T> (this MonoBehaviour go) where T : Context 
        {
            for (var transform = go.transform.parent; transform != null; transform = transform.parent)
            {
                var context = transform.GetComponentInParent<T>();
                if (context != null)
                {
                    return context;
                }
            }
            return null;
        }
    }
}
