// The game's shared logic: the tutorial flags (tutorial steps, meta tutorial steps for new and old players, learned actions).
using System;
using System.Collections.Generic;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public class TutorialModule : SharedLogicModule
    {
        public Action<TutorialFlags> OnTutorialFlagSet = flag => { };

        // The actions the move tutorials teach, with the flag each tutorial records at its end.
        private static readonly Dictionary<BattleActionType, TutorialActionFlags> TaughtActions = new Dictionary<BattleActionType, TutorialActionFlags>
        {
            { BattleActionType.Feint, TutorialActionFlags.BaseAttackFeint },
            { BattleActionType.Doublet, TutorialActionFlags.BaseAttackTempo },
            { BattleActionType.NullBlockCounter, TutorialActionFlags.BaseParryRiposte },
            { BattleActionType.CounterTemp, TutorialActionFlags.ConterTempoAttack },
            { BattleActionType.Beat, TutorialActionFlags.TaauntRiposte },
            { BattleActionType.Volt, TutorialActionFlags.VoltComplete }
        };

        public TutorialModule(SharedLogicCore core) : base(core)
        {
            Register<CommandTutorInfoPassed>(c => SetFlag(c.Flag));
            Register<CommandActionLearned>(c => AddOnce(State.LearnedActions, c.Flag));
            Register<CommandSetNewPlayerMetaTutorialStepPassed>(SetNewPlayerStepPassed);
            Register<CommandSetOldPlayerMetaTutorialStepPassed>(c => AddOnce(State.MetaTutorialOldPlayersFlags, c.flag));
        }

        public ConcentrationTutorialPassedState ConcentrationTutorialState
        {
            get { return State.ConcentrationTutorialState; }
        }

        // The last meta tutorial step passed (the first step when none is).
        public MetaTutorialNewPlayersFlags CurrentStepOfMetaNewPlayerTutorial
        {
            get
            {
                var flags = State.MetaTutorialNewPlayersFlags;
                return flags.Count > 0 ? flags[flags.Count - 1] : default(MetaTutorialNewPlayersFlags);
            }
        }

        public MetaTutorialOldPlayersFlags CurrentStepOfMetaOldPlayerTutorial
        {
            get
            {
                var flags = State.MetaTutorialOldPlayersFlags;
                return flags.Count > 0 ? flags[flags.Count - 1] : default(MetaTutorialOldPlayersFlags);
            }
        }

        // Sets a tutorial flag once and tells the listeners. The intro's end (OldMenuTutorialDone, as the registration shows the
        // first main menu) moves a new player on to the new players' meta tutorial, at its first main menu step.
        public void SetFlag(TutorialFlags flag)
        {
            if (AddOnce(State.TutorialFlags, flag) && OnTutorialFlagSet != null)
            {
                OnTutorialFlagSet(flag);
            }
            if (flag == TutorialFlags.OldMenuTutorialDone && State.ConcentrationTutorialState == ConcentrationTutorialPassedState.NewPlayer)
            {
                State.ConcentrationTutorialState = ConcentrationTutorialPassedState.FullTutorialRequired;
                AddOnce(State.MetaTutorialNewPlayersFlags, MetaTutorialNewPlayersFlags.FirstMainMenu);
            }
        }

        // The new players' meta tutorial ends with NewPlayersTutorialPassed: the concentration tutorial is passed then.
        private void SetNewPlayerStepPassed(CommandSetNewPlayerMetaTutorialStepPassed command)
        {
            AddOnce(State.MetaTutorialNewPlayersFlags, command.flag);
            if (command.flag == MetaTutorialNewPlayersFlags.NewPlayersTutorialPassed)
            {
                State.ConcentrationTutorialState = ConcentrationTutorialPassedState.Passed;
            }
        }

        private static bool AddOnce<T>(List<T> list, T value)
        {
            if (list.Contains(value))
            {
                return false;
            }
            list.Add(value);
            return true;
        }

        public bool IsStepPassed(TutorialFlags flag)
        {
            return State.TutorialFlags.Contains(flag);
        }

        public bool IsMetaTutorialStepPassed(MetaTutorialNewPlayersFlags flag)
        {
            return State.MetaTutorialNewPlayersFlags.Contains(flag);
        }

        public bool IsMetaTutorialStepPassed(MetaTutorialOldPlayersFlags flag)
        {
            return State.MetaTutorialOldPlayersFlags.Contains(flag);
        }

        public bool IsActionLearned(TutorialActionFlags flag)
        {
            return State.LearnedActions.Contains(flag);
        }

        // An action a move tutorial teaches is learned once that tutorial has ended (the flag its end records); any other
        // action is learned once opened.
        public bool IsActionLearned(BattleActionType action)
        {
            TutorialActionFlags flag;
            if (TaughtActions.TryGetValue(action, out flag))
            {
                return IsActionLearned(flag);
            }
            return State.OpenedActions.Exists(x => x.Type == action);
        }
    }
}
