/*
 * On Awake, creates one instance of the assigned prefab as a child of this object, keeping its
 * local transform values.
 */
using UnityEngine;

namespace Fencing
{
    internal class PrefabSpawner : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefab;

        private void Awake()
        {
            Instantiate(_prefab, transform, false);
        }
    }
}
