using System;
using PestelLib.SharedLogic.Defs;

namespace Fencing
{
    // The decisions of a computer opponent: its AILogic FSM (through AISportsman) asks them in each state;
    // the answers come back as events on the owner (ToggleAttackBehaviour, ApproveDefenceAction...).
    public abstract class AIDecisionBase : IDisposable
    {
        protected readonly AISportsman Owner;
        protected readonly AISettingsDef Settings;
        protected readonly AIBehaviorDef OriginalPreset;
        protected readonly AIBehaviorDef Preset;

        protected AIDecisionBase(AISportsman owner, AISettingsDef settings, AIBehaviorDef originalPreset, AIBehaviorDef preset)
        {
            Owner = owner;
            Settings = settings;
            OriginalPreset = originalPreset;
            Preset = preset;
        }

        // Distance to the opponent the AI tries to keep, and the least it accepts for an attack.
        public float DesiredDistance { get; protected set; }

        public float MinimalDesiredDistance { get; protected set; }

        protected bool IsDisposed { get; private set; }

        public abstract void Update();

        public abstract void OnEnteredIdle();

        public abstract void ChooseAttack();

        public abstract void RequestAttackActionApprove();

        public abstract void ExecuteAttackAction();

        public abstract void SetProvokeBehaviour();

        public abstract void OnEnteredDefence();

        public abstract void ChooseDefenceAction(BattleAction opponentAction);

        public abstract void AwaitForDefenceAction();

        public abstract void ExecuteDefenceAction();

        public virtual void OnActionPerformed(BattleAction action)
        {
        }

        public virtual void OnBackJumpComplete()
        {
        }

        public virtual void DrawDebugInfo()
        {
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
