/*
 * View model for the battle input screens. The three action slots are held in variable contexts
 * that the UI binds to, and five bool properties carry button and movement restrictions. Each slot
 * and flag has a plain property wrapper, so code can read and write the value without going
 * through the binding objects.
 */
using UiData;
using UnityEngine.UI;

namespace Fencing
{
    public class BattleInputContext : Context
    {
        /// <summary>
        /// The UI binds to this field. AttackAction just reads and writes its Value, so setting
        /// either one updates the bound view.
        /// </summary>
        public readonly VariableContext<BattleActionContext> AttackActionEzVariableContext = new VariableContext<BattleActionContext>();
        public BattleActionContext AttackAction
        {
            get { return AttackActionEzVariableContext.Value; }
            set { AttackActionEzVariableContext.Value = value; }
        }

        public readonly VariableContext<BattleActionContext> DefenceActionEzVariableContext = new VariableContext<BattleActionContext>();
        public BattleActionContext DefenceAction
        {
            get { return DefenceActionEzVariableContext.Value; }
            set { DefenceActionEzVariableContext.Value = value; }
        }

        public readonly VariableContext<BattleActionContext> SpecActionEzVariableContext = new VariableContext<BattleActionContext>();
        public BattleActionContext SpecAction
        {
            get { return SpecActionEzVariableContext.Value; }
            set { SpecActionEzVariableContext.Value = value; }
        }

        /// <summary>
        /// All flags start false, so until a screen sets them every button is enabled, movement is
        /// free and actions are shown.
        /// </summary>
        private readonly Property<bool> _privateAttackActionDisabledProperty = new Property<bool>(false);
        public Property<bool> AttackActionDisabledProperty
        {
            get { return _privateAttackActionDisabledProperty; }
        }
        /// <summary>
        /// The backing Property instance is readonly, so the object the UI binds to stays the same
        /// while only its value changes.
        /// </summary>
        public bool AttackActionDisabled
        {
            get { return AttackActionDisabledProperty.GetValue(); }
            set { AttackActionDisabledProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateDefenceActionDisabledProperty = new Property<bool>(false);
        public Property<bool> DefenceActionDisabledProperty
        {
            get { return _privateDefenceActionDisabledProperty; }
        }
        public bool DefenceActionDisabled
        {
            get { return DefenceActionDisabledProperty.GetValue(); }
            set { DefenceActionDisabledProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateSpecActionDisabledProperty = new Property<bool>(false);
        public Property<bool> SpecActionDisabledProperty
        {
            get { return _privateSpecActionDisabledProperty; }
        }
        public bool SpecActionDisabled
        {
            get { return SpecActionDisabledProperty.GetValue(); }
            set { SpecActionDisabledProperty.SetValue(value); }
        }

        /// <summary>
        /// Set by the tutorial screen's SetMovementRestricted; true means movement is restricted.
        /// </summary>
        private readonly Property<bool> _privateMoveRestrictedProperty = new Property<bool>(false);
        public Property<bool> MoveRestrictedProperty
        {
            get { return _privateMoveRestrictedProperty; }
        }
        public bool MoveRestricted
        {
            get { return MoveRestrictedProperty.GetValue(); }
            set { MoveRestrictedProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateActionsHiddenProperty = new Property<bool>(false);
        public Property<bool> ActionsHiddenProperty
        {
            get { return _privateActionsHiddenProperty; }
        }
        public bool ActionsHidden
        {
            get { return ActionsHiddenProperty.GetValue(); }
            set { ActionsHiddenProperty.SetValue(value); }
        }
    }
}
