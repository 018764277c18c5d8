/*
 * Keeps the score and counters of one training session. Each success adds the preset points times
 * the current multiplier. Once the streak reaches the threshold, the multiplier rises by one and
 * the threshold doubles. A failure resets the streak, adds the preset fail points and clamps the
 * score at 0.
 */
using UnityDI;
using S;
using System;
using UnityEngine;

namespace Fencing
{
    public class TrainingData
    {
        [Dependency] private BattleActionsSequencePreset _sequencePreset = null;
        public event Action OnMultiplierIncreased = delegate { };

        private int _successActions;
        private int _failedActions;
        private int _currentMultiplier;
        private int _actionsToIncreaseMultiplier;
        private int _successActionsInRow;
        private int _scores;
        private BattleActionType _actionType;

        public TrainingData(BattleActionType type)
        {
            // Injection has to come first because the next lines read _sequencePreset.
            ContainerHolder.Container.BuildUp(this);
            _actionType = type;
            _currentMultiplier = 1;
            _actionsToIncreaseMultiplier = _sequencePreset.ActionsToIncreaseMultiplier;
        }

        public int SuccessActions
        {
            get
            {
                return _successActions;
            }
        }

        public int FailedActions
        {
            get
            {
                return _failedActions;
            }
        }

        public int CurrentMultiplier
        {
            get
            {
                return _currentMultiplier;
            }
        }

        public int ActionsToIncreaseMultiplier
        {
            get
            {
                return _actionsToIncreaseMultiplier;
            }
        }

        public int Scores
        {
            get
            {
                return _scores;
            }
        }

        public float IncreaseMultiplicatorProgress
        {
            get
            {
                // The fraction of the current threshold reached by the streak; for example, 2 of 4
                // reads 0.5.
                return (float)_successActionsInRow / (float)_actionsToIncreaseMultiplier;
            }
        }

        public int ActionsCount
        {
            get
            {
                return SuccessActions + FailedActions;
            }
        }

        public bool IsDebugMode
        {
            get;
            private set;
        }

        public BattleActionType ActionType
        {
            get
            {
                return _actionType;
            }
        }

        public void SetDebugMode()
        {
            IsDebugMode = true;
        }

        /// <summary>
        /// With threshold 3 and 10 points, the first three successes add 10 each. After the third,
        /// the multiplier becomes 2 and the threshold 6, so the next success adds 20.
        /// </summary>
        public void SucceedAction()
        {
            _scores += _sequencePreset.PointForSuccess * _currentMultiplier;
            _successActions++;
            _successActionsInRow++;

            if (_successActionsInRow >= ActionsToIncreaseMultiplier)
            {
                _currentMultiplier++;
                _successActionsInRow = 0;
                _actionsToIncreaseMultiplier = ActionsToIncreaseMultiplier * 2;
                OnMultiplierIncreased();
            }
        }

        /// <summary>
        /// A failure resets only the streak and never lowers the multiplier. The score is clamped
        /// so it cannot drop below 0.
        /// </summary>
        public void FailedAction()
        {
            _failedActions = FailedActions + 1;
            _successActionsInRow = 0;
            _scores += _sequencePreset.PointsForFail;

            if (_scores < 0)
            {
                _scores = 0;
            }
        }
    }
}
