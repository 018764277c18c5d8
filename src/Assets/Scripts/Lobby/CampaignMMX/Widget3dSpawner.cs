// Spawns a 3D widget (a map marker) from its prefab under itself and tells when it is there.
using System;
using UnityEngine;

namespace Fencing
{
    public class Widget3dSpawner : MonoBehaviour
    {
        [SerializeField] private GameObject _widgetPrefab;

        public event Action OnWidgetSpawned = () => { };

        public GameObject Widget { get; private set; }

        private void Start()
        {
            if (Widget == null)
            {
                Spawn();
            }
        }

        public void ForceSpawn()
        {
            if (Widget == null)
            {
                Spawn();
            }
            else
            {
                OnWidgetSpawned();
            }
        }

        private void Spawn()
        {
            if (_widgetPrefab == null)
            {
                return;
            }
            Widget = Instantiate(_widgetPrefab, transform, false);
            Widget.SetActive(true);
            OnWidgetSpawned();
        }
    }
}
