using System.Collections;
using Fencing;
using UnityEngine;

namespace UnityDI
{
    // Base of the scene behaviours that take [Dependency] members. During the start, TaskCallInit hands each active one
    // OnInitDone (IInitable, in Priority order) once the container, the player state and the players exist: it fills them
    // and calls SafeStart once. One enabled later (or missed by TaskCallInit) does so itself, a frame after it is enabled
    // and the start's init is done (GameInitState.InitComplete). Then SafeUpdate runs every frame while enabled.
    // It keeps to OnEnable and a coroutine, so subclasses stay free to write their own Awake/Start/Update.
    public abstract class InitableMonoBehaviour : MonoBehaviour, IInitable
    {
        private int _runId;

        public bool Initialized { get; private set; }

        public int Priority { get; set; }

        protected virtual void OnEnable()
        {
            StartCoroutine(Run(++_runId));
        }

        public void OnInitDone()
        {
            if (!Initialized && isActiveAndEnabled)
            {
                Init();
            }
        }

        private void Init()
        {
            Initialized = true;
            ContainerHolder.Container.BuildUp(this);
            SafeStart();
        }

        private IEnumerator Run(int runId)
        {
            yield return null;

            while (!Initialized && !GameInitState.InitComplete)
            {
                yield return null;
            }

            if (!Initialized)
            {
                Init();
                yield return null;
            }

            while (runId == _runId)
            {
                if (enabled)
                {
                    SafeUpdate();
                }
                yield return null;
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
