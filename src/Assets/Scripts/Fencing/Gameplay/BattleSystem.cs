/*
 * Injects its dependencies at Start; its OnDestroy is empty.
 */
using UnityEngine;
using UnityDI;

namespace Fencing
{
    public class BattleSystem : MonoBehaviour
    {
        void Start () 
	    {
            ContainerHolder.Container.BuildUp(this);
	    }

        private void OnDestroy()
        {
            
        }
    }
}
