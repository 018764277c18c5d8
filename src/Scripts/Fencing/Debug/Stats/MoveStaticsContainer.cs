/*
 * Adds up the absolute distance between each recorded start and end position and resets the total
 * when it is read.
 */
using System;
using UnityEngine;

namespace Fencing
{
    public class MoveStaticsContainer
    {
        private float _startingPosition;

        private float _endPosition;

        private float _distanceTraveled;

        public MoveStaticsContainer()
        {
        }

        /// <summary>
        /// The read is destructive: a total of 4.6 returns 5, and all three fields return to 0.
        /// </summary>
        public float ResultDistanceTraveled
        {
            get
            {
                float result = Mathf.Round(_distanceTraveled);
                ClearStats();

                return result;
            }
        }

        /// <summary>
        /// Only records the position, and nothing is added until InitEndPosition is called.
        /// </summary>
        public void InitStartPosition(float position)
        {
            _startingPosition = position;
        }

        /// <summary>
        /// Each call adds the gap from the last start, so start 0 then ends 3 and 5 gives 3 + 5 =
        /// 8.
        /// </summary>
        public void InitEndPosition(float position)
        {
            _endPosition = position;
            AddDistanceTraveled();
        }

        private void AddDistanceTraveled()
        {
            _distanceTraveled += Math.Abs(_endPosition - _startingPosition);
        }

        private void ClearStats()
        {
            _startingPosition = 0f;
            _endPosition = 0f;
            _distanceTraveled = 0f;
        }
    }
}
