/*
 * Holds the bindable UI state of one battle action. Each displayed value lives in its own Property
 * or VariableContext, and the plain C# properties read and write through them. The constructor
 * stores the BattleAction as Model for IModelReference. CopyValuesFrom mirrors another context
 * into this one, and Train starts the tutorial level mapped from Type through the global
 * container.
 */
using PestelLib.Localization;
using PestelLib.SharedLogic;
using S;
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class BattleActionContext : Context, IModelReference
    {
        /// <summary>
        /// A plain field, not wrapped in a Property, so changing it updates nothing bound to this
        /// context. Train and CopyValuesFrom read it directly.
        /// </summary>
        public BattleActionType Type;

        private readonly Property<string> _privateNameProperty = new Property<string>();
        private readonly Property<string> _privateDescriptionProperty = new Property<string>();
        private readonly Property<bool> _privateIsActivatedProperty = new Property<bool>();
        private readonly Property<string> _privateTypeStringProperty = new Property<string>();
        private readonly Property<string> _privateSlotProperty = new Property<string>();
        private readonly Property<float> _privateCooldownRatioProperty = new Property<float>();

        /// <summary>
        /// Nested contexts are held in VariableContext slots that start as null. Locker and
        /// Property below read and replace the slot's Value rather than the slot itself.
        /// </summary>
        public readonly VariableContext<LockerContext> LockerEzVariableContext =
            new VariableContext<LockerContext>(null);

        public readonly VariableContext<PropertyContext> PropertyEzVariableContext =
            new VariableContext<PropertyContext>(null);

        private readonly Property<bool> _privateIsLearnedProperty = new Property<bool>();
        private readonly Property<bool> _privateIsStyleInProgressProperty = new Property<bool>();

        /// <summary>
        /// Only Model is set here. Every other value stays at its Property default until assigned.
        /// </summary>
        public BattleActionContext(BattleAction action)
        {
            Model = action;
        }

        public Property<string> NameProperty => _privateNameProperty;

        public string Name
        {
            get => NameProperty.GetValue();
            set => NameProperty.SetValue(value);
        }

        public Property<string> DescriptionProperty => _privateDescriptionProperty;

        public string Description
        {
            get => DescriptionProperty.GetValue();
            set => DescriptionProperty.SetValue(value);
        }

        public Property<bool> IsActivatedProperty => _privateIsActivatedProperty;

        public bool IsActivated
        {
            get => IsActivatedProperty.GetValue();
            set => IsActivatedProperty.SetValue(value);
        }

        public Property<string> TypeStringProperty => _privateTypeStringProperty;

        public string TypeString
        {
            get => TypeStringProperty.GetValue();
            set => TypeStringProperty.SetValue(value);
        }

        public Property<string> SlotProperty => _privateSlotProperty;

        public string Slot
        {
            get => SlotProperty.GetValue();
            set => SlotProperty.SetValue(value);
        }

        public Property<float> CooldownRatioProperty => _privateCooldownRatioProperty;

        public float CooldownRatio
        {
            get => CooldownRatioProperty.GetValue();
            set => CooldownRatioProperty.SetValue(value);
        }

        public LockerContext Locker
        {
            get => LockerEzVariableContext.Value;
            set => LockerEzVariableContext.Value = value;
        }

        public PropertyContext Property
        {
            get => PropertyEzVariableContext.Value;
            set => PropertyEzVariableContext.Value = value;
        }

        public Property<bool> IsLearnedProperty => _privateIsLearnedProperty;

        public bool IsLearned
        {
            get => IsLearnedProperty.GetValue();
            set => IsLearnedProperty.SetValue(value);
        }

        public Property<bool> IsStyleInProgressProperty => _privateIsStyleInProgressProperty;

        public bool IsStyleInProgress
        {
            get => IsStyleInProgressProperty.GetValue();
            set => IsStyleInProgressProperty.SetValue(value);
        }

        /// <summary>
        /// The private setter means only the constructor and CopyValuesFrom can replace the model
        /// reference.
        /// </summary>
        public object Model { get; private set; }

        [BindableMethod]
        public void Train()
        {
            // The mediator is resolved on each call from the static container rather than
            // injected, so it must be registered there before a bound Train is invoked.
            var gameBBMediator = ContainerHolder.Container.Resolve<GameBBMediator>();
            gameBBMediator.StartMoveTutorial(ActionTutorialNotificationController.TutorialLevelId(Type));
        }

        /// <summary>
        /// Each value is assigned through its wrapper property, so it lands in this context's own
        /// Property instances instead of replacing them. Locker, Property and Model are copied by
        /// reference, so afterwards both contexts share the same nested contexts and the same
        /// model.
        /// </summary>
        public void CopyValuesFrom(BattleActionContext target)
        {
            Type = target.Type;
            Name = target.Name;
            Description = target.Description;
            IsActivated = target.IsActivated;
            TypeString = target.TypeString;
            Slot = target.Slot;
            CooldownRatio = target.CooldownRatio;
            Locker = target.Locker;
            Property = target.Property;
            IsLearned = target.IsLearned;
            IsStyleInProgress = target.IsStyleInProgress;
            Model = target.Model;
        }
    }
}
