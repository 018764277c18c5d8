/*
 * A bindable text description of an opponent: strength, energy, defence, attack, style and school.
 * Each plain property reads and writes the Property<string> of the same name.
 */
using UiData;

namespace Fencing{

    public class OpponentInfoContext : Context, IModelReference
    {
        /// <summary>
        /// All six values are strings, so numeric stats have to be formatted before they are
        /// assigned.
        /// </summary>
        public Property<string> StrengthProperty { get; } = new Property<string>(false);
        public Property<string> EnergyProperty { get; } = new Property<string>(false);
        public Property<string> DefenceProperty { get; } = new Property<string>(false);
        public Property<string> AttackProperty { get; } = new Property<string>(false);
        public Property<string> StyleProperty { get; } = new Property<string>(false);
        public Property<string> SchoolProperty { get; } = new Property<string>(false);

        public string Strength
        {
            get { return StrengthProperty.GetValue(); }
            set { StrengthProperty.SetValue(value); }
        }

        public string Energy
        {
            get { return EnergyProperty.GetValue(); }
            set { EnergyProperty.SetValue(value); }
        }

        public string Defence
        {
            get { return DefenceProperty.GetValue(); }
            set { DefenceProperty.SetValue(value); }
        }

        public string Attack
        {
            get { return AttackProperty.GetValue(); }
            set { AttackProperty.SetValue(value); }
        }

        public string Style
        {
            get { return StyleProperty.GetValue(); }
            set { StyleProperty.SetValue(value); }
        }

        public string School
        {
            get { return SchoolProperty.GetValue(); }
            set { SchoolProperty.SetValue(value); }
        }

        /// <summary>
        /// Get-only and not assigned in this class.
        /// </summary>
        public object Model { get; }
    }
}
