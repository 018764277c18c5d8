/*
 * Drives the AI opponent from the AILogic state machine by mapping each state to entry and
 * per-frame actions on the injected AISportsman. Awake resolves the dependency, creates the
 * machine, subscribes to its enter callback and fills the map. OnEnterState then runs the entry
 * actions, and for any state with nothing to do per frame it sends FINISHED at once, so the
 * machine chains through short-lived states within one call. Update ticks the current state's
 * actions every frame, and some handlers feed distance events back into the machine. Outside code
 * sends events through the two ProcessEvent overloads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PestelLib.DeadlyFastFSM;
using PestelLib.DeadlyFastFSM.Actions;
using UnityDI;

public class AILogicHolder : MonoBehaviour, IDeadlyFastFsm
{
    /// <summary>
    /// Injected by BuildUp in Awake; every action delegate built below is bound to this instance.
    /// </summary>
    [Dependency("Opponent")]
    private Fencing.AISportsman _aiSportsman;

    public AILogic Fsm;

    /// <summary>
    /// States missing from this map, such as InitAttack, get no actions and count as finished on
    /// entry: entering InitAttack sends FINISHED straight on into ChooseAttack.
    /// </summary>
    private readonly Dictionary<AILogic.FsmState, IStateAction[]> _stateActions = 
        new Dictionary<AILogic.FsmState, IStateAction[]>(new CompareStates());

    // Use this for initialization
	void Awake () {
	    // Must run before the map is filled, since the method groups below bind to _aiSportsman as
	    // it is at this moment.
	    ContainerHolder.Container.BuildUp(this);

	    Fsm = new AILogic();
	    // The constructor sets Await without raising this callback, so nothing runs until an event
	    // moves the machine on.
	    Fsm.OnEnterState += OnEnterState;

        _stateActions[AILogic.FsmState.Idle] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.OnIdle),
        };

        _stateActions[AILogic.FsmState.BackJumpStop] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.StopMovement),
        };

	    _stateActions[AILogic.FsmState.PerfromAttackAction] = new IStateAction[]
	    {
	        new OnEnterAction(_aiSportsman.PerformAttack),
            new OnUpdateAction(_aiSportsman.PerformAttack), 
	    };

	    // After this entry action returns, OnEnterState sends FINISHED. If the distance was valid,
	    // that takes ChooseAttack to RequestActionApprove. Otherwise OnCorrectDistance has already
	    // moved the machine to CorrectAttackDistance, which ignores FINISHED.
	    Action chooseAttackHandler = () =>
	    {
	        _aiSportsman.ChooseAttack();
	        if (!Fsm.IsAttackDistanceValid)
            {
                Fsm.ProcessEvent(AILogic.FsmEvent.OnCorrectDistance);
            }
	    };
	    _stateActions[AILogic.FsmState.ChooseAttack] = new IStateAction[]
        {
            new OnEnterAction(chooseAttackHandler)
        };
		
        _stateActions[AILogic.FsmState.RequestActionApprove] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.RequestAttackActionApprove),
        };

        _stateActions[AILogic.FsmState.StopAttackMovement] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.StopMovement),
        };

        _stateActions[AILogic.FsmState.StopMovementToDefend] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.StopMovement),
        };

	    // Repeated every frame while the state lasts, until the flag turns true and
	    // OnDistanceReached leaves it. CorrectProvokeDistance reuses this handler, so the provoke
	    // approach also ends on the attack distance flag.
	    Action correctDistanceHandler = () =>
	    {
	        _aiSportsman.CorrectDistance();

	        if (Fsm.IsAttackDistanceValid)
	        {
	            Fsm.ProcessEvent(AILogic.FsmEvent.OnDistanceReached);
	        }
	    };

	    _stateActions[AILogic.FsmState.CorrectAttackDistance] = new IStateAction[]
	    {
	        new OnEnterAction(correctDistanceHandler),
            new OnUpdateAction(correctDistanceHandler), 
	    };

	    Action correctDefenceDistanceHandler = () =>
	    {
	        _aiSportsman.CorrectDistance();

	        if (Fsm.IsDefenceDistanceValid)
	        {
	            Fsm.ProcessEvent(AILogic.FsmEvent.OnDistanceReached);
	        }
	    };

	    _stateActions[AILogic.FsmState.CorrectDefenceDistance] = new IStateAction[]
	    {
	        new OnEnterAction(correctDefenceDistanceHandler),
            new OnUpdateAction(correctDefenceDistanceHandler), 
	    };

	    _stateActions[AILogic.FsmState.StopMovementToIdle] = new IStateAction[]
	    {
	        new OnEnterAction(_aiSportsman.StopMovement),
	    };

        _stateActions[AILogic.FsmState.ProvokeOpponent] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.SetProvokeBehaviour),
        };

	    _stateActions[AILogic.FsmState.StopProvokeMovement] = new IStateAction[]
        {
            new OnEnterAction(_aiSportsman.StopMovement),
        };

	    _stateActions[AILogic.FsmState.InitDefence] = new IStateAction[]
	    {
	        new OnEnterAction(_aiSportsman.OnDefence),
	    };

	    _stateActions[AILogic.FsmState.ChooseDefenceAction] = new IStateAction[]
	    {
	        new OnEnterAction(_aiSportsman.ChooseDefenceAction),
	    };

	    // An empty list still counts as finished: entering Defend sends FINISHED, which Defend
	    // ignores, so it waits for an outside event.
	    _stateActions[AILogic.FsmState.Defend] = new IStateAction[] {};

	    _stateActions[AILogic.FsmState.StopDefenceMovement] = new IStateAction[]
	    {
	        new OnEnterAction(_aiSportsman.StopMovement),
	    };

	    _stateActions[AILogic.FsmState.CorrectProvokeDistance] = new IStateAction[]
	    {
	        new OnEnterAction(correctDistanceHandler),
            new OnUpdateAction(correctDistanceHandler), 
	    };

	    _stateActions[AILogic.FsmState.AwaitForDefenceAction] = new IStateAction[]
	    {
            new OnEnterAction(_aiSportsman.AwaitForDefenceAction),
            new OnUpdateAction(_aiSportsman.AwaitForDefenceAction), 
	    };

        _stateActions[AILogic.FsmState.ExecuteDefenceAction] = new IStateAction[]
	    {
            new OnEnterAction(_aiSportsman.DefenceAction),
            new OnUpdateAction(_aiSportsman.DefenceAction), 
	    };
	}

    private void OnDestroy()
    {
        Fsm.OnEnterState -= OnEnterState;
    }

    // Update is called once per frame
    void Update ()
    {
        // Only the current state's actions are ticked; unmapped states are skipped.
        if (_stateActions.ContainsKey(Fsm.state))
        {
            var actions = _stateActions[Fsm.state];
            for (var i = 0; i < actions.Length; i++)
            {
                actions[i].Update();
            }
        }
    }

    /// <summary>
    /// Called from Fsm.SwitchToState after the new state is stored. A state with no OnUpdateAction,
    /// or with no list at all, gets FINISHED right away, which re-enters the machine while
    /// SwitchToState is still on the stack. That FINISHED goes to whatever state is current by
    /// then, not necessarily fsmState.
    /// </summary>
    private void OnEnterState(AILogic.FsmState fsmState)
    {
        var updateExist = true;
        if (_stateActions.ContainsKey(Fsm.state))
        {
            var actions = _stateActions[Fsm.state];
            for (var i = 0; i < actions.Length; i++)
            {
                actions[i].OnEnter();
                if (actions[i] is OnUpdateAction)
                {
                    updateExist = false;
                }
            }
        }

        if (updateExist)
        {
            Fsm.ProcessEvent(AILogic.FsmEvent.FINISHED);
        }
    }

    /// <summary>
    /// Outside events are dropped while the component is disabled. FINISHED and the distance events
    /// raised inside this class call Fsm directly and skip this check.
    /// </summary>
    public void ProcessEvent(AILogic.FsmEvent evt)
    {
        if (!enabled)
        {
            return;
        }

        Fsm.ProcessEvent(evt);
    }

    public void ProcessEvent(string evt)
    {
        if (!enabled)
        {
            return;
        }

        // Names match without regard to case, so "onidle" gives OnIdle; an unknown name makes
        // Enum.Parse throw.
        var evtParsed = (AILogic.FsmEvent)Enum.Parse(typeof (AILogic.FsmEvent), evt, true);

        ProcessEvent(evtParsed);
    }

    /// <summary>
    /// Compares states by value and hashes each by its ordinal, so Idle hashes to 1.
    /// </summary>
    private class CompareStates : IEqualityComparer<AILogic.FsmState>
    {
        public bool Equals(AILogic.FsmState x, AILogic.FsmState y)
        {
            return x == y;
        }

        public int GetHashCode(AILogic.FsmState obj)
        {
            return (int)obj;
        }
    }
}
