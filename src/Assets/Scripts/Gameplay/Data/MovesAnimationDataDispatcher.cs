/*
 * Records how the local sportsman's attack unfolds relative to where it began. When PlayerAttack
 * raises OnPreActionRun for a non-defence action, the attacker's world position and rotation are
 * stored, and a matching MoveRecordData is chosen by gender, action type and current animation.
 * GetCurrentAttackFrameData can then be sampled with those stored start values to express the
 * weapon, the hit boxes and the attacker position in the attack's starting frame of reference.
 */
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using S;

namespace Fencing {
	public class MovesAnimationDataDispatcher : MonoBehaviour {

		public S.MoveRecordData CurrentMoveData {get; private set;}
		public Vector3 StartAttackPosition { get; private set; }
		public Quaternion StartAttackRotation { get; private set; }

		[Dependency]
		private SportsmanConstructor _sportsmanConstructor;
		[Dependency]
		private AttackMovesData.MovesAnimationDataContainer _animationData;
		[Dependency]
		private PlayerAttack _playerAttack;

		private void Start() {
			ContainerHolder.Container.BuildUp(this);
			_playerAttack.OnPreActionRun += OnPreActionRun;
		}

		private void OnDestroy() {
			// The null check covers the case where injection never assigned PlayerAttack.
			if (_playerAttack != null) {
				_playerAttack.OnPreActionRun -= OnPreActionRun;
			}
		}

		private void OnPreActionRun(BattleAction action) {
			// Defence actions leave the previous start pose and move data in place.
			if (action.Def.Subset == S.BattleActionSubset.Defence) {
				return;
			}
			
			StartAttackPosition = _playerAttack.transform.position;
			StartAttackRotation = _playerAttack.transform.rotation;

			CurrentMoveData = GetMoveData(action.Type);
		}

		public bool IsInTransition() {
			return _sportsmanConstructor.Animator.IsInTransition(0);
		}

		public int GetCurrentAnimFrameNum() {
			var anim = _sportsmanConstructor.Animator;
			if (anim == null) {
				return -1;
			}

			var infos = anim.GetCurrentAnimatorClipInfo(0);
			var stateInfo = anim.GetCurrentAnimatorStateInfo(0);

			if (infos.Length == 0) {
				return -1;
			}

			float srcRate = infos[0].clip.frameRate;
			float normalizedTime = stateInfo.normalizedTime;

			float time = stateInfo.length;
			int totalFrames = (int)(time * srcRate);
			// A 2 s state at 30 fps has 60 frames, so a normalizedTime of 0.5 gives frame 30.
			// Looping states can have a normalizedTime above 1, so the result can exceed the
			// clip's frame count.
			int currentFrame = (int)(totalFrames * normalizedTime);
			return currentFrame;
		}

		public S.MoveRecordData GetMoveData(S.BattleActionType actionType) {
			// Male uses ManRecords, and any other gender uses WomanRecords.
			List<S.MoveRecordData> records = _sportsmanConstructor.Gender == S.PlayerChar.Male ? _animationData.Data.ManRecords : _animationData.Data.WomanRecords;
			List<S.MoveRecordData> candidates = new List<S.MoveRecordData>();

			var fromAnimId = _sportsmanConstructor.AnimEventDispatcher.AnimId;
			for (int i = 0; i < records.Count; i++) {
				var record = records[i];
				if (record.ActionType != actionType) {
					continue;
				}

				if (record.FromAnim != fromAnimId) {
					continue;
				}

				candidates.Add(record);
			}

			// When no record exists for this action from the current animation, the method returns
			// null rather than throwing.
			if (candidates.Count == 0) {
				Debug.LogWarning("Can't find appropriate record for " + fromAnimId + ">>" + actionType);

				return null;
			}

			float stepBlendValue = _sportsmanConstructor.Animator.GetFloat("StepDist");
			if (candidates.Count > 1) {

				// Only step animations are disambiguated; other source animations with several
				// matches take the first record in list order.
				if (fromAnimId == S.AnimationId.Walking || fromAnimId == S.AnimationId.StepBack) {
					var normalizedTime = _sportsmanConstructor.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
					// Keeps only the position within the current loop, so 2.3 becomes 0.3.
					normalizedTime %= 1;

					candidates.Sort((a, b) => {
						float aDist = Mathf.Abs(stepBlendValue - a.BlendParameter);
						float bDist = Mathf.Abs(stepBlendValue - b.BlendParameter);
						// The record whose BlendParameter is nearest the animator's StepDist wins.
						// With StepDist 0.4, a blend of 0.5 (distance 0.1) beats 0.2 (distance
						// 0.2), and equal distances fall back to the nearest NormalizedTime.
						int c = aDist.CompareTo(bDist);

						if (c == 0) {
							var aTimeDist = Mathf.Abs(normalizedTime - a.NormalizedTime);
							var bTimeDist = Mathf.Abs(normalizedTime - b.NormalizedTime);
							return aTimeDist.CompareTo(bTimeDist);
						}

						return c;
					});

					return candidates[0];
				}
			}

			return candidates[0];
		}

		public S.MoveFrameData GetCurrentAttackFrameData(Vector3 startPos, Quaternion startRot) {
			int currentFrame = GetCurrentAnimFrameNum();

			Vector3 weaponRootPos = _playerAttack.Damager.WeaponRoot;
			Vector3 weaponTipPos = _playerAttack.Damager.WeaponTip;
			Vector3 chestPos = _sportsmanConstructor.ChestHitBox.transform.position;
			Vector3 headPos = _sportsmanConstructor.HeadHitBox.transform.position;

			// Points are converted into the local space of the given start pose with unit scale,
			// so recorded frames do not depend on where in the world the attack began.
			chestPos = VectorUtils.InverseTransformPoint(startPos, startRot, Vector3.one, chestPos);
			headPos = VectorUtils.InverseTransformPoint(startPos, startRot, Vector3.one, headPos);

			weaponRootPos = VectorUtils.InverseTransformPoint(startPos, startRot, Vector3.one, weaponRootPos);
			weaponTipPos = VectorUtils.InverseTransformPoint(startPos, startRot, Vector3.one, weaponTipPos);


			var frameData = new S.MoveFrameData();
			Vector3 currentPos = _playerAttack.transform.position;

			currentPos = VectorUtils.InverseTransformPoint(startPos, startRot, Vector3.one, currentPos);
			frameData.AttackerPos = VectorUtils.ToProtobufV3(currentPos);
			// FrameNum is -1 when the animator or its current clip is missing.
			frameData.FrameNum = currentFrame;

			frameData.WeaponRootPos = VectorUtils.ToProtobufV3(weaponRootPos);
			frameData.WeaponTipPos = VectorUtils.ToProtobufV3(weaponTipPos);

			frameData.ChestCollisionPos = VectorUtils.ToProtobufV3(chestPos);
			frameData.HeadCollisionPos = VectorUtils.ToProtobufV3(headPos);

			frameData.State = GetAttackFrameState();
			frameData.AnimId = _sportsmanConstructor.AnimEventDispatcher.AnimId;
			frameData.IsInTransition = _sportsmanConstructor.Animator.IsInTransition(0);


			return frameData;
		}

		private S.MoveFrameState GetAttackFrameState() {
			// An enabled damager counts as Attack even while blocking, because it is checked
			// first.
			if (_playerAttack.Damager.enabled) {
				return S.MoveFrameState.Attack;
			}

			if (_playerAttack.IsInBlock) {
				return S.MoveFrameState.Block;
			}

			return S.MoveFrameState.NoAttack;
		}
	}
}
