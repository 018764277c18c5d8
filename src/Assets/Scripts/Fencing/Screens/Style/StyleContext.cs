/*
 * Bindable view model for one fencing style, holding its name, school, description, action list
 * and state flags. The constructor asks the DI container to inject the command processor, so a
 * context can only be created once the container is set up. SetActive sends a set-style command
 * for StyleId. SwitchTraing toggles training mode and, when turning it on, selects the first
 * action not yet learned.
 */
using PestelLib.SharedLogicClient;
using S;
using UiData;
using UnityDI;

namespace Fencing
{
    public class StyleContext : Context
    {
        [Dependency]
        private CommandProcessor _commandProcessor;

        public StyleContext()
        {
            // BuildUp fills the [Dependency] field _commandProcessor on this existing instance,
            // and SetActive depends on that field.
            ContainerHolder.Container.BuildUp(this);
        }

        public string StyleId;

        public Property<string> NameProperty { get; } = new Property<string>(false);

        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }

        public Property<string> SchoolGroupStringProperty { get; } = new Property<string>(false);

        public string SchoolGroupString
        {
            get { return SchoolGroupStringProperty.GetValue(); }
            set { SchoolGroupStringProperty.SetValue(value); }
        }

        public Property<string> DescriptionProperty { get; } = new Property<string>(false);

        public string Description
        {
            get { return DescriptionProperty.GetValue(); }
            set { DescriptionProperty.SetValue(value); }
        }

        private readonly Collection<BattleActionContext> _privateActions = new Collection<BattleActionContext>(false);
        public Collection<BattleActionContext> Actions => _privateActions;

        public Property<bool> ActivatedProperty { get; } = new Property<bool>(false);

        public bool Activated
        {
            get { return ActivatedProperty.GetValue(); }
            set { ActivatedProperty.SetValue(value); }
        }

        public readonly VariableContext<PropertyContext> PropertyEzVariableContext = new VariableContext<PropertyContext>(null);
        public PropertyContext Property
        {
            get => PropertyEzVariableContext.Value;
            set => PropertyEzVariableContext.Value = value;
        }

        public Property<bool> LockedProperty { get; } = new Property<bool>(false);

        public bool Locked
        {
            get => LockedProperty.GetValue();
            set => LockedProperty.SetValue(value);
        }

        public Property<bool> IsTrainingProperty { get; } = new Property<bool>(false);

        public bool IsTraining
        {
            get => IsTrainingProperty.GetValue();
            set => IsTrainingProperty.SetValue(value);
        }

        [BindableMethod]
        public void SetActive()
        {
            // StyleId is copied into the command when this is called, so it must already be set by
            // then.
            _commandProcessor.ExecuteCommand(new CommandSetStyle
            {
                StyleId = StyleId
            }, null);
        }

        [BindableMethod]
        public void SwitchTraing()
        {
            // Turning training off only clears the flag and leaves the current action selection as
            // it is.
            if(IsTraining)
            {
                IsTraining = false;
                return;
            }

            IsTraining = true;
            bool foundAcvite = false;
            // Selects the first unlearned action. For actions [learned, unlearned, unlearned],
            // index 1 is selected. If every action is learned, index 0 is selected instead.
            for (int i = 0; i < Actions.Count; i++)
            {
                if (!Actions.GetItem(i).IsLearned)
                {

                    Actions.SelectItem(i);
                    foundAcvite = true;
                    break;
                }
            }
            if(!foundAcvite)
            {
                Actions.SelectItem(0);
            }
            
        }

        [BindableMethod]
        public void DeselectAction()
        {
            // Passes index -1, which matches no item in the collection.
            Actions.SelectItem(-1);
        }
        public object Model { get; private set; }
    }
}
