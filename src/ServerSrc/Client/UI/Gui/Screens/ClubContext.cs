/*
 * Binding contexts for the club screen. ClubContext holds the mission slots, the friends list and
 * a logged-in flag. ClubMissionContext holds one mission's display state. Each bindable value is a
 * Property<T> that is exposed for binding, and a plain accessor that forwards to its GetValue and
 * SetValue.
 */
using S;
using UiData;

namespace Fencing
{
    /// <summary>
    /// The Model passed to the constructor is the object the UI reaches through IModelReference; it
    /// is set only there.
    /// </summary>
    public class ClubContext : Context, IModelReference
    {
        public ClubContext(object model)
        {
            Model = model;
        }

        public object Model { get; private set; }

        /// <summary>
        /// Both collections are created once and are readonly, so the bindings always see the same
        /// instances and only their contents change.
        /// </summary>
        readonly Collection<ClubMissionSlotContext> _privateSlots =
            new Collection<ClubMissionSlotContext>();

        public Collection<ClubMissionSlotContext> Slots { get { return _privateSlots; } }

        readonly Collection<FriendContext> _privateFriends =
            new Collection<FriendContext>();

        public Collection<FriendContext> Friends { get { return _privateFriends; } }

        readonly Property<bool> _privateLoggedInProperty =
            new Property<bool>();

        /// <summary>
        /// The Property is exposed for binding; LoggedIn below is a convenience accessor that reads
        /// and writes the same value.
        /// </summary>
        public Property<bool> LoggedInProperty { get { return _privateLoggedInProperty; } }

        public bool LoggedIn
        {
            get { return LoggedInProperty.GetValue(); }
            set { LoggedInProperty.SetValue(value); }
        }
    }

	/// <summary>
	/// Per-mission binding context; the mission's owning object comes in through the constructor as
	/// Model.
	/// </summary>
	public class ClubMissionContext : Context, IModelReference
	{
	    /// <summary>
	    /// Id is a plain field, not a Property, so it goes through neither GetValue nor SetValue
	    /// like the other values.
	    /// </summary>
	    public string Id;

	    public ClubMissionContext(object model)
	    {
	        Model = model;
	    }

        readonly Property<string> _privateNameProperty =
            new Property<string>();

        public Property<string> NameProperty { get { return _privateNameProperty; } }

        public string Name
        {
            get { return NameProperty.GetValue(); }
            set { NameProperty.SetValue(value); }
        }

        readonly Property<int> _privateProbabilityProperty =
            new Property<int>();

        /// <summary>
        /// Probability is a plain int; this class does not limit its range.
        /// </summary>
        public Property<int> ProbabilityProperty { get { return _privateProbabilityProperty; } }

        public int Probability
        {
            get { return ProbabilityProperty.GetValue(); }
            set { ProbabilityProperty.SetValue(value); }
        }

        readonly Property<int> _privateDifficultyProperty =
            new Property<int>();

        /// <summary>
        /// The numeric Difficulty and the LocalizedDifficulty text are separate values, and nothing
        /// here keeps them in step; whoever fills the context sets both.
        /// </summary>
        public Property<int> DifficultyProperty { get { return _privateDifficultyProperty; } }

        public int Difficulty
        {
            get { return DifficultyProperty.GetValue(); }
            set { DifficultyProperty.SetValue(value); }
        }

        readonly Property<string> _privateLocalizedDifficultyProperty =
            new Property<string>();

        public Property<string> LocalizedDifficultyProperty { get { return _privateLocalizedDifficultyProperty; } }

        public string LocalizedDifficulty
        {
            get { return LocalizedDifficultyProperty.GetValue(); }
            set { LocalizedDifficultyProperty.SetValue(value); }
        }

        readonly Property<string> _privateTimeProperty =
            new Property<string>();

        /// <summary>
        /// Time and Duration hold text that is already formatted, not numeric times.
        /// </summary>
        public Property<string> TimeProperty
        {
            get { return _privateTimeProperty; }
        }

        public string Time
        {
            get { return TimeProperty.GetValue(); }
            set { TimeProperty.SetValue(value); }
        }

