/*
 * Startup task that injects its UpdateProvider and runs a coroutine on it. The coroutine calls
 * OnComplete only after the current frame has ended.
 */
using PestelLib.Utils;
using PestelLib.TaskQueueLib;
using UnityDI;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Fencing.Initialization
{
    /// <summary>
    /// Delay initialization for 1 frame.
    /// </summary>
    public class TaskDelayOneFrame : Task
    {
        [Dependency]
        private UpdateProvider _updateProvider;

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);

            _updateProvider.StartCoroutine(Finish());
        }

        private IEnumerator Finish()
        {
            // Resumes once everything in this frame has been rendered.
            yield return new WaitForEndOfFrame();

            OnComplete(this);
        }
    }
}
