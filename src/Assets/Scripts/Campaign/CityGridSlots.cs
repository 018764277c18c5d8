/*
 * Holds a list of slot transforms assigned in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fencing
{
    public class CityGridSlots : MonoBehaviour
    {
        public List<Transform> Slots;
    }
}
