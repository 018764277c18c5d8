// Stand-in for the maker's framework (PestelLib.Utils.UpdateProvider): raises OnUpdate every frame and a lazy update once a second.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.Utils
{
    public class UpdateProvider : MonoBehaviour
    {
        public event Action OnUpdate;

        public readonly LazyUpdateList LazyUpdate = new LazyUpdateList();

        private void Update()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
            LazyUpdate.Tick(Time.unscaledDeltaTime);
        }
    }

    // Callbacks called once per Interval (real time); an owner's callback is skipped while the owner is inactive and dropped once it is destroyed.
    public class LazyUpdateList
    {
        private class Entry
        {
            public Action Callback;
            public GameObject Owner;
            public bool HasOwner;
        }

        public float Interval = 1f;

        private readonly List<Entry> _entries = new List<Entry>();
        private float _elapsed;

        public void Add(Action callback, GameObject owner = null)
        {
            _entries.Add(new Entry { Callback = callback, Owner = owner, HasOwner = !ReferenceEquals(owner, null) });
        }

        public void Remove(Action callback)
        {
            _entries.RemoveAll(e => e.Callback == callback);
        }

        public void Tick(float deltaTime)
        {
            _elapsed += deltaTime;
            if (_elapsed < Interval)
            {
                return;
            }
            _elapsed = 0f;
            foreach (Entry entry in _entries.ToArray())
            {
                if (entry.HasOwner)
                {
                    if (entry.Owner == null)
                    {
                        _entries.Remove(entry);
                        continue;
                    }
                    if (!entry.Owner.activeInHierarchy)
                    {
                        continue;
                    }
                }
                entry.Callback();
            }
        }
    }
}
