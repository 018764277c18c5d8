// Stand-in for the maker's framework (DelayedInvokingSystem; the files find it in namespace Fencing): calls an action on the next frame or after a delay (game time).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class DelayedInvokingSystem : MonoBehaviour
    {
        private class Pending
        {
            public Action Action;
            public int AfterFrame;
            public float AtTime;
        }

        private readonly List<Pending> _pending = new List<Pending>();

        public void ExecutInNextFrame(Action action)
        {
            _pending.Add(new Pending { Action = action, AfterFrame = Time.frameCount, AtTime = float.MinValue });
        }

        public void InvokeDelayed(Action action, float delay)
        {
            _pending.Add(new Pending { Action = action, AfterFrame = int.MinValue, AtTime = Time.time + delay });
        }

        private void Update()
        {
            foreach (Pending p in _pending.ToArray())
            {
                if (Time.frameCount > p.AfterFrame && Time.time >= p.AtTime)
                {
                    _pending.Remove(p);
                    if (p.Action != null)
                    {
                        p.Action();
                    }
                }
            }
        }
    }
}
