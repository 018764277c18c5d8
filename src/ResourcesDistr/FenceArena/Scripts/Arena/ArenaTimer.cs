/*
 * Shows the round's clock, GameBBMediator.RoundTime, as three segment digits: minutes, tens of
 * seconds and units of seconds. SafeStart builds the SegmentDigitMesh and shows 0:00. SafeUpdate
 * redraws only when the whole-second value changes.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaTimer : InitableMonoBehaviour
    {
        [Dependency] private GameBBMediator _gameBbMediator;

        [SerializeField]
        private MeshFilter _digitsRenderers;
        [SerializeField]
        private int _digitsDuplicate;

        private SegmentDigitMesh _digits;

        /// <summary>
        /// Starts at int.MaxValue, so the first SafeUpdate differs from any smaller round time and
        /// draws the digits.
        /// </summary>
        private int _lastSecond = int.MaxValue;

        protected override void SafeStart()
        {
            _digits = new SegmentDigitMesh(_digitsRenderers, _digitsDuplicate);
            Reset();
        }

        public override void SafeUpdate()
        {
            if ((int)_gameBbMediator.RoundTime == _lastSecond)
            {
                return;
            }

            _lastSecond = (int)_gameBbMediator.RoundTime;
            UpdateDigits();
        }

        /// <summary>
        /// Splits RoundTime into digits by truncation. 125.7 gives minutes 2, deciSeconds (int)(5.7
        /// / 10) = 0, oneSeconds 5, shown as 2:05; 47.3 gives 0, 4, 7. Minutes fill a single digit
        /// slot.
        /// </summary>
        private void UpdateDigits()
        {
            var roundTime = _gameBbMediator.RoundTime;
            var minutes = (int)(roundTime / 60);
            var deciSeconds = (int)((roundTime - minutes * 60) / 10);
            var oneSeconds = (int)(roundTime - (minutes * 60) - (deciSeconds * 10));

            _digits.SetValue(minutes, 0);
            _digits.SetValue(deciSeconds, 1);
            _digits.SetValue(oneSeconds, 2);

        }

        private void Reset()
        {
            _digits.SetValue(0,0);
            _digits.SetValue(0,1);
            _digits.SetValue(0,2);
        }
    }
}
