/*
 * Serializable pairing of a background id with the prefab used for it.
 */
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class CampaignMMXCityToPrefab 
    {
        public string BackgroundId;
        public GameObject Prefab;  
    }
}
