/*
 * Activates the assigned object four seconds after this component starts, unless it is already
 * active.
 */
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class CampaignMMXEventModelAntifail : MonoBehaviour
    {
        [SerializeField]
        private GameObject _antifailObj;

        /// <summary>
        /// Unity runs Start as a coroutine because it returns IEnumerator.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForSeconds(4);
            if (!_antifailObj.activeSelf)
            {
                _antifailObj.SetActive(true);
            }
        }
    }
}
