/*
 * Shows both scores on two-digit segment displays. The four digit meshes are wrapped on the first
 * battle prepare and set to zero. After that, every hit or round finish rereads both scores from
 * the round logic and redraws the units and tens, hiding the tens digit for scores under ten.
 */
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaHitDigits : ArenaDynamicObject
    {
        [SerializeField]
        private MeshFilter _plrDigitUnitMesh;

        [SerializeField]
        private MeshFilter _plrDigitTenMesh;

        [SerializeField]
        private MeshFilter _oppDigitUnitMesh;

        [SerializeField]
        private MeshFilter _oppDigitTenMesh;

        [SerializeField]
        private int _digitsDuplicate;

        private SegmentDigitMesh _plrDigitUnit;
        private SegmentDigitMesh _oppDigitUnit;
        private SegmentDigitMesh _plrDigitTen;
        private SegmentDigitMesh _oppDigitTen;

        private GameBBMediator _gameMediator;

        /// <summary>
        /// This has to run before any hit or round-finish hook, because it creates the wrappers and
        /// resolves the mediator those hooks use.
        /// </summary>
        public override void OnBattlePrepare()
        {
            if (_gameMediator == null)
            {
                _gameMediator = ContainerHolder.Container.Resolve<GameBBMediator>();
            }

            // Each wrapper is built once and kept across battles; later calls only reset the
            // display.
            if (_plrDigitUnit == null)
            {
                _plrDigitUnit = new SegmentDigitMesh(_plrDigitUnitMesh, _digitsDuplicate);
            }

            if (_oppDigitUnit == null)
            {
                _oppDigitUnit = new SegmentDigitMesh(_oppDigitUnitMesh, _digitsDuplicate);
            }

            if (_plrDigitTen == null)
            {
                _plrDigitTen = new SegmentDigitMesh(_plrDigitTenMesh, _digitsDuplicate);
            }

            if (_oppDigitTen == null)
            {
                _oppDigitTen = new SegmentDigitMesh(_oppDigitTenMesh, _digitsDuplicate);
            }

            Reset();
        }

        public override void OnOpponentHit(int hits)
        {
            base.OnOpponentHit(hits);

            // The hits argument is not used for the display; the points for both sides come from
            // the round logic.
            SetPoints();
        }

        public override void OnPlayerHit(int hits)
        {
            base.OnPlayerHit(hits);

            SetPoints();
        }

        public override void OnRoundFinish()
        {
            SetPoints();
        }

        private void SetPoints()
        {
            SetIndividualPoints(true, _gameMediator.RoundLogic.GetPlayerPoints());
            SetIndividualPoints(false, _gameMediator.RoundLogic.GetOpponentPoints());
        }

        private void SetIndividualPoints(bool isPlayer, int points)
        {
            // For example, 37 gives unit 7 and ten 3. 137 also shows 3 and 7, because the hundreds
            // are dropped.
            var unit = points % 10;
            var ten = points % 100 / 10;

            SegmentDigitMesh unitDigit, tenDigit;

            if (isPlayer)
            {
                unitDigit = _plrDigitUnit;
                tenDigit = _plrDigitTen;
            }
            else
            {
                // For an opponent score under ten, the two meshes swap roles. With 7, the tens
                // mesh shows 7, and the unit mesh shows 0 and is hidden below.
                if (points < 10)
                {
                    unitDigit = _oppDigitTen;
                    tenDigit = _oppDigitUnit;
                }
                else
                {
                    unitDigit = _oppDigitUnit;
                    tenDigit = _oppDigitTen;
                }
            }

            unitDigit.SetValue(unit);
            tenDigit.SetValue(ten);

            unitDigit.SetEnabled(true);
            tenDigit.SetEnabled(points > 9);
        }

        private void Reset()
        {
            // Only two wrappers are checked here; OnBattlePrepare creates all four before it calls
            // this.
            if (_plrDigitUnit == null || _oppDigitUnit == null)
            {
                return;
            }

            SetIndividualPoints(true, 0);
            SetIndividualPoints(false, 0);
        }
    }
}
