/*
 * Sizes three arrow graphics at Start so that each one spans its row of slots. For each row, the
 * arrow width is the local x distance from the first slot to the last, and its height is a fixed
 * depth. Each row's slot list needs at least one entry.
 */
using System.Collections.Generic;
using S;
using UnityEngine;

namespace Fencing
{
    public class StyleSlotItemAligner : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _powerSlots;
        [SerializeField]
        private List<GameObject> _balanceSlots;
        [SerializeField]
        private List<GameObject> _danceSlots;

        [SerializeField]
        private GameObject _arrowPower;
        [SerializeField]
        private GameObject _arrowBalance;
        [SerializeField]
        private GameObject _arrowDance;

        private float _distanceArrowPower;
        private float _distanceArrowBalance;
        private float _distanceArrowDancer;

        /// <summary>
        /// Height given to every arrow's RectTransform.
        /// </summary>
        private float _depthArrow = 3;

        private Dictionary<string, StyleSchoolType> SchoolAlign = new Dictionary<string, StyleSchoolType>();

        public void Start()
        {
            Align();
        }

        public void Align()
        {
            AlignArrows();
        }

        private void AlignArrows()
        {
            // A width below 1 counts as not yet measured, so repeated Align calls keep the first
            // measured width. A row whose slots give a span below 1 is measured again on every
            // call.
            if (_distanceArrowPower < 1)
            {
                // Example: a first slot at x = -120 and a last slot at x = 180 give a width of
                // 300.
                _distanceArrowPower = _powerSlots[_powerSlots.Count - 1].transform.localPosition.x - _powerSlots[0].transform.localPosition.x;

                RectTransform rt = _arrowPower.transform.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(_distanceArrowPower, _depthArrow);
            }

            if (_distanceArrowBalance < 1)
            {
                _distanceArrowBalance = _balanceSlots[_balanceSlots.Count - 1].transform.localPosition.x - _balanceSlots[0].transform.localPosition.x;

                RectTransform rt = _arrowBalance.transform.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(_distanceArrowBalance, _depthArrow);
            }

            if (_distanceArrowDancer < 1)
            {
                _distanceArrowDancer = _danceSlots[_danceSlots.Count - 1].transform.localPosition.x - _danceSlots[0].transform.localPosition.x;

                RectTransform rt = _arrowDance.transform.GetComponent<RectTransform>();
                rt.sizeDelta = new Vector2(_distanceArrowDancer, _depthArrow);
            }
        }
    }
}
