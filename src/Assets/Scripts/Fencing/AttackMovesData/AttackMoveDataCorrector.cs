/*
 * Maps recorded per-frame attack data into the scene and follows the animator's progress through
 * those records. AttackMoveDataConverted takes one MoveFrameData and transforms its positions from
 * the local space given by an initial position and rotation. AttackMoveDataCorrector computes the
 * current frame of the animator's layer 0 on each Update. When that frame changes, it looks up the
 * record with that frame number and the dispatcher's current AnimId, scanning forward from the
 * last match.
 */
using S;
using UnityEngine;

namespace Fencing.AttackMovesData
{
    public struct AttackMoveDataConverted
    {
        public readonly Vector3 WeaponRootPos;
        public readonly Vector3 WeaponTipPos;
        public readonly Vector3 AttackerPos;
        public readonly Vector3 HeadHitBoxPos;
        public readonly Vector3 ChestHitBoxPos;

        /// <summary>
        /// Each point is converted to a Unity vector and then passed through TransformPoint with
        /// initPos and initRot.
        /// </summary>
        public AttackMoveDataConverted(Vector3 initPos, Quaternion initRot, S.MoveFrameData data)
        {
            AttackerPos = data.AttackerPos.ToUnityV3();
            WeaponRootPos = data.WeaponRootPos.ToUnityV3();
            WeaponTipPos = data.WeaponTipPos.ToUnityV3();
            HeadHitBoxPos = data.HeadCollisionPos.ToUnityV3();
            ChestHitBoxPos = data.ChestCollisionPos.ToUnityV3();

            AttackerPos = VectorUtils.TransformPoint(initPos, initRot, Vector2.one, AttackerPos);
            WeaponRootPos = VectorUtils.TransformPoint(initPos, initRot, Vector3.one, WeaponRootPos);
            WeaponTipPos = VectorUtils.TransformPoint(initPos, initRot, Vector3.one, WeaponTipPos);
            HeadHitBoxPos = VectorUtils.TransformPoint(initPos, initRot, Vector3.one, HeadHitBoxPos);
            ChestHitBoxPos = VectorUtils.TransformPoint(initPos, initRot, Vector3.one, ChestHitBoxPos);
        }
    }

    public class AttackMoveDataCorrector
    {
        private readonly MoveRecordData _predicteData;
        private readonly SportsmanConstructor _sportsmanConstructor;
        /// <summary>
        /// Starts at -1, which no computed frame equals, so the first Update always performs a
        /// lookup.
        /// </summary>
        private int _lastCheckedFrame;
        /// <summary>
        /// The lookup starts from this index, and it only moves forward. Records before the last
        /// match are never searched again.
        /// </summary>
        private int _currentRecordIdx;

        public AttackMoveDataCorrector(MoveRecordData predictedData, SportsmanConstructor sportsmanConstructor)
        {
            _predicteData = predictedData;
            _sportsmanConstructor = sportsmanConstructor;
            _lastCheckedFrame = -1;
            _currentRecordIdx = 0;
        }

        public void Update()
        {
            int clipNum = GetCurrentAnimNum(_sportsmanConstructor.Animator);
            // _lastCheckedFrame only advances when a record is found. If the frame has no record
            // yet, the same lookup repeats on the next Update.
            if (_lastCheckedFrame != clipNum)
            {
                var data = GetCurrentFrameMoveData(clipNum);
                if(data == null)
                    return;
                
                _lastCheckedFrame = clipNum;
            }
        }

        private MoveFrameData GetCurrentFrameMoveData(int frame)
        {
            var evtDispatcher = _sportsmanConstructor.AnimEventDispatcher;
            // A linear scan in which the first record matching both FrameNum and the dispatcher's
            // AnimId wins.
            for (int i = _currentRecordIdx; i < _predicteData.Frames.Count; i++)
            {
                var moveFrameData = _predicteData.Frames[i];
                if (moveFrameData.FrameNum == frame
                    && moveFrameData.AnimId == evtDispatcher.AnimId)
                {
                    _currentRecordIdx = i;
                    return moveFrameData;
                }
            }

            return null;
        }

        /// <summary>
        /// Frame index = (int)((int)(length * frameRate) * normalizedTime). For example, a 30 fps
        /// clip with a 2 s state gives 60 frames, and normalizedTime 0.5 gives frame 30. A looping
        /// state's normalizedTime can pass 1, so the result can exceed the frame count. clips[0]
        /// requires a clip playing on layer 0.
        /// </summary>
        protected int GetCurrentAnimNum(Animator animator)
        {
            var clips = animator.GetCurrentAnimatorClipInfo(0);
            var state = animator.GetCurrentAnimatorStateInfo(0);

            float frameRate = clips[0].clip.frameRate;
            float normalizedTime = state.normalizedTime;
            float length = state.length;
            int frames = (int) (length * frameRate);
            int currentFrame = (int) (frames * normalizedTime);
            return currentFrame;
        }
    }
}
