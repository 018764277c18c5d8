/*
 * Holds the AI opponent's state machine: a current state, two distance flags set from outside, and
 * a hand-written table that maps each state and event pair to the next state. ProcessEvent first
 * applies the two events that work from any state, then looks up the current state's transitions;
 * events with no match do nothing. Every change goes through SwitchToState, which raises
 * OnExitState and OnEnterState. The holder's enter handler may call ProcessEvent again from inside
 * it, so one outside event can cascade through several states. The machine starts in Await and
 * leaves it only on OnAIStart, RESTART or OnBackJump.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AILogic
{

	/// <summary>
	/// Never written in this class; the holder's distance handlers read these flags to decide when
	/// to raise OnDistanceReached.
	/// </summary>
	public bool IsAttackDistanceValid;

	public bool IsDefenceDistanceValid;

	/// <summary>
	/// Changes only through SwitchToState after construction.
	/// </summary>
	public FsmState state { get; private set; }

	public enum FsmState
	{
		Await,
		Idle,
		InitDefence,
		InitAttack,
		ChooseAttack,
		CorrectAttackDistance,
		CorrectDefenceDistance,
		RequestActionApprove,
		StopAttackMovement,
		StopDefenceMovement,
		StopMovementToDefend,
		PerfromAttackAction,
		Defend,
		AwaitForDefenceAction,
		StopMovementToIdle,
		BackJump,
		BackJumpComplete,
		ExecuteDefenceAction,
		AwaitDefenceActionEnd,
		ChooseDefenceAction,
		ProvokeOpponent,
		CorrectProvokeDistance,
		StopProvokeMovement,
		BackJumpStop,
		AwaitCounterAttack,
		AttackActionProgress,
		DefenceActionInProgress
	}

	/// <summary>
	/// The holder's string overload parses these by name, so renaming a member breaks callers that
	/// pass names.
	/// </summary>
	public enum FsmEvent
	{

		OnAIStart,

		OnAttackBehaviour,

		OnOpponentAttack,

		OnDefenceBehaviour,

		OnProvokeBehaviour,

		FINISHED,

		OnCorrectDistance,

		OnDistanceReached,

		OnIdle,

		OnAttackActionApprove,

		OnActionStarted,

		OnDefenceActionApprove,

		OnBackJumpComplete,

		OnActionExecuted,

		OnDefenceAction,

		OnCounterAttack,

		OnCounterAttackAwait,

		RESTART,

		OnBackJump,

	}

	/// <summary>
	/// Each starts with an empty delegate, so SwitchToState can invoke it without a null check even
	/// when nothing is subscribed.
	/// </summary>
	public System.Action<FsmState> OnEnterState = delegate { };
	public System.Action<FsmState> OnExitState = delegate { };


	/// <summary>
	/// Setting the property directly raises no enter callback for Await.
	/// </summary>
	public AILogic()
	{
		state = FsmState.Await;
	}

	public void ProcessEvent(FsmEvent evt)
	{
		// These events apply in any state. The second switch then sees the new state with the same
		// event, but no state there handles RESTART or OnBackJump, so each acts only once. For
		// example, OnBackJump enters BackJumpStop, whose FINISHED moves on to BackJump before that
		// switch runs.
		switch (evt)
		{
			case FsmEvent.RESTART:
				SwitchToState(FsmState.Idle);
				break;
			case FsmEvent.OnBackJump:
				SwitchToState(FsmState.BackJumpStop);
				break;
		}

		// Each case reads the state left by the switch above; a transition here may cascade
		// through the holder before ProcessEvent returns.
		switch (state)
		{
			case FsmState.Await:
				switch (evt)
				{
					case FsmEvent.OnAIStart:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.Idle:
				switch (evt)
				{
					// Starts the attack path: InitAttack, ChooseAttack, an optional distance
					// correction, RequestActionApprove, PerfromAttackAction and
					// AttackActionProgress, which returns to Idle on OnActionExecuted.
					case FsmEvent.OnAttackBehaviour:
						SwitchToState(FsmState.InitAttack);
						break;
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
					case FsmEvent.OnDefenceBehaviour:
						SwitchToState(FsmState.InitDefence);
						break;
					case FsmEvent.OnProvokeBehaviour:
						SwitchToState(FsmState.ProvokeOpponent);
						break;
				}
				break;
			case FsmState.InitDefence:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.CorrectDefenceDistance);
						break;
				}
				break;
			case FsmState.InitAttack:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.ChooseAttack);
						break;
				}
				break;
			case FsmState.ChooseAttack:
				switch (evt)
				{
					case FsmEvent.OnCorrectDistance:
						SwitchToState(FsmState.CorrectAttackDistance);
						break;
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.RequestActionApprove);
						break;
				}
				break;
			case FsmState.CorrectAttackDistance:
				switch (evt)
				{
					// An opponent attack during an approach first stops movement;
					// StopMovementToDefend then finishes into ChooseDefenceAction.
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.StopMovementToDefend);
						break;
					case FsmEvent.OnDistanceReached:
						SwitchToState(FsmState.StopAttackMovement);
						break;
					case FsmEvent.OnIdle:
						SwitchToState(FsmState.StopMovementToIdle);
						break;
				}
				break;
			case FsmState.CorrectDefenceDistance:
				switch (evt)
				{
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.StopMovementToDefend);
						break;
					case FsmEvent.OnDistanceReached:
						SwitchToState(FsmState.StopDefenceMovement);
						break;
					case FsmEvent.OnIdle:
						SwitchToState(FsmState.StopMovementToIdle);
						break;
				}
				break;
			case FsmState.RequestActionApprove:
				switch (evt)
				{
					case FsmEvent.OnIdle:
						SwitchToState(FsmState.Idle);
						break;
					case FsmEvent.OnAttackActionApprove:
						SwitchToState(FsmState.PerfromAttackAction);
						break;
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
				}
				break;
			case FsmState.StopAttackMovement:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.RequestActionApprove);
						break;
				}
				break;
			case FsmState.StopDefenceMovement:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.Defend);
						break;
				}
				break;
			case FsmState.StopMovementToDefend:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
				}
				break;
			case FsmState.PerfromAttackAction:
				switch (evt)
				{
					case FsmEvent.OnActionStarted:
						SwitchToState(FsmState.AttackActionProgress);
						break;
				}
				break;
			case FsmState.Defend:
				switch (evt)
				{
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
					// Defend is the only defence state that can restart distance correction.
					case FsmEvent.OnCorrectDistance:
						SwitchToState(FsmState.CorrectDefenceDistance);
						break;
					case FsmEvent.OnIdle:
						SwitchToState(FsmState.Idle);
						break;

				}
				break;
			case FsmState.AwaitForDefenceAction:
				switch (evt)
				{
					case FsmEvent.OnDefenceActionApprove:
						SwitchToState(FsmState.ExecuteDefenceAction);
						break;
				}
				break;
			case FsmState.StopMovementToIdle:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.BackJump:
				switch (evt)
				{
					case FsmEvent.OnBackJumpComplete:
						SwitchToState(FsmState.BackJumpComplete);
						break;
				}
				break;
			case FsmState.BackJumpComplete:
				switch (evt)
				{
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.ExecuteDefenceAction:
				switch (evt)
				{
					case FsmEvent.OnActionStarted:
						SwitchToState(FsmState.DefenceActionInProgress);
						break;
					// An opponent attack that comes before the defence action starts waits in
					// AwaitDefenceActionEnd until OnActionExecuted returns to choosing a defence.
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.AwaitDefenceActionEnd);
						break;
				}
				break;
			case FsmState.AwaitDefenceActionEnd:
				switch (evt)
				{
					case FsmEvent.OnActionExecuted:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
				}
				break;
			case FsmState.ChooseDefenceAction:
				switch (evt)
				{
					case FsmEvent.OnDefenceAction:
						SwitchToState(FsmState.AwaitForDefenceAction);
						break;
					case FsmEvent.OnCounterAttack:
						SwitchToState(FsmState.PerfromAttackAction);
						break;
					case FsmEvent.OnCounterAttackAwait:
						SwitchToState(FsmState.AwaitCounterAttack);
						break;
					// The holder gives ChooseDefenceAction only an entry action, so FINISHED
					// arrives right after it. Unless an event raised in the meantime has moved the
					// state, the machine goes back to Idle.
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.ProvokeOpponent:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.CorrectProvokeDistance);
						break;
				}
				break;
			case FsmState.CorrectProvokeDistance:
				switch (evt)
				{
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.StopMovementToDefend);
						break;
					case FsmEvent.OnDistanceReached:
						SwitchToState(FsmState.StopProvokeMovement);
						break;
				}
				break;
			case FsmState.StopProvokeMovement:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.BackJumpStop:
				switch (evt)
				{
					case FsmEvent.FINISHED:
						SwitchToState(FsmState.BackJump);
						break;
				}
				break;
			case FsmState.AwaitCounterAttack:
				switch (evt)
				{
					case FsmEvent.OnCounterAttack:
						SwitchToState(FsmState.PerfromAttackAction);
						break;
					case FsmEvent.OnOpponentAttack:
						SwitchToState(FsmState.ChooseDefenceAction);
						break;
					case FsmEvent.OnIdle:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.AttackActionProgress:
				switch (evt)
				{
					case FsmEvent.OnActionExecuted:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
			case FsmState.DefenceActionInProgress:
				switch (evt)
				{
					case FsmEvent.OnActionExecuted:
						SwitchToState(FsmState.Idle);
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Exit sees the old state, and the new one is stored before enter fires, because the holder's
	/// handler reads state rather than its argument. Switching to the current state still raises
	/// both callbacks.
	/// </summary>
	public void SwitchToState(FsmState newState)
	{
		OnExitState(state);
		state = newState;

		OnEnterState(state);
	}
}
