/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it does nothing.
 */
using UnityEngine;

namespace Fencing
{
    public class TaskCacheScreens : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {

        }
    }
}
