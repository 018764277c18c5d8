/*
 * Turns battle results and sportsman events into player-facing events for one sportsman. Round
 * results become win or lose, battle end is passed on, and round-begin and prepare-for-battle from
 * the sportsman are relayed. Subscriptions are made in SafeStart after dependencies are injected,
 * and the mediator handlers are removed again in OnDestroy.
 */
using System;
using UnityDI;

namespace Fencing
{
    public class PlayerMiscActions : InitableMonoBehaviour
    {
        /// <summary>
        /// Every event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event Action OnSportsmanWin = () => { };

        public event Action OnSportsmanLoose = () => { };

        public event Action OnBattleEnd = () => { };

        public event Action OnRoundBegin = () => { };

        public event Action OnPrepareForBattle = () => { };

        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency]
        private Sportsman _sportsman;

        protected override void SafeStart()
        {
            // Injection must come first: the two dependency fields stay null until BuildUp fills
            // them, and the subscriptions below would fail.
            ContainerHolder.Container.BuildUp(this);
            _gameBbMediator.OnBattleResult += OnRoundFinish;
            _gameBbMediator.OnBattleEnd += BattleEnd;

            _sportsman.OnRoundBegin += () =>
            {
                OnRoundBegin();
            };

            _sportsman.OnPrepareForBattle += () =>
            {
                OnPrepareForBattle();
            };
        }

        private void OnDestroy()
        {
            // The null check covers destruction before SafeStart ran, when nothing was subscribed.
            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnBattleResult -= OnRoundFinish;
                _gameBbMediator.OnBattleEnd -= BattleEnd;
            }
        }

        private void OnRoundFinish()
        {
            // Tutorial rounds raise neither win nor lose.
            if (_gameBbMediator.RoundLogic != null && _gameBbMediator.RoundLogic.IsTutorial())
            {
                return;
            }

            // A win needs both the max-points flag and strictly more points than the opponent.
            // Anything else counts as a loss, including a 5–5 tie at max points or a lead while
            // the max is not reached.
            if (_gameBbMediator.IsMaxPoints && _sportsman.Points > _sportsman.Opponent.Points)
            {
                OnSportsmanWin();
            }
            else
            {
                OnSportsmanLoose();
            }
        }

        private void BattleEnd()
        {
            OnBattleEnd();
        }
    }
}
