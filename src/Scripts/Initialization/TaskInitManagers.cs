/*
 * Startup task that injects its dependencies, which resolves the MkTowerManager singleton from the
 * container, and then completes immediately.
 */
using PestelLib.TaskQueueLib;
using UnityDI;

namespace Fencing
{
    class TaskInitManagers : Task
    {
        [Dependency]
        private MkTowerManager _mkTower;

        public TaskInitManagers()
        {

        }

        public override void Run()
        {
            ContainerHolder.Container.BuildUp(this);

            OnComplete(this);
        }
    }
}
