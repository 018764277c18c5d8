// Stand-in for the maker's framework (PestelLib.ObjectsPool): PoolManager reuses despawned (deactivated) instances of a prefab before making new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.ObjectsPool
{
    // Marks a component whose object is meant to live in a pool.
    public interface IPoolableObject
    {
    }

    public class PoolManager : MonoBehaviour
    {
        private readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
        private readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
        private readonly HashSet<GameObject> _despawned = new HashSet<GameObject>();

        public GameObject Spawn(GameObject prefab)
        {
            Stack<GameObject> free;
            if (_free.TryGetValue(prefab, out free))
            {
                while (free.Count > 0)
                {
                    GameObject pooled = free.Pop();
                    _despawned.Remove(pooled);
                    if (pooled != null)
                    {
                        pooled.transform.SetParent(null);
                        pooled.SetActive(true);
                        return pooled;
                    }
                }
            }
            GameObject instance = Instantiate(prefab);
            _prefabOf[instance] = prefab;
            return instance;
        }

        public void Despawn(GameObject instance)
        {
            if (instance == null)
            {
                return;
            }
            GameObject prefab;
            if (!_prefabOf.TryGetValue(instance, out prefab))
            {
                Destroy(instance);
                return;
            }
            if (!_despawned.Add(instance))
            {
                return;
            }
            instance.SetActive(false);
            instance.transform.SetParent(transform);
            Stack<GameObject> free;
            if (!_free.TryGetValue(prefab, out free))
            {
                free = new Stack<GameObject>();
                _free[prefab] = free;
            }
            free.Push(instance);
        }
    }
}
