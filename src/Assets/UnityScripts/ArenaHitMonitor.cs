/*
 * Tints a row of indicators per side to show that side's hit count. Every indicator returns to the
 * default colour on battle prepare, round prepare and battle end.
 */
using Fencing;
using UnityEngine;

namespace Fencing
{
    public class ArenaHitMonitor : ArenaDynamicObject
    {
        [SerializeField] private MeshRenderer[] _playerHitIndicators;
        [SerializeField] private MeshRenderer[] _opponentHitIndicators;

        [SerializeField] private Color _defaultColor;
        [SerializeField] private Color _playerColor;
        [SerializeField] private Color _opponentColor;

        public override void OnBattlePrepare()
        {
            ResetIndicators();
        }

        public override void OnRoundPrepare()
        {
            ResetIndicators();
        }

        public override void OnBattleEnd()
        {
            ResetIndicators();
        }

        public override void OnPlayerHit(int hits)
        {
            // A count above the number of indicators is ignored entirely rather than capped: 6
            // hits with 5 indicators changes nothing.
            if (hits < 0 || hits > _playerHitIndicators.Length)
            {
                return;
            }

            SetColor(_playerHitIndicators, hits, _playerColor);
        }

        public override void OnOpponentHit(int hits)
        {
            if (hits < 0 || hits > _opponentHitIndicators.Length)
            {
                return;
            }

            SetColor(_opponentHitIndicators, hits, _opponentColor);
        }

        private void ResetIndicators()
        {
            SetColor(_playerHitIndicators, _playerHitIndicators.Length, _defaultColor);
            SetColor(_opponentHitIndicators, _opponentHitIndicators.Length, _defaultColor);
        }

        /// <summary>
        /// Only the first count indicators are tinted. A count of 3 colours indicators 0 to 2 and
        /// leaves the rest as they were, so a falling count does not clear the extras.
        /// </summary>
        private void SetColor(MeshRenderer[] indicators, int count, Color color)
        {
            for (var i = 0; i < count; i++)
            {
                indicators[i].material.SetColor("_TintColor", color);
            }
        }
    }
}
