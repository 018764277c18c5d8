/*
 * Predicts, from a recorded attack move, whether and when a sportsman will be struck. The
 * constructor takes the opponent dispatcher's current move record and attack start pose. It walks
 * the record frame by frame through IsMoveEffecient to find the first frame whose weapon segment
 * would hit the owner while the damager is active, then counts the inactive frames at the start of
 * the record. The results are read back through the two getters: when no record exists both stay
 * 0, and when no hit is found the frame count is -1.
 */
using DG.Tweening;
using PestelLib.Log;
using PestelLib.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityDI;

namespace Fencing.AttackMovesData
{
    public class CurrentActionPredictedData
    {
        public readonly S.MoveRecordData MoveRecord;

        private readonly int _predictedFramesToReceiveDamage;
        private readonly int _predictedFramesBeforeDamagerActive;
        private readonly Sportsman _owner;

        private AttackMoveIngameDebug _attackMoveIngameDebug;

        /// <summary>
        /// owner is the sportsman being attacked and is also passed as the hit target;
        /// CheckAndStoreRay later requires it to be an AISportsman.
        /// </summary>
        public CurrentActionPredictedData(BattleAction action, MovesAnimationDataDispatcher opponentMoveDispatcher, Sportsman owner)
        {
            _owner = owner;
            var initPosition = opponentMoveDispatcher.StartAttackPosition;
            var initRotation = opponentMoveDispatcher.StartAttackRotation;

            MoveRecord = opponentMoveDispatcher.CurrentMoveData;

            if (MoveRecord == null)
            {
                Debug.LogWarning("No predicted data");
                return;
            }

            _predictedFramesToReceiveDamage = IsMoveEffecient(MoveRecord, owner, initPosition, initRotation);

            // A hit at frame 0 returns 0 and, like -1, leaves the inactive-frame count at 0. For a
            // positive result the loop counts leading Inactive frames and stops at the first other
            // state, so states Inactive, Inactive, Active give 2.
            if (_predictedFramesToReceiveDamage > 0)
            {
                _predictedFramesBeforeDamagerActive = 0;
                for (int i = 0; i < MoveRecord.Frames.Count; i++)
                {
                    if (MoveRecord.Frames[i].State == S.MoveFrameState.Inactive)
                    {
                        _predictedFramesBeforeDamagerActive++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        public int GetPredictedFramesToReceiveDamage()
        {
            return _predictedFramesToReceiveDamage;
        }

        public int GetPredictedFramesBeforeDamagerActive()
        {
            return _predictedFramesBeforeDamagerActive;
        }

        public void DrawDebugInfo()
        {
            if (_attackMoveIngameDebug == null) return;
            foreach (var r in _attackMoveIngameDebug.Rays)
            {
                Gizmos.color = r.IsHittedTarget ? Color.red : Color.yellow;
                Gizmos.DrawSphere(r.FromPoint, 0.01f);
                Gizmos.DrawSphere(r.ToPoint, 0.01f);
                Gizmos.DrawLine(r.FromPoint, r.ToPoint);
            }
        }

        /// <summary>
        /// Проверяет, что опонент будет задет в скоре
        /// возвращает количество фреймов до попадания, -1 в противном случае
        /// </summary>
        /// <returns>количество фреймов до попадания или -1</returns>
        private int IsMoveEffecient(S.MoveRecordData moveData, Sportsman target, Vector3 initialTargetPos, Quaternion initialTargetRot)
        {
            // Set once a weapon segment reaches the target during an inactive frame, so the next
            // Active frame counts as the hit even before its own geometry is checked.
            bool wasRayInFrontOfTarget = false;

            for (var frameIt = 0; frameIt < moveData.Frames.Count; frameIt++)
            {
                var frameData = moveData.Frames[frameIt];
                if (wasRayInFrontOfTarget && frameData.State == S.MoveFrameState.Active)
                {
                    return frameIt;
                }

                var animationFrame = new AttackMoveDataConverted(initialTargetPos, initialTargetRot, frameData);
                var checkRayDirection = (animationFrame.WeaponTipPos - animationFrame.WeaponRootPos).normalized;

                // Frames whose blade points along the target's forward direction are skipped and
                // get no hit test, not even interpolated ones.
                if (Vector3.Dot(checkRayDirection, target.transform.forward) > 0) continue;

                var isOpponentHit = CheckAndStoreRay(animationFrame.WeaponRootPos, animationFrame.WeaponTipPos, target);
                if (isOpponentHit)
                {
                    if (frameData.State == S.MoveFrameState.Active)
                    {
                        return frameIt;
                    }
                    wasRayInFrontOfTarget = true;
                }
                else if (frameIt > 0)
                {
                    var prevData = moveData.Frames[frameIt - 1];
                    var prevFrame = new AttackMoveDataConverted(initialTargetPos, initialTargetRot, prevData);

                    var dist = Vector3.Distance(prevFrame.WeaponTipPos, animationFrame.WeaponTipPos);

                    // When the tip moved more than 0.1 since the previous frame and this frame
                    // missed, extra samples between the two poses are tested: for a distance of
                    // 0.35, steps is 3 and lerpStep 0.25, so points at 0.25, 0.5 and 0.75 are
                    // checked.
                    if (dist > 0.1f)
                    {
                        var steps = (int)(dist / 0.1f);
                        var lerpStep = 1f / (steps + 1);
                        var lerpPoint = lerpStep;
                        while (steps > 0)
                        {
                            var weaponRootLerp = Vector3.Lerp(prevFrame.WeaponRootPos, animationFrame.WeaponRootPos, lerpPoint);
                            var weaponTipLerp = Vector3.Lerp(prevFrame.WeaponTipPos, animationFrame.WeaponTipPos, lerpPoint);

                            isOpponentHit = CheckAndStoreRay(weaponRootLerp, weaponTipLerp, target);
                            if (isOpponentHit)
                            {
                                if (frameData.State == S.MoveFrameState.Active)
                                {
                                    return frameIt;
                                }
                                wasRayInFrontOfTarget = true;
                                break;
                            }

                            steps--;
                            lerpPoint += lerpStep;
                        }
                    }
                }
            }

            return -1;
        }

        private bool CheckAndStoreRay(Vector3 weaponRoot, Vector3 weaponTip, Sportsman target)
        {
            // The hit tolerance passed to IsRayWillHitMe widens from 1.1 to 1.4 when the owner's
            // CurrentSpeed exceeds 1.
            var distFactor = ((AISportsman)_owner).CurrentSpeed > 1 ? 1.4f : 1.1f;
            var isHitted = target.IsRayWillHitMe(weaponRoot, weaponTip, distFactor);
            return isHitted;
        }
    }
}
