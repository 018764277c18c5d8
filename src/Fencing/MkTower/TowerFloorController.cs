/*
 * Animates the tower floor display on a LeaderboardContext from the last tower level to the
 * current one using a DOTween tween. The constructor stores its dependencies and starts the
 * movement at once. BeginMove either sets the floor directly or tweens TowerFloorProgress from
 * oldLvl / NumberOfFloors to newLvl / NumberOfFloors over 3 seconds, updating TowerFloor from
 * progress thresholds. FastUpdate jumps to the current level without animation, and Deinit stops
 * the running tween.
 */
using DG.Tweening;
using PestelLib.SharedLogic;
using UnityEngine;
using S;
using System.Diagnostics;

namespace Fencing
{

    public class TowerFloorController
    {
        private const float TimeToFill = 4;

        [SerializeField]
        private SharedLogicCore _sharedLogicCore;

        private LeaderboardContext _leaderboardContext;

        /// <summary>
        /// Progress is level / NumberOfFloors; for example, level 1 gives 0.5 and level 2 gives
        /// 1.0.
        /// </summary>
        public static float NumberOfFloors = 2;

        private Tween _tween = null;

        public TowerFloorController(LeaderboardContext leaderboardContext, SharedLogicCore sharedLogicCore)
        {
            _sharedLogicCore = sharedLogicCore;
            _leaderboardContext = leaderboardContext;

            StartFloorMovement();
        }

        public void StartFloorMovement()
        {
            BeginMove();
        }

        public void UpdateController()
        {
            BeginMove();
        }

        public void FastUpdate()
        {
            // TowerLevel is cast to int, which drops any fraction.
            int newEtalon = (int)_sharedLogicCore.Context.MkTowerModule.TowerLevel;
            _leaderboardContext.TowerFloor = newEtalon;
            _leaderboardContext.TowerFloorProgress = newEtalon / NumberOfFloors;
        }

        public void Deinit()
        {
            if (_tween == null)
                return;

            _tween.Kill();
        }

        private void BeginMove()
        {
            int newLvl = (int)_sharedLogicCore.Context.MkTowerModule.TowerLevel;
            int oldLvl = _sharedLogicCore.Context.MkTowerModule.LastTowerLevel;

            // When the level has not changed, the final values are set directly and no tween is
            // created.
            if (_sharedLogicCore.Context.MkTowerModule.LastTowerLevel == newLvl)
            {
                _leaderboardContext.TowerFloor = newLvl;
                _leaderboardContext.TowerFloorProgress = newLvl / NumberOfFloors;
                return;
            }

            // The old values are written first, because the tween's getter reads
            // TowerFloorProgress as its start value.
            _leaderboardContext.TowerFloorProgress = oldLvl / NumberOfFloors;
            _leaderboardContext.TowerFloor = oldLvl;

            _tween = DOTween.To((() => { return _leaderboardContext.TowerFloorProgress; }), (progress) =>
            {
                _leaderboardContext.TowerFloorProgress = progress;

                // Progress below 0.45 gives floor 0, progress strictly between 0.45 and 0.5 gives
                // floor 1, and progress above 0.85 up to 1 gives floor 2. Exactly 0.45, and 0.5 to
                // 0.85, leave the floor unchanged, so a tween from 0.5 to 1 keeps the old floor
                // until it passes 0.85.
                if (progress > 0.45f && progress < 0.5f)
                {
                    _leaderboardContext.TowerFloor = 1;
                    return;
                }

                if (progress > 0.85f && progress <= 1f)
                {
                    _leaderboardContext.TowerFloor = 2;
                    return;
                }

                if (progress < 0.45f)
                {
                    _leaderboardContext.TowerFloor = 0;
                }
            }, (newLvl / NumberOfFloors), 3f);

        }

        /// <summary>
        /// Calls are removed during compilation unless TOWER_FLOOR_CONTROLLER_LOG is defined.
        /// </summary>
        [Conditional("TOWER_FLOOR_CONTROLLER_LOG")]
        private void Log(string message, Color color)
        {
        }
    }
}
