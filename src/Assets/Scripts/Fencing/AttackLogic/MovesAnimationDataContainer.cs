/*
 * Loads the attack move record database in Start and exposes it through Data, which is null until
 * then.
 */
using UnityEngine;

namespace Fencing.AttackMovesData
{
    public class MovesAnimationDataContainer : MonoBehaviour
    {
        public S.MovesAnimationData Data { get; private set; }
        // Use this for initialization

        void Start()
        {
            Data = AttackMovesRecordsReadWrite.GetDatabase();
        }
    }
}
