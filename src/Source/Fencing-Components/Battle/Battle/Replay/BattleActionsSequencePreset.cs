/*
 * Holds inspector-set tuning for a timed sequence of battle actions and exposes it read-only: a
 * speed range (1 to 10 by default), a minimum and maximum delay between actions, points for a
 * success and for a failure (+10 and -5 by default), an overall time, and an action count for
 * raising a multiplier.
 */
using UnityEngine;

namespace Fencing
{
    public class BattleActionsSequencePreset : MonoBehaviour
    {
        [SerializeField] private int _actionsToIncreaseMultiplier;
        [SerializeField] private float _startSpeed = 1.0f;
        [SerializeField] private float _endSpeed = 10.0f;
        [SerializeField] private int _minDelayBetweenActions = 1;
        [SerializeField] private int _maxDelayBetweenActions = 2;
        [SerializeField] private int _pointForSuccess = 10;
        [SerializeField] private int _pointsForFail = -5;
        [SerializeField] private float _overallTime = 10.0f;

        public float StartSpeed =>  _startSpeed;
        public float EndSpeed => _endSpeed;
        public int MinDelayBetweenActions => _minDelayBetweenActions;
        public int MaxDelayBetweenActions => _maxDelayBetweenActions;
        public float OverallTime => _overallTime;
        public int PointForSuccess => _pointForSuccess;
        public int PointsForFail => _pointsForFail;
        public int ActionsToIncreaseMultiplier => _actionsToIncreaseMultiplier;
    }
}
