// Spawns one view per item of a UI collection, a few at first and then one by one, each bound to its item's context.
using System.Collections.Generic;
using UiData;
using UnityEngine;

namespace Fencing
{
    public class SimpleCollectionSpawner : MonoBehaviour
    {
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private Transform _container;
        [SerializeField] private int _prespawnCount = 3;

        private Collection _collection;
        private readonly List<GameObject> _spawned = new List<GameObject>();

        public bool IsFull
        {
            get { return _collection == null || _spawned.Count >= _collection.ItemsCount; }
        }

        public void Initialize(Collection collection)
        {
            foreach (GameObject item in _spawned)
            {
                if (item != null)
                {
                    Destroy(item);
                }
            }
            _spawned.Clear();
            _collection = collection;
        }

        public List<T> Prespawn<T>() where T : Component
        {
            var spawned = new List<T>();
            while (!IsFull && _spawned.Count < _prespawnCount && _itemPrefab != null)
            {
                spawned.Add(SpawnNext<T>());
            }
            return spawned;
        }

        public T SpawnNext<T>() where T : Component
        {
            if (IsFull || _itemPrefab == null)
            {
                return null;
            }

            int index = _spawned.Count;
            Transform parent = _container != null ? _container : transform;
            GameObject item = Instantiate(_itemPrefab, parent, false);
            item.SetActive(true);
            _spawned.Add(item);

            var rootContext = item.GetComponent<UIRootContext>();
            if (rootContext != null)
            {
                rootContext.SetContext(_collection.GetBaseItem(index));
            }

            T view = item.GetComponent<T>();
            return view != null ? view : item.AddComponent<T>();
        }
    }
}
