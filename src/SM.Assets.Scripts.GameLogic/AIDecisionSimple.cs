using PestelLib.SharedLogic.Defs;
using UnityEngine;

namespace Fencing
{
    // The plain computer opponent: after some time in idle it attacks, defends or provokes (weighted by its
    // behaviour preset); it answers the opponent's attacks with a parry, a counter attack or nothing, by chance.
    public class AIDecisionSimple : AIDecisionBase
    {
        private enum Mode
        {
            None,
            Idle,
            Defence,
            AwaitCounterAttack
        }

        private const float AttackDistance = 2f;
        private const float MinAttackDistance = 1f;
        private const float ProvokeGap = 0.6f;
        private const float CounterAttackWait = 1f;
        private const float MinReaction = 0.05f;
        private const float MaxReaction = 0.2f;

        private Mode _mode;
        private float _timer;
        private float _lastActionTime = float.MinValue;
        private float _reactionLeft = -1f;
        private S.BattleActionSlot _attackSlot = S.BattleActionSlot.Attack;

        public AIDecisionSimple(AISportsman owner, AISettingsDef settings, AIBehaviorDef originalPreset, AIBehaviorDef preset)
            : base(owner, settings, originalPreset, preset)
        {
            DesiredDistance = AttackDistance;
            MinimalDesiredDistance = MinAttackDistance;
        }

        public override void Update()
        {
            if (IsDisposed || _mode == Mode.None)
            {
                return;
            }

            _timer -= Time.deltaTime;

            if (_mode == Mode.AwaitCounterAttack && Owner.OpponentCurrentAction == null)
            {
                _mode = Mode.None;
                _attackSlot = S.BattleActionSlot.Attack;
                Owner.ExecuteCounterAttack();
                return;
            }

            if (_timer > 0f)
            {
                return;
            }

            Mode mode = _mode;
            _mode = Mode.None;

            if (mode == Mode.Idle)
            {
                ChooseBehaviour();
            }
            else
            {
                Owner.ToggleIdleBehaviour();
            }
        }

        public override void OnEnteredIdle()
        {
            _mode = Mode.Idle;
            _timer = Range((float)Preset.MinTimeInIdle, (float)Preset.MaxTimeInIdle);
        }

        public override void ChooseAttack()
        {
            bool special = Chance((float)Preset.ChanceToUseSpecial) && Owner.HasSlotAction(S.BattleActionSlot.Special);
            _attackSlot = special ? S.BattleActionSlot.Special : S.BattleActionSlot.Attack;
            DesiredDistance = AttackDistance;
            MinimalDesiredDistance = MinAttackDistance;
        }

        public override void RequestAttackActionApprove()
        {
            if (Time.time - _lastActionTime >= (float)Preset.AntiSpamTimer)
            {
                Owner.ApproveAttackAction();
            }
            else
            {
                Owner.ToggleIdleBehaviour();
            }
        }

        public override void ExecuteAttackAction()
        {
            Owner.PerformAction(_attackSlot);
        }

        public override void SetProvokeBehaviour()
        {
            DesiredDistance = AttackDistance + ProvokeGap;
            MinimalDesiredDistance = AttackDistance;
        }

        public override void OnEnteredDefence()
        {
            _mode = Mode.Defence;
            _timer = Range((float)Preset.MinDefenceTime, (float)Preset.MaxDefenceTime);
            DesiredDistance = Range((float)Preset.MinDefenceDistance, (float)Preset.MaxDefenceDistance);
            MinimalDesiredDistance = (float)Preset.MinDefenceDistance;
        }

        public override void ChooseDefenceAction(BattleAction opponentAction)
        {
            _mode = Mode.None;

            if (opponentAction == null)
            {
                return;
            }

            if (Chance((float)Preset.ChanceOfBlocking) && Owner.HasSlotAction(S.BattleActionSlot.Defence))
            {
                _reactionLeft = -1f;
                Owner.ToggleDefenceAction();
            }
            else if (Chance((float)Preset.ChanceToBeatOppAttack))
            {
                _attackSlot = S.BattleActionSlot.Attack;
                Owner.ExecuteCounterAttack();
            }
            else if (Chance((float)Preset.ChanceCounterAttack))
            {
                _mode = Mode.AwaitCounterAttack;
                _timer = CounterAttackWait;
                Owner.AwaitCounterAttack();
            }
        }

        public override void AwaitForDefenceAction()
        {
            if (_reactionLeft < 0f)
            {
                _reactionLeft = Random.Range(MinReaction, MaxReaction);
                return;
            }

            _reactionLeft -= Time.deltaTime;
            if (_reactionLeft <= 0f)
            {
                _reactionLeft = -1f;
                Owner.ApproveDefenceAction();
            }
        }

        public override void ExecuteDefenceAction()
        {
            Owner.PerformAction(S.BattleActionSlot.Defence);
        }

        public override void OnActionPerformed(BattleAction action)
        {
            _lastActionTime = Time.time;
        }

        private void ChooseBehaviour()
        {
            if (Chance((float)Preset.ChanceToProvokeOppAttack))
            {
                Owner.ToggleProvokeBehaviour();
                return;
            }

            float attackWeight = Mathf.Max(0f, (float)Preset.AggressionWeight);
            float defenceWeight = Mathf.Max(0f, (float)Preset.DefenceWeight);
            if (attackWeight + defenceWeight <= 0f || Random.value * (attackWeight + defenceWeight) < attackWeight)
            {
                Owner.ToggleAttackBehaviour();
            }
            else
            {
                Owner.ToggleDefenceBehaviour();
            }
        }

        // Chances may be written as a fraction (0..1) or as percents.
        private static bool Chance(float chance)
        {
            float p = chance > 1f ? chance / 100f : chance;
            return Random.value < p;
        }

        private static float Range(float min, float max)
        {
            return max > min ? Random.Range(min, max) : min;
        }
    }
}
