using System.Collections;
using UnityEngine;

namespace UnityDI
{
    // Base of the scene behaviours that take [Dependency] members: once the game's container exists
    // (ContainerHolder.Container), fills them, calls SafeStart once, then SafeUpdate every frame while enabled.
    // It keeps to OnEnable and a coroutine, so subclasses stay free to write their own Awake/Start/Update.
    public abstract class InitableMonoBehaviour : MonoBehaviour
    {
        private bool _builtUp;
        private int _runId;

        public bool Initialized { get; private set; }

        protected virtual void OnEnable()
        {
            TryBuildUp();
            StartCoroutine(Run(++_runId));
        }

        private void TryBuildUp()
        {
            if (_builtUp || ContainerHolder.Container == null)
            {
                return;
            }

            _builtUp = true;
            ContainerHolder.Container.BuildUp(this);
        }

        private IEnumerator Run(int runId)
        {
            yield return null;

            while (ContainerHolder.Container == null)
            {
                yield return null;
            }

            TryBuildUp();

            if (!Initialized)
            {
                SafeStart();
                Initialized = true;
            }

            while (runId == _runId)
            {
                yield return null;
                if (runId == _runId && enabled)
                {
                    SafeUpdate();
                }
            }
        }

        protected virtual void SafeStart()
        {
        }

        public virtual void SafeUpdate()
        {
        }
    }
}
