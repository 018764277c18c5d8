/*
 * Drives a character's animations from a CharacterFSM. Awake creates the machine and maps each
 * state to an ordered array of actions. Some actions crossfade animator states, and others feed
 * events back into the machine. When the machine enters a state, OnEnterState runs OnEnter on that
 * state's actions in array order, and Update runs their Update every frame, which is where flags
 * such as MovementDirection, InitDone and OnGotDamage are polled. Several action objects are
 * shared by many states, and many enter-actions read or rewrite the crossfade in their own array,
 * so array order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PestelLib.DeadlyFastFSM;
using PestelLib.DeadlyFastFSM.Actions;
using UnityEngine;

public class CharacterFSMHolder: MonoBehaviour, IDeadlyFastFsm {
    /// <summary>
    /// Created in Awake, so it is null before then. It is public, which lets other components set
    /// the flags that the actions below read.
    /// </summary>
    public CharacterFSM Fsm;

    /// <summary>
    /// Holds the ordered action list for each state; a state with no entry gets no enter or update
    /// work. CompareStates makes the dictionary compare and hash the enum keys by their int value.
    /// </summary>
    private readonly Dictionary<CharacterFSM.FsmState,IStateAction[]> _stateActions = new Dictionary<CharacterFSM.FsmState, IStateAction[]>( new CompareStates() );

    void Awake()
    {
        Fsm = new CharacterFSM();
        Fsm.OnEnterState += OnEnterState;

        // Shared by Idle, MoveForward, MoveBackward, EndAttack and EndIdleBattle. On each frame in
        // those states, a pending hit becomes the OnGotDamage event, but only while
        // HappyAnimationActivated is set. Entering GotDamage or Idle clears the flag, which stops
        // the event from being sent again every frame.
        var updateMachineAction = new OnUpdateAction(() => 
            {
                if(Fsm.OnGotDamage && Fsm.HappyAnimationActivated )
                    Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnGotDamage);
            } );
        // Shared by BeforeFight, Idle, both move states and EndAttack. It maps MovementDirection
        // -1, 0 and 1 to MoveBackward, MoveStop and MoveForward, and sends the event again on
        // every frame the direction holds; any other value sends nothing.
        var doMoveMachineAction = new OnUpdateAction(() =>
            {
                switch(Fsm.MovementDirection)
                {
                    case -1:
                        {
                            Fsm.ProcessEvent(CharacterFSM.FsmEvent.MoveBackward);
                            break;
                        }
                    case 0:
                        {
                            Fsm.ProcessEvent(CharacterFSM.FsmEvent.MoveStop);
                            break;
                        }
                    case 1:
                        {
                            Fsm.ProcessEvent(CharacterFSM.FsmEvent.MoveForward);
                            break;
                        }
                }
            } );
        // Shared by Prepare, every Check state, LoadingScreenAnim and LoadingScreenAnimEnd. On
        // entry it sends the Main or Second event depending on IsMainPlayer, so a single state
        // branches into per-side variants.
        var chooseSideAction = new OnEnterAction(() => 
        Fsm.ProcessEvent(Fsm.IsMainPlayer ? CharacterFSM.FsmEvent.LoadingScreenAnimTypeMain : CharacterFSM.FsmEvent.LoadingScreenAnimTypeSecond ));

        // Prepare has no animation of its own; it only forwards to the per-side state.
        _stateActions[CharacterFSM.FsmState.Prepare]= new IStateAction[]{ chooseSideAction, };

        // Plays Prepare with an instant transition; when the crossfade calls OnFinish, FINISHED
        // moves the machine on. PrepareSecond below is the same with Prepare2.
        _stateActions[CharacterFSM.FsmState.PrepareMain]= new IStateAction[]{ new AnimatorCrossfade(this)
        { 
            StateName = "Prepare",
            AlwaysInstantTransition = true,
            WaitUntilFinish = true,
            OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED),
        }, new OnEnterAction(() => Fsm.CurrentAnimState = "Prepare"), };
        _stateActions[CharacterFSM.FsmState.PrepareSecond]= new IStateAction[]{ new AnimatorCrossfade(this)
        { 
            StateName = "Prepare2",
            AlwaysInstantTransition = true,
            WaitUntilFinish = true,
            OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED),
        }, new OnEnterAction(() => Fsm.CurrentAnimState = "Prepare2"), };

        // A zero transit time with AlwaysInstantTransition left false, unlike the Prepare states.
        _stateActions[CharacterFSM.FsmState.BeforeFight]= new IStateAction[] { new AnimatorCrossfade(this)
        { 
            StateName = "SabreIdle",
            TransitTime = 0,
            AlwaysInstantTransition = false
        }, 
        new OnEnterAction(() => Fsm.CurrentAnimState = "SabreIdle"),
        doMoveMachineAction, 
        new OnEnterAction(() =>
            {   
                    // Resets the results of the previous exchange, so EndIdleBattle's decision,
                    // which reads these two flags, starts clean.
                    Fsm.TargetWasIntersected = false;
                    Fsm.OnGotDamage = false;
            } ) 
        };

        _stateActions[CharacterFSM.FsmState.BeforeBattle]= new IStateAction[]{ 
            new OnUpdateAction(() =>
            {   
                    // Polled every frame, so FINISHED is sent as soon as InitDone becomes true.
                    if( Fsm.InitDone )
                    Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED);
            } ), 
        };
        _stateActions[CharacterFSM.FsmState.Idle]= new IStateAction[]{ 
            doMoveMachineAction, 
            new AnimatorCrossfade(this)
            { 
                StateName = "Idle", 
                TransitTime = 0.25f,
            }, 
            new OnEnterAction(() => 
            {   
                    // Discards any hit flagged before the character returned to idle.
                    Fsm.OnGotDamage = false;
                Fsm.CurrentAnimState ="Idle";
            } ), 
            updateMachineAction,
        };
        // ContinueOnSelfTransition is set on both move states, which doMoveMachineAction keeps
        // re-sending the same move event to.
        _stateActions[CharacterFSM.FsmState.MoveForward]= new IStateAction[]{ 
            doMoveMachineAction, 
            new AnimatorCrossfade(this)
            { 
                StateName = "MoveForward", 
                TransitTime = 0.25f,
                ContinueOnSelfTransition = true,
            }, 
            new OnEnterAction(() => Fsm.CurrentAnimState ="MoveForward"), 
            updateMachineAction,
        };
        _stateActions[CharacterFSM.FsmState.MoveBackward]= new IStateAction[]{ 
            doMoveMachineAction, 
            new AnimatorCrossfade(this)
            { 
                StateName = "MoveBackward", 
                TransitTime = 0.25f,
                ContinueOnSelfTransition = true,
            }, 
            new OnEnterAction(() => Fsm.CurrentAnimState ="MoveBackward"), 
            updateMachineAction, 
        };

        _stateActions[CharacterFSM.FsmState.Attack]= new IStateAction[]{ 
            new OnEnterAction(() =>
                {
                    // Retargets element 1, the crossfade, to the current BattleActionType before
                    // that crossfade's own OnEnter runs. The StateName given at Awake is only the
                    // value BattleActionType had at that time. If the crossfade moves away from
                    // index 1, this cast throws.
                    var state = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.Attack][1]);
                    state.StateName = Fsm.BattleActionType;
                    Fsm.CurrentAnimState = Fsm.BattleActionType;
                } ), 

            new AnimatorCrossfade(this)
            { 
                StateName = Fsm.BattleActionType, 
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnActionEnd)
            }, 
            new OnEnterAction(() => {
                    // Runs after the crossfade's OnEnter and replaces the CurrentAnimState set by
                    // the first action with the crossfade's SelectedStateName.
                    Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.Attack].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName;
                } ), 
        };
        // Has no crossfade, so the animator keeps whatever the attack left playing while movement
        // and damage polling resume.
        _stateActions[CharacterFSM.FsmState.EndAttack]= new IStateAction[]{ 
            doMoveMachineAction, 
            updateMachineAction,
        };
        // Like the other Check states, it only branches by side through chooseSideAction.
        _stateActions[CharacterFSM.FsmState.ShortLooseCheck]= new IStateAction[]{ chooseSideAction, };
        _stateActions[CharacterFSM.FsmState.ShortLooseLeft]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                // A pipe-separated list of animator states. The following enter-action stores the
                // crossfade's SelectedStateName rather than this string, so it must stay after the
                // crossfade in the array.
                StateName = "ShortLooseLeft1|ShortLooseLeft2", 
                TransitTime = 0.1f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            }, 
            new OnEnterAction(() => Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.ShortLooseLeft].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        _stateActions[CharacterFSM.FsmState.ShortLooseRight]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                StateName = "ShortLooseRight1|ShortLooseRight2", 
                TransitTime = 0.1f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            }, 
            new OnEnterAction(() => Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.ShortLooseRight].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        // Only clears the flag that sent the machine here; no animation is started by this file
        // for this state.
        _stateActions[CharacterFSM.FsmState.GotDamage]= new IStateAction[]{ 
            new OnEnterAction(()=> Fsm.OnGotDamage = false ),
        };
        _stateActions[CharacterFSM.FsmState.JumpBack]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                StateName = "JumpBack", 
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            }, 
            new OnEnterAction(() => Fsm.CurrentAnimState = "JumpBack"), 
        };
        _stateActions[CharacterFSM.FsmState.EndIdleBattle]= new IStateAction[]{ 
            updateMachineAction, 
            new OnEnterAction(() =>
            {
                    // Worked cases: hit and happy sends OnIntersectTarget. Hit but not happy falls
                    // to the last branch and sends OnMissTarget. No hit and no damage sends
                    // OnMissTarget. No hit, damaged and happy sends nothing here, leaving
                    // updateMachineAction to send OnGotDamage on the next Update.
                    if(Fsm.TargetWasIntersected && Fsm.HappyAnimationActivated)
                Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnIntersectTarget);
                    else if (!Fsm.TargetWasIntersected && !Fsm.OnGotDamage)
                        Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnMissTarget);
                else if(!Fsm.HappyAnimationActivated)
                    Fsm.ProcessEvent(CharacterFSM.FsmEvent.OnMissTarget);
            } ),
        };
        _stateActions[CharacterFSM.FsmState.ShortWinCheck]= new IStateAction[]{ chooseSideAction, };
        // The hit flag is cleared on entry, before the crossfade, so a later EndIdleBattle does
        // not count this hit again.
        _stateActions[CharacterFSM.FsmState.ShortWinLeft]= new IStateAction[]{ 
            new OnEnterAction(() => Fsm.TargetWasIntersected = false), 
            new AnimatorCrossfade(this)
            { 
                StateName = "ShortWinLeft1|ShortWinLeft2|ShortWinLeft3", 
                TransitTime = 0.1f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            }, 
            new OnEnterAction(() =>Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.ShortWinLeft].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        // Mirrors ShortWinLeft with two variants instead of three.
        _stateActions[CharacterFSM.FsmState.ShortWinRight]= new IStateAction[]{ 
            new OnEnterAction(() => Fsm.TargetWasIntersected = false), 
            new AnimatorCrossfade(this)
            { 
                StateName = "ShortWinRight1|ShortWinRight2", 
                TransitTime = 0.1f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            }, 
            new OnEnterAction(() =>Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.ShortWinRight].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        // Both end-of-battle checks only branch by side.
        _stateActions[CharacterFSM.FsmState.EndBattleLooseCheck]= new IStateAction[]{ chooseSideAction, };
        _stateActions[CharacterFSM.FsmState.EndBattleWinCheck]= new IStateAction[]{ chooseSideAction, };

        // Picks from the listed variants, and FINISHED follows when the crossfade calls OnFinish;
        // the other three EndBattle states work the same way.
        _stateActions[CharacterFSM.FsmState.EndBattleLooseLeft]=new IStateAction[]{ 
            new AnimatorCrossfade(this)
            {
                StateName = "Loose_01_Left|Loose_02_Left",
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() => Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.EndBattleLooseLeft].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        _stateActions[CharacterFSM.FsmState.EndBattleLooseRight]=new IStateAction[]{ 
            new AnimatorCrossfade(this)
            {
                StateName = "Loose_01_Right|Loose_02_Right",
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() =>  Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.EndBattleLooseRight].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName),
        };
        _stateActions[CharacterFSM.FsmState.EndBattleWinLeft]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            {
                StateName = "Win_01_Left|Win_02_Left",
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() => Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.EndBattleWinLeft].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName), 
        };
        _stateActions[CharacterFSM.FsmState.EndBattleWinRight]=new IStateAction[]{ 
            new AnimatorCrossfade(this)
            {
                StateName = "Win_01_Right|Win_02_Right",
                TransitTime = 0.25f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() =>Fsm.CurrentAnimState = ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.EndBattleWinRight].First( x => x.GetType() == typeof(AnimatorCrossfade) )).SelectedStateName),
        };

        // Uses a zero transit time and has no OnFinish, so the pose holds until some other event
        // leaves the state.
        _stateActions[CharacterFSM.FsmState.Customization]=new IStateAction[]{ 
            new AnimatorCrossfade(this)
            {
                StateName = "Customization",
                TransitTime = 0,
            },
            new OnEnterAction(() => Fsm.CurrentAnimState = "Customization"),
        };

        // Each look state sends FINISHED when its crossfade finishes, so leaving it needs no
        // outside event.
        _stateActions[CharacterFSM.FsmState.CustomizationLookDown]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                StateName = "CustomizationLookDown", 
                TransitTime = 0.2f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() => Fsm.CurrentAnimState ="CustomizationLookDown"), 
        };
        _stateActions[CharacterFSM.FsmState.CustomizationLookUp]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                StateName = "CustomizationLookUp", 
                TransitTime = 0.2f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() => Fsm.CurrentAnimState ="CustomizationLookUp"), 
        };
        _stateActions[CharacterFSM.FsmState.CustomizationLookHelmet]= new IStateAction[]{ 
            new AnimatorCrossfade(this)
            { 
                StateName = "CustomizationLookHelmet", 
                TransitTime = 0.2f,
                WaitUntilFinish = true,
                OnFinish = () => Fsm.ProcessEvent(CharacterFSM.FsmEvent.FINISHED)
            },
            new OnEnterAction(() => Fsm.CurrentAnimState ="CustomizationLookHelmet"), 
        };

        // Branches by side into the Main or Second loading-screen sequence.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnim]= new IStateAction[]{ chooseSideAction, };

        // The crossfade is built without a StateName. The enter-action before it fills in VSStart
        // on each entry, finding it by type with First, so the crossfade must stay after it. There
        // is no OnFinish, so nothing in this file advances past this state.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimMain]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSStart;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimMain].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSStart;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,
                AlwaysInstantTransition = true,
            } 
        };

        // Same pattern with VSIdle, and without the instant transition used for VSStart.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimMainIdle]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSIdle;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimMainIdle].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSIdle;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,	
            } 
        };
        // Same pattern with VSEnd.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimMainEnd]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSEnd;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimMainEnd].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSEnd;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,	
            } 
        };


        // Same as LoadingScreenAnimMain, but AlwaysInstantTransition is not set here.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecond]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSStart;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecond].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSStart;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,
            } 
        };

        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecondIdle]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSIdle;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecondIdle].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSIdle;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,	
            } 
        };
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecondEnd]=new IStateAction[]{ 
            new OnEnterAction(() =>
            {
                Fsm.CurrentAnimState = Fsm.VSEnd;
                ((AnimatorCrossfade)_stateActions[CharacterFSM.FsmState.LoadingScreenAnimSecondEnd].First( x => x.GetType() == typeof(AnimatorCrossfade) )).StateName = Fsm.VSEnd;
            }),
            new AnimatorCrossfade(this)
            {
                WaitUntilFinish = false,	
            } 
        };

        // Reuses chooseSideAction on entry, as the other branch states do.
        _stateActions[CharacterFSM.FsmState.LoadingScreenAnimEnd]= new IStateAction[]{ chooseSideAction, };
    }

    void OnDestroy()
    {
        // Detaches the handler so the machine, which holds a delegate to this component, no longer
        // calls it after destruction.
        Fsm.OnEnterState -= OnEnterState;
    }

    void Update()
    {
        // Runs each action's Update for the current state in array order, including entries that
        // are OnEnterAction.
        if( _stateActions.ContainsKey(Fsm.state) )
        {
            var actions = _stateActions[Fsm.state];
            for( int i = 0; i < actions.Length; i++ )
                actions[i].Update();
        }
    }

    private void OnEnterState(CharacterFSM.FsmState fsmState)
    {
        // Looks up the actions by Fsm.state rather than by the fsmState argument. Enter-actions
        // such as chooseSideAction call ProcessEvent themselves, and the loop keeps working on the
        // array it fetched at the start.
        if(_stateActions.ContainsKey(Fsm.state))
        {
            var actions = _stateActions[Fsm.state];
            for (int i = 0; i < actions.Length; i++)
                actions[i].OnEnter();
        }
    }

    public void ProcessEvent(CharacterFSM.FsmEvent evt){
        Fsm.ProcessEvent(evt);
    }

    public void ProcessEvent(string evt){
        // Parses case-insensitively, so "finished" yields FsmEvent.FINISHED; a name that matches
        // no member makes Enum.Parse throw ArgumentException.
        var evtEnum = (CharacterFSM.FsmEvent)Enum.Parse(typeof(CharacterFSM.FsmEvent), evt, true);
        ProcessEvent(evtEnum);
    }

    /// <summary>
    /// Equality is plain enum comparison, and the hash is the state's int value, so every state
    /// gets a distinct hash.
    /// </summary>
    private class CompareStates : IEqualityComparer<CharacterFSM.FsmState>
    {
        public CompareStates()
        {
        }

        public bool Equals(CharacterFSM.FsmState x, CharacterFSM.FsmState y)
        {
            return x == y;
        }

        public int GetHashCode(CharacterFSM.FsmState obj)
        {
            return (int)obj;
        }
    }


}
