/*
 * Bindable view state for the campaign screen: the tier list, the selected tier and event, the
 * tier arrow flags, animation flags and a few counters. Each value lives in a Property or
 * Collection held in a readonly field. Each is exposed both as that object, for UI binding, and as
 * a plain get/set wrapper that reads and writes through it.
 */
using UiData;

namespace Fencing
{
    public class CampaignMMXContext : Context, IModelReference
    {
        private readonly Property<bool> _privateRefreshAvailableProperty = new Property<bool>();
        private readonly Property<int> _privateSelectedTierIndexProperty = new Property<int>();
        /// <summary>
        /// This is a public field, not a property, and it starts holding null, so SelectedEvent is
        /// null until something assigns an event.
        /// </summary>
        public readonly VariableContext<CampaignMMXEventContext> SelectedEventEzVariableContext = new VariableContext<CampaignMMXEventContext>(null);
        /// <summary>
        /// This flag is stored on its own, and nothing in this class updates it when SelectedEvent
        /// changes, so whoever sets one has to keep the other consistent.
        /// </summary>
        private readonly Property<bool> _privateHasSelectedEventProperty = new Property<bool>();
        private readonly Property<bool> _privateIsPvpVisitedProperty = new Property<bool>();
        private readonly Property<int> _privateRelativeTierExpProperty = new Property<int>();
        private readonly Property<bool> _privateShowRightTierArrowProperty = new Property<bool>();
        private readonly Property<bool> _privateShowLeftTierArrowProperty = new Property<bool>();

        /// <summary>
        /// The model is kept only as an opaque reference for IModelReference, and its private
        /// setter fixes it after construction.
        /// </summary>
        public CampaignMMXContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }

        private readonly Property<int> _privateAIStateProperty = new Property<int>();
        public Property<int> AIStateProperty { get { return _privateAIStateProperty; } }
        /// <summary>
        /// Both get and set go through AIStateProperty, so this wrapper and any binding to that
        /// property share one stored value.
        /// </summary>
        public int AIState { get { return AIStateProperty.GetValue(); } set { AIStateProperty.SetValue(value); } }

        /// <summary>
        /// The getter returns the same Collection instance for the object's whole lifetime, so
        /// items are changed through it rather than by replacing it.
        /// </summary>
        private readonly Collection<CampaignMMXTier> _privateTiers = new Collection<CampaignMMXTier>(false);
        public Collection<CampaignMMXTier> Tiers { get { return _privateTiers; } }

        private readonly Property<bool> _privateIsInAnimProperty = new Property<bool>();
        public Property<bool> IsInAnimProperty { get { return _privateIsInAnimProperty; } }
        public bool IsInAnim { get { return IsInAnimProperty.GetValue(); } set { IsInAnimProperty.SetValue(value); } }

        private readonly Property<bool> _privateFirstEnterEventsAnimProperty = new Property<bool>();
        public Property<bool> FirstEnterEventsAnimProperty { get { return _privateFirstEnterEventsAnimProperty; } }
        public bool FirstEnterEventsAnim { get { return FirstEnterEventsAnimProperty.GetValue(); } set { FirstEnterEventsAnimProperty.SetValue(value); } }

        private readonly Property<string> _privateDefaultCityNameProperty = new Property<string>();
        public Property<string> DefaultCityNameProperty { get { return _privateDefaultCityNameProperty; } }
        public string DefaultCityName { get { return DefaultCityNameProperty.GetValue(); } set { DefaultCityNameProperty.SetValue(value); } }

        public Property<bool> RefreshAvailableProperty { get { return _privateRefreshAvailableProperty; } }
        public bool RefreshAvailable { get { return RefreshAvailableProperty.GetValue(); } set { RefreshAvailableProperty.SetValue(value); } }

        public Property<int> SelectedTierIndexProperty { get { return _privateSelectedTierIndexProperty; } }
        /// <summary>
        /// The index starts at 0, and nothing here checks it against the Tiers count.
        /// </summary>
        public int SelectedTierIndex { get { return SelectedTierIndexProperty.GetValue(); } set { SelectedTierIndexProperty.SetValue(value); } }

        /// <summary>
        /// Reads and writes go to SelectedEventEzVariableContext.Value, so the public field and
        /// this property share one slot.
        /// </summary>
        public CampaignMMXEventContext SelectedEvent { get { return SelectedEventEzVariableContext.Value; } set { SelectedEventEzVariableContext.Value = value; } }
        public Property<bool> HasSelectedEventProperty { get { return _privateHasSelectedEventProperty; } }
        public bool HasSelectedEvent { get { return HasSelectedEventProperty.GetValue(); } set { HasSelectedEventProperty.SetValue(value); } }

        public Property<bool> IsPvpVisitedProperty { get { return _privateIsPvpVisitedProperty; } }
        public bool IsPvpVisited { get { return IsPvpVisitedProperty.GetValue(); } set { IsPvpVisitedProperty.SetValue(value); } }

        public Property<int> RelativeTierExpProperty { get { return _privateRelativeTierExpProperty; } }
        public int RelativeTierExp { get { return RelativeTierExpProperty.GetValue(); } set { RelativeTierExpProperty.SetValue(value); } }

        /// <summary>
        /// The two arrow flags are independent booleans, and this class does not derive them from
        /// SelectedTierIndex or the tier count.
        /// </summary>
        public Property<bool> ShowRightTierArrowProperty { get { return _privateShowRightTierArrowProperty; } }
        public bool ShowRightTierArrow { get { return ShowRightTierArrowProperty.GetValue(); } set { ShowRightTierArrowProperty.SetValue(value); } }

        public Property<bool> ShowLeftTierArrowProperty { get { return _privateShowLeftTierArrowProperty; } }
        public bool ShowLeftTierArrow { get { return ShowLeftTierArrowProperty.GetValue(); } set { ShowLeftTierArrowProperty.SetValue(value); } }
    }
}
