/*
 * Every frame, moves this object's children to the positions of the matching slots, child i to
 * slot i, so it needs at least as many children as slots.
 */
using System.Collections.Generic;
using S;
using UnityEngine;

namespace Fencing
{
    public class StyleActionItemAligner : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _slots;

        public void Update()
        {
            Align();
        }

        public void Align()
        {            
            for (int i = 0; i < _slots.Count; i++)
            {
                transform.GetChild(i).position = _slots[i].transform.position;
            }
        }
    }
}
