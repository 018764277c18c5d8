/*
 * Records the player's weapon path during each attack and sets it beside a prerecorded move for
 * visual comparison in the editor. When the player starts an action other than a run,
 * OnPreActionRun saves the start pose, opens an empty real record and picks the best matching
 * stored record. SafeUpdate then adds one frame per animation frame while a stored record is set,
 * and OnActionEnd writes the move distance and clears both records. Positions are kept relative to
 * the start pose, and AttackMoveAnimationCompareData maps them back to draw the two paths frame by
 * frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PestelLib.Log;
using PestelLib.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityDI;
using Fencing.AttackMovesData;

namespace Fencing
{
    public class AttackMovesDebugPredictor : InitableMonoBehaviour
    {
        [Dependency("Player")]
        private PlayerAttack _playerAttack;
        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        private S.MovesAnimationData _animationsData;

        private S.MoveRecordData _storedRecord;
        private S.MoveRecordData _realData;
        private Vector3 _initialPosition;
        private Quaternion _initialRotation;

        [SerializeField]
        private float _gizmoSize = 0.5f;

        private AttackMoveAnimationCompareData _data2Compare;

        protected override void SafeStart()
        {
            base.SafeStart();
            // BuildUp fills the Dependency fields, so it has to run before the handlers are
            // attached to _playerAttack.
            ContainerHolder.Container.BuildUp(this);

            _playerAttack.OnPreActionRun += OnPreActionRun;
            _playerAttack.OnActionEnd += OnActionEnd;

            _animationsData = AttackMovesRecordsReadWrite.GetDatabase();
        }

        private void OnDestroy()
        {
            if (_playerAttack != null)
            {
                _playerAttack.OnPreActionRun -= OnPreActionRun;
                _playerAttack.OnActionEnd -= OnActionEnd;
            }
        }

        private void OnPreActionRun(BattleAction action)
        {
            if (action.Def.Slot == S.BattleActionSlot.AB_RUN) return;

            _initialPosition = _playerAttack.transform.position;
            _initialRotation = _playerAttack.transform.rotation;

            // The real record is created before matching, so even without a stored match
            // OnActionEnd finds it and sets its move distance, while SafeUpdate adds no frames.
            _realData = new S.MoveRecordData();

            var dataBase = _playerConstructor.Gender == S.PlayerChar.Male ? _animationsData.ManRecords : _animationsData.WomanRecords;
            var foundData = new List<S.MoveRecordData>();
            var currentAnim = _playerConstructor.AnimEventDispatcher.AnimId;

            for (int i = 0; i < dataBase.Count; i++)
            {
                var record = dataBase[i];

                // Candidates must match both the action type and the animation the player is in
                // when the action starts, taken from the gender-specific record list.
                if (record.ActionType == action.Type && record.FromAnim == currentAnim)
                {
                    LogUtils.FrameLog($"Active record found {record.FromAnim}::{record.ToAnim}");
                    foundData.Add(record);
                }
            }

            var stepBlendValue = _playerConstructor.Animator.GetFloat("StepDist");
            if (foundData.Count > 1)
            {
                // For step animations several candidates are ordered by how close their
                // BlendParameter is to the animator's StepDist value: with StepDist 0.6, records
                // at 0.5 and 0.2 sort as 0.5 then 0.2. For other animations the database order
                // decides.
                if (currentAnim == S.AnimationId.STEP_FORWARD || currentAnim == S.AnimationId.StepBack)
                {
                    foundData.Sort((a, b) =>
                    {
                        var valA = Mathf.Abs(stepBlendValue - a.BlendParameter);
                        var valB = Mathf.Abs(stepBlendValue - b.BlendParameter);
                        return valA.CompareTo(valB);
                    });
                }
            }

            if (foundData.Count == 0) return;
            _storedRecord = foundData[0];
            LogUtils.FrameLog($"Active record stored {_storedRecord.FromAnim}::{_storedRecord.ToAnim} ({_storedRecord.BlendParameter}::{stepBlendValue})");

            // The compare data keeps a reference to _realData, so frames added later in SafeUpdate
            // show up in the gizmos, and it stays drawn after the action ends.
            _data2Compare = new AttackMoveAnimationCompareData(_realData, _storedRecord, _initialPosition, _initialRotation);

            PredictMove();
        }

        private void PredictMove()
        {
            StartCoroutine(PauseGame(0));
        }

        private IEnumerator PauseGame(float delay)
        {
            yield return new WaitForSeconds(delay);
        }

        public override void SafeUpdate()
        {
            base.SafeUpdate();
            if (_storedRecord == null) return;

            var currentClipInfo = _playerConstructor.Animator.GetCurrentAnimatorClipInfo(0);
            var currentStateInfo = _playerConstructor.Animator.GetCurrentAnimatorStateInfo(0);

            var frameRate = currentClipInfo[0].clip.frameRate;
            var normalTime = currentStateInfo.normalizedTime;
            var clipLength = currentStateInfo.length;
            // The frame index comes from the state's normalized time: a 1 second clip at 30 fps
            // has 30 frames, and normalized time 0.5 gives frame 15.
            var totalFrames = (int)(clipLength * frameRate);
            var currentFrame = (int)(totalFrames * normalTime);

            var r = _playerAttack.Damager.WeaponRoot;
            var t = _playerAttack.Damager.WeaponTip;
            // Weapon points are stored in the space of the pose captured when the action started.
            r = VectorUtils.InverseTransformPoint(_initialPosition, _initialRotation, Vector3.one, r);
            t = VectorUtils.InverseTransformPoint(_initialPosition, _initialRotation, Vector3.one, t);

            S.MoveFrameData frame = null;
            // Several updates within one animation frame overwrite the same entry instead of
            // adding duplicates; a new frame number appends an entry.
            if (_realData.Frames.Count > 0)
            {
                var frameData = _realData.Frames[_realData.Frames.Count - 1];
                if (frameData != null && frameData.FrameNum == currentFrame)
                {
                    frame = frameData;
                }
            }

            if (frame == null)
            {
                frame = new S.MoveFrameData();
                _realData.Frames.Add(frame);
            }

            frame.AttackerPos = VectorUtils.ToProtobufV3(VectorUtils.InverseTransformPoint(_initialPosition, _initialRotation,
                Vector3.one, _playerAttack.transform.position));
            frame.FrameNum = currentFrame;
            frame.WeaponRootPos = VectorUtils.ToProtobufV3(r);
            frame.WeaponTipPos = VectorUtils.ToProtobufV3(t);
            // A frame is Active exactly while the player's damager component is enabled.
            frame.State = _playerAttack.Damager.enabled ? S.MoveFrameState.Active : S.MoveFrameState.Inactive;
        }

        private void OnActionEnd()
        {
            if (_realData == null) return;
            // Only the horizontal distance covered is stored; clearing both records afterwards
            // stops SafeUpdate from recording further frames.
            _realData.MoveDistance = Mathf.Abs(_playerAttack.transform.position.x - _initialPosition.x);

            _realData = null;
            _storedRecord = null;
        }

        private void OnDrawGizmos()
        {
            if (_data2Compare != null)
            {
                _data2Compare.DrawGizmos(_gizmoSize);
            }
        }

    }
}

/// <summary>
/// Holds a recorded and a stored move together with the start pose they are relative to, for
/// drawing side by side.
/// </summary>
public class AttackMoveAnimationCompareData
{
    private readonly S.MoveRecordData _realData;
    private readonly S.MoveRecordData _storedData;

    private readonly Vector3 _initialPos;
    private readonly Quaternion _initialRot;

    public AttackMoveAnimationCompareData(S.MoveRecordData real, S.MoveRecordData stored, Vector3 initialPos, Quaternion initialRot)
    {
        _realData = real;
        _storedData = stored;

        _initialPos = initialPos;
        _initialRot = initialRot;
    }

    public void DrawGizmos(float size)
    {
        // Pairs frames by index, up to the shorter record; stored frames are drawn green and
        // recorded ones red, with the attacker position at double the sphere size.
        for (int i = 0; i < _realData.Frames.Count && i < _storedData.Frames.Count; i++)
        {
            var realFrame = new AttackMoveDataConverted(_initialPos, _initialRot, _realData.Frames[i]);
            var storedFrame = new AttackMoveDataConverted(_initialPos, _initialRot, _storedData.Frames[i]);

            var rp = realFrame.AttackerPos;
            var rr = realFrame.WeaponRootPos;
            var rt = realFrame.WeaponTipPos;

            var sp = storedFrame.AttackerPos;
            var sr = storedFrame.WeaponRootPos;
            var st = storedFrame.WeaponTipPos;

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(sp, size * 2);
            Gizmos.DrawSphere(sr, size);
            Gizmos.DrawSphere(st, size);
            Gizmos.DrawLine(sr, st);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(rp, size * 2);
            Gizmos.DrawSphere(rr, size);
            Gizmos.DrawSphere(rt, size);
            Gizmos.DrawLine(rr, rt);
        }
    }
}
