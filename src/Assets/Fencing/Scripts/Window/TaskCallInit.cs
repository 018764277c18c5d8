/*
 * A queue task that gathers IInitable components from every GameObject found and invokes
 * OnInitDone in ascending Priority order. It then sets GameInitState.InitComplete and reports
 * completion.
 */
using System.Collections.Generic;
using System.Linq;
using PestelLib.SharedLogic.Defs;
using PestelLib.TaskQueueLib;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class TaskCallInit : Task
    {
        public override void Run()
        {
            // locate all objects  implementing IInitable interface in scene and call OnInitDone() on them sorted by priority
            var objs = Object.FindObjectsOfType<GameObject>();
            List<IInitable> inits = new List<IInitable>();

            foreach(var obj in objs)
            {
                inits.AddRange(obj.GetComponents<IInitable>());
            }

            // OrderBy is a stable sort, so components with equal priorities keep the order in
            // which objects and components were found.
            var sorted = inits.OrderBy(x => x.Priority);
            foreach(var init in sorted)
            {
                init.OnInitDone();
            }

            GameInitState.InitComplete = true;

            OnComplete(this);
        }
    }
}
