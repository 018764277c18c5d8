/*
 * Bindable state for CardRewardScreen. It holds the reward cards, visibility flags for the buttons
 * and the better-equipment hint, and the animation flag and time scale the view animates with. It
 * also turns the collection's selected index into a per-card Selected flag, except while the show
 * animation runs.
 */
using UiData;

namespace Fencing
{
    class CardRewardScreenContext : Context, IModelReference
    {
        public Property<bool> isButtonsVisibleProperty { get; } = new Property<bool>();
        public Property<bool> isContinueVisibleProperty { get; } = new Property<bool>();
        public Property<bool> HasBetterEquipmentProperty { get; } = new Property<bool>();
        public Property<bool> IsEquipmentVisibleProperty { get; } = new Property<bool>();

        private readonly Property<bool> _privateAnimatedProperty = new Property<bool>();
        private readonly Property<float> _privateTimeScaleProperty = new Property<float>();
        
        private readonly Collection<RewardCardContext> _privateCardsProperty = new Collection<RewardCardContext>();

        public CardRewardScreenContext(object model)
        {
            Model = model;
            // The selection handler is attached for the whole life of the context. Continue starts
            // visible until the screen or the tutorial changes it.
            Cards.OnSelectionChange += OnSelectionChange;
            isContinueVisible = true;
        }

        private void OnSelectionChange()
        {
            // Selection changes made during the show animation are ignored, so the cards' Selected
            // flags keep their earlier values.
            if (Animated)
            {
                return;
            }
            
            // Exactly the card at SelectedIndex is marked selected and all others are cleared. If
            // SelectedIndex matches no card, for example -1, every card ends up unselected.
            for (int i = 0; i < Cards.Count; i++)
            {
                Cards.GetItem(i).Selected = (Cards.SelectedIndex == i);
            }
        }

        /// <summary>
        /// Buttons are hidden until CardRewardScreen sees Animated drop back to false.
        /// </summary>
        public void PlayCardShowAnimation()
        {
            isButtonsVisible = false;
            // Animated is set to false before true, so the property always goes from false to true
            // even when a previous animation left it true.
            Animated = false;
            Animated = true;
        }

        public Property<bool> AnimatedProperty { get { return _privateAnimatedProperty; } }
        public bool Animated { get { return AnimatedProperty.GetValue(); } set { AnimatedProperty.SetValue(value); } }
        public Property<float> TimeScaleProperty { get { return _privateTimeScaleProperty; } }
        
        public float TimeScale { get { return TimeScaleProperty.GetValue(); } set { TimeScaleProperty.SetValue(value); } }
        public Collection<RewardCardContext> Cards { get { return _privateCardsProperty; } }
        public bool isButtonsVisible { get { return isButtonsVisibleProperty.GetValue(); } set { isButtonsVisibleProperty.SetValue(value); } }
        public bool isContinueVisible { get { return isContinueVisibleProperty.GetValue(); } set { isContinueVisibleProperty.SetValue(value); } }
        public bool HasBetterEquipment { get { return HasBetterEquipmentProperty.GetValue(); } set { HasBetterEquipmentProperty.SetValue(value); } }
        public bool IsEquipmentVisible { get { return IsEquipmentVisibleProperty.GetValue(); } set { IsEquipmentVisibleProperty.SetValue(value); } }
        public object Model { get; }
    }
}
