// Stand-in for the maker's framework (PestelLib.MecanimTransitionStorage.TransitionStorage): the animator's transition durations, by source state hash and target state name.
using System.Collections.Generic;
using UnityEngine;

namespace PestelLib.MecanimTransitionStorage
{
    public class TransitionStorage : ScriptableObject
    {
        public Dictionary<int, Dictionary<string, float>> TransitionsDictionary = new Dictionary<int, Dictionary<string, float>>();
    }
}
