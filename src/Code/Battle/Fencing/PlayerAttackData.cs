/*
 * Holds the state of one run of a BattleAction. It subscribes to the animation dispatcher events
 * that match the action's subset and forwards them to the owning PlayerAttack. It also tracks
 * block, counter-attack, interrupt and hit-count flags. PlayerAttack.RunAction creates it, and it
 * stops listening on CleanUp or when its attack or block completes.
 */
using S;
using UnityEngine;

namespace Fencing {
	public class PlayerAttackData {
		public readonly BattleAction CurrentAction;
		public readonly float BeginTimestamp;

		private readonly AnimEventProcessor _eventProcessor;
		private readonly AnimEventDispatcher _animEventDispatcher;
		private readonly PlayerAttack _playerAttack;

		private int _currentAttackNum;
		private int _maxAttacksPerAction;
		private bool _isBlockAvailable = true;

		public PlayerAttackData(BattleAction action, PlayerAttack playerAttack, AnimEventDispatcher animEventDispatcher) {
			CurrentAction = action;
			BeginTimestamp = Time.time;
			_playerAttack = playerAttack;
			// DOUBLE_HIT and PRISE_REPLY allow two hits per action; all other types allow one.
			_maxAttacksPerAction = action.Type == BattleActionType.DOUBLE_HIT || action.Type == BattleActionType.PRISE_REPLY ? 2 : 1;
			_animEventDispatcher = animEventDispatcher;


			// In the DEFENDING sabre state every action gets block events whatever its subset.
			// Otherwise a subset of None logs an error and subscribes to nothing.
			if (playerAttack.CurSabreState != PlayerAttack.SabreState.DEFENDING) {
				if (action.Def.Subset == BattleActionSubset.Defence) {
					SubscribeOnBlockEvents();

					return;
				}
				if (action.Def.Subset == BattleActionSubset.Attack) {
					SubscribeOnAttackEvents();

					return;
				}
				if (action.Def.Subset == BattleActionSubset.SAFE_ATTACK) {
					SubscribeOnSafeAttackEvents();

					return;
				}
				Debug.LogError("Action " + action.Type + " subset is None");
			}
			else {
				SubscribeOnBlockEvents();
				return;
			}
		}

		public bool CounterAttackAllowed {
			get; private set;
		}

		public bool IsWaitingAttackEnd {
			get; private set;
		}

		public bool IsInBlock {
			get; private set;
		}

		public bool IsCanInterruptByAction {
			get; private set;
		}

		/// <summary>
		/// Example: for DOUBLE_HIT this is false after the first HitStart (1 &lt; 2) and true after
		/// the second.
		/// </summary>
		public bool IsLastAttack {
			get { return _currentAttackNum >= _maxAttacksPerAction; }
		}

		public void CleanUp() {
			UnsubscribeFromEvents();
		}

		/// <summary>
		/// Block starts are ignored after ForceResetBlock, so a broken block stays down for the
		/// rest of the action.
		/// </summary>
		private void OnBlockStarted() {
			if (_isBlockAvailable) {
				IsInBlock = true;
			}
		}

		public void OnBlockSuccessfull() {
			CounterAttackAllowed = true;
			IsCanInterruptByAction = false;
		}

		private void OnBlockEnded() {
			IsInBlock = false;
		}

		public void ForceResetBlock() {
			_isBlockAvailable = false;
			IsInBlock = false;
		}

		private void OnCanInterruptByAction() {
			IsCanInterruptByAction = true;
			_playerAttack.ActionCanBeInterrupted();
		}

		/// <summary>
		/// Setting the flag first lets PlayerAttack.OnAttackComplete go ahead when the attack
		/// finishes.
		/// </summary>
		private void OnHitEnd() {
			IsWaitingAttackEnd = true;
			_playerAttack.OnHitEnd();
		}

		private void OnHitStart(float timestamp) {
			_currentAttackNum++;
			_playerAttack.OnHitStart(timestamp);
		}

		/// <summary>
		/// Forwards before unsubscribing. When the owner proceeds it clears the data, which already
		/// unsubscribes, and removing a handler that is not attached has no effect.
		/// </summary>
		private void OnAttackComplete() {
			_playerAttack.OnAttackComplete();
			UnsubscribeFromEvents();
		}

		private void OnBlockComplete() {
			_playerAttack.OnBlockComplete();
			UnsubscribeFromEvents();
		}

		private void SubscribeOnAttackEvents() {
			_animEventDispatcher.OnHitStart += OnHitStart;
			_animEventDispatcher.OnHitEnd += OnHitEnd;
			_animEventDispatcher.OnAttackComplete += OnAttackComplete;
		}

		/// <summary>
		/// A safe attack gets the attack events plus block start and end, so it can block during
		/// the attack, but it has no BlockComplete or interrupt handling.
		/// </summary>
		private void SubscribeOnSafeAttackEvents() {
			SubscribeOnAttackEvents();
			_animEventDispatcher.OnBlockStart += OnBlockStarted;
			_animEventDispatcher.OnBlockEnd += OnBlockEnded;
		}

		private void SubscribeOnBlockEvents() {
			_animEventDispatcher.OnBlockComplete += OnBlockComplete;
			_animEventDispatcher.OnBlockStart += OnBlockStarted;
			_animEventDispatcher.OnBlockEnd += OnBlockEnded;
			_animEventDispatcher.OnCanInterruptByAction += OnCanInterruptByAction;
		}

		/// <summary>
		/// Removes the named events from the processor and detaches every handler whatever the
		/// subset, since removing an unattached delegate from an event has no effect.
		/// </summary>
		private void UnsubscribeFromEvents() {
			var eventProcessor = _animEventDispatcher.AnimEventProcessor;
			eventProcessor.RemoveEvents("StartSecondPartTimer");
			eventProcessor.RemoveEvents("HitEnd");
			eventProcessor.RemoveEvents("HitEnd");
			eventProcessor.RemoveEvents("AttackComplete");
			eventProcessor.RemoveEvents("BlockComplete");
			eventProcessor.RemoveEvents("BlockStart");
			eventProcessor.RemoveEvents("BlockEnd");
			eventProcessor.RemoveEvents("CanInterruptByAction");
			_animEventDispatcher.OnHitStart -= OnHitStart;
			_animEventDispatcher.OnHitEnd -= OnHitEnd;
			_animEventDispatcher.OnAttackComplete -= OnAttackComplete;
			_animEventDispatcher.OnBlockComplete -= OnBlockComplete;
			_animEventDispatcher.OnBlockStart -= OnBlockStarted;
			_animEventDispatcher.OnBlockEnd -= OnBlockEnded;
			_animEventDispatcher.OnCanInterruptByAction -= OnCanInterruptByAction;
		}
	}
}
