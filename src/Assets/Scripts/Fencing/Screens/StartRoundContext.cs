/*
 * Bindable view model for the round-start screens, holding the round label, the one-based round
 * number, a suspended flag and a tutorial flag. Each plain property passes through to its Property
 * object. StartBattleScreen sets RoundNum and IsSuspended, and StartRoundScreen sets RoundName,
 * RoundNum and IsTutorial.
 */
using UiData;

namespace Fencing
{
    public class StartRoundContext : Context
    {
        public Property<string> RoundProperty { get; } = new Property<string>(false);

        public string RoundName
        {
            get => RoundProperty.GetValue();
            set => RoundProperty.SetValue(value);
        }

        public Property<int> RoundNumProperty { get; } = new Property<int>(false);

        public int RoundNum
        {
            get => RoundNumProperty.GetValue();
            set => RoundNumProperty.SetValue(value);
        }

        public Property<bool> IsSuspendedProperty { get; } = new Property<bool>(false);

        public bool IsSuspended
        {
            get => IsSuspendedProperty.GetValue();
            set => IsSuspendedProperty.SetValue(value);
        }

        public Property<bool> IsTutorialProperty { get; } = new Property<bool>(false);

        public bool IsTutorial
        {
            get => IsTutorialProperty.GetValue();
            set => IsTutorialProperty.SetValue(value);
        }
    }
}