        readonly Property<string> _privateDurationProperty =
            new Property<string>();

        public Property<string> DurationProperty { get { return _privateDurationProperty; } }

        public string Duration
        {
            get { return DurationProperty.GetValue(); }
            set { DurationProperty.SetValue(value); }
        }

        readonly Property<RevenueContext> _privateRevenueProperty =
            new Property<RevenueContext>();

        /// <summary>
        /// The revenue is a nested context held as a Property value, so replacing the whole
        /// RevenueContext goes through SetValue.
        /// </summary>
        public Property<RevenueContext> RevenueProperty { get { return _privateRevenueProperty; } }

        public RevenueContext Revenue
        {
            get { return RevenueProperty.GetValue(); }
            set { RevenueProperty.SetValue(value); }
        }

        readonly Property<bool> _privateWasStartedProperty =
            new Property<bool>();

        /// <summary>
        /// WasStarted, Finished and Result are independent flags; this class does not enforce any
        /// order or combination among them.
        /// </summary>
        public Property<bool> WasStartedProperty { get { return _privateWasStartedProperty; } }

        public bool WasStarted
        {
            get { return WasStartedProperty.GetValue(); }
            set { WasStartedProperty.SetValue(value); }
        }

        readonly Property<bool> _privateFinishedProperty =
            new Property<bool>();

        public Property<bool> FinishedProperty { get { return _privateFinishedProperty; } }

        public bool Finished
        {
            get { return FinishedProperty.GetValue(); }
            set { FinishedProperty.SetValue(value); }
        }

        readonly Property<bool> _privateResultProperty =
            new Property<bool>();

        public Property<bool> ResultProperty { get { return _privateResultProperty; } }

        public bool Result
        {
            get { return ResultProperty.GetValue(); }
            set { ResultProperty.SetValue(value); }
        }

        readonly Property<int> _privateSlotIdProperty =
            new Property<int>();

        /// <summary>
        /// SlotId is stored only as a number; this class does not check that it matches an entry in
        /// ClubContext.Slots.
        /// </summary>
        public Property<int> SlotIdProperty { get { return _privateSlotIdProperty; } }

        public int SlotId
        {
            get { return SlotIdProperty.GetValue(); }
            set { SlotIdProperty.SetValue(value); }
        }

        readonly Property<bool> _privateIsItemPrizeProperty =
            new Property<bool>();

        public Property<bool> IsItemPrizeProperty { get { return _privateIsItemPrizeProperty; } }

        public bool IsItemPrize
        {
            get { return IsItemPrizeProperty.GetValue(); }
            set { IsItemPrizeProperty.SetValue(value); }
        }

        readonly Property<bool> _privateIsRealProperty =
            new Property<bool>();

        /// <summary>
        /// IsReal and IsIngame are separate flags set by the code that fills the context; nothing
        /// here ties them together.
        /// </summary>
        public Property<bool> IsRealProperty { get { return _privateIsRealProperty; } }

        public bool IsReal
        {
            get { return IsRealProperty.GetValue(); }
            set { IsRealProperty.SetValue(value); }
        }

        readonly Property<bool> _privateIsIngameProperty =
            new Property<bool>();

        public Property<bool> IsIngameProperty { get { return _privateIsIngameProperty; } }

        public bool IsIngame
        {
            get { return IsIngameProperty.GetValue(); }
            set { IsIngameProperty.SetValue(value); }
        }

        readonly Property<bool> _privateIsSliderBlinkingProperty =
            new Property<bool>();

        /// <summary>
        /// Like every other value here, the blinking flag changes only when something writes
        /// through the accessor or SetValue.
        /// </summary>
        public Property<bool> IsSliderBlinkingProperty { get { return _privateIsSliderBlinkingProperty; } }

        public bool IsSliderBlinking
        {
            get { return IsSliderBlinkingProperty.GetValue(); }
            set { IsSliderBlinkingProperty.SetValue(value); }
        }

		/// <summary>
		/// Declared after the Properties, but set only once, in the constructor, because the setter
		/// is private.
		/// </summary>
		public object Model { get; private set; }
	}
}
