/*
 * Holds the bindable state of one tournament reward step on the PvP screen. It keeps a reference
 * to the owning PvpContext so a step can make itself the single selected entry in that context's
 * Steps list. Each value lives in a Property<T> exposed for binding, with a plain accessor that
 * reads or writes it.
 */
using UiData;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class PvpStepContext : Context
    {
        /// <summary>
        /// Set once in the constructor; SetSelected needs it to reach sibling steps.
        /// </summary>
        private PvpContext _pvpViewModel;
        /// <summary>
        /// Key handed to Steps.SelectItem; PvpScreen fills it from the step definition's Step
        /// value, not from list position.
        /// </summary>
        public int Index;
        public PvpStepContext(PvpContext pvpViewModel)
        {
            _pvpViewModel = pvpViewModel;
        }

        private readonly Property<string> _privateIconProperty = new Property<string>();
        public Property<string> IconProperty { get { return _privateIconProperty; } }

        public string Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }

        private readonly Property<int> _privateMinRatingProperty = new Property<int>();
        public Property<int> MinRatingProperty { get { return _privateMinRatingProperty; } }

        public int MinRating { get { return MinRatingProperty.GetValue(); } set { MinRatingProperty.SetValue(value); } }

        private readonly Property<int> _privateValueProperty = new Property<int>();
        public Property<int> ValueProperty { get { return _privateValueProperty; } }

        public int Value { get { return ValueProperty.GetValue(); } set { ValueProperty.SetValue(value); } }

        private readonly Property<int> _privateMaxRatingProperty = new Property<int>();
        public Property<int> MaxRatingProperty { get { return _privateMaxRatingProperty; } }

        /// <summary>
        /// Exclusive upper bound: PvpScreen stores the definition's maximum plus one, and both the
        /// Passed check and selection compare against it with less-than.
        /// </summary>
        public int MaxRating { get { return MaxRatingProperty.GetValue(); } set { MaxRatingProperty.SetValue(value); } }

        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty { get { return _privateNameProperty; } }

        public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

        private readonly Property<bool> _privateIsSelectedProperty = new Property<bool>();
        public Property<bool> IsSelectedProperty { get { return _privateIsSelectedProperty; } }

        public bool IsSelected { get { return IsSelectedProperty.GetValue(); } set { IsSelectedProperty.SetValue(value); } }

        private readonly Property<bool> _privateRealProperty = new Property<bool>();
        public Property<bool> RealProperty { get { return _privateRealProperty; } }

        public bool Real { get { return RealProperty.GetValue(); } set { RealProperty.SetValue(value); } }

        private readonly Property<bool> _privateIngameProperty = new Property<bool>();
        public Property<bool> IngameProperty { get { return _privateIngameProperty; } }

        public bool Ingame { get { return IngameProperty.GetValue(); } set { IngameProperty.SetValue(value); } }

        private readonly Property<bool> _privateItemProperty = new Property<bool>();
        public Property<bool> ItemProperty { get { return _privateItemProperty; } }

        public bool Item { get { return ItemProperty.GetValue(); } set { ItemProperty.SetValue(value); } }

        private readonly Property<bool> _privatePassedProperty = new Property<bool>();
        public Property<bool> PassedProperty { get { return _privatePassedProperty; } }

        /// <summary>
        /// Set by PvpScreen when the displayed rating is at or above MaxRating.
        /// </summary>
        public bool Passed { get { return PassedProperty.GetValue(); } set { PassedProperty.SetValue(value); } }

        /// <summary>
        /// Declared as an auto-property but used like the other Property fields, with
        /// ShowLeftDivider below as its accessor.
        /// </summary>
        public Property<bool> ShowLeftDividerProperty { get; } =
            new Property<bool>();

        private readonly Property<string> _privateProgresseProperty = new Property<string>();
        public Property<string> ProgressProperty { get { return _privateProgresseProperty; } }

        public string Progress { get { return ProgressProperty.GetValue(); } set { ProgressProperty.SetValue(value); } }

        public bool ShowLeftDivider
        {
            get { return ShowLeftDividerProperty.GetValue(); }
            set { ShowLeftDividerProperty.SetValue(value); }
        }

        [BindableMethod]
        public void SetSelected()
        {
            // Selection is recorded in the list first; then IsSelected is cleared on every step,
            // this one included, and set again here, so after the call exactly one step has it.
            _pvpViewModel.Steps.SelectItem(Index);
            for (var i = 0; i < _pvpViewModel.Steps.Count; i++)
            {
                _pvpViewModel.Steps.GetItem(i).IsSelected = false;
            }
            IsSelected = true;
        }

        [BindableMethod]
        public void ShowItemInfo()
        {
            // Resolved from the container at call time, since this context is built with new and
            // gets no injected fields.
            var gui = ContainerHolder.Container.Resolve<PestelLib.UI.Gui>();
            gui.Show<CustomizationScreen>();
        }
    }
}
