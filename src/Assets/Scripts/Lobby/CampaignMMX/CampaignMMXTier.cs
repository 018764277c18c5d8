/*
 * A bindable view model for one campaign tier. Each value lives in an observable Property,
 * Collection or VariableContext that UI can bind to, and a plain C# property wraps each one for
 * use from code. Id is read through Def, so Def must be assigned before Id is used. InProgress has
 * a private setter and is recomputed only when PassedEvents is set.
 */
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;
using UiData;

namespace Fencing
{
	public class CampaignMMXTier : Context
	{
		public Property<string> NameProperty { get; } = new Property<string>(true);
		public Property<string> IconProperty { get; } = new Property<string>();
		public Property<bool> LockedProperty { get; } = new Property<bool>();
		public Property<bool> PassedProperty { get; } = new Property<bool>();
		public Property<string> BackgroundProperty { get; } = new Property<string>();
		public Property<float> HorizontalScrollFocusProperty { get; } = new Property<float>(true);
		public Collection<CampaignMMXEventContext> EventsOnScreen { get; } = new Collection<CampaignMMXEventContext>();
		public Collection<CampaignMMXEventContext> Events { get; } = new Collection<CampaignMMXEventContext>();
		public Collection<CampaignMMXEventContext> Ladder { get; } = new Collection<CampaignMMXEventContext>();
		/// <summary>
		/// Starts holding null. ActiveLadderStep reads and writes this context, so a step set
		/// through either one is seen by the other.
		/// </summary>
		public readonly VariableContext<CampaignMMXEventContext> ActiveLadderStepEzVariableContext = new VariableContext<CampaignMMXEventContext>(null);

		public Property<int> PassedEventsProperty { get; } = new Property<int>();
		public Property<int> AllEventsNumberProperty { get; } = new Property<int>();
		public Property<bool> LadderOpenedProperty { get; } = new Property<bool>();
		public Property<bool> IsVisibleProperty { get; } = new Property<bool>();
		public Property<bool> IsActiveTierProperty { get; } = new Property<bool>();
		public Property<bool> IsSelectedProperty { get; } = new Property<bool>();
		public Property<bool> IsOpenedBossProperty { get; } = new Property<bool>();
		public Property<string> RomainNumberProperty { get; } = new Property<string>();
		public Property<bool> InProgressProperty { get; } = new Property<bool>();
		public Property<bool> ShowUnlockLadderProperty { get; } = new Property<bool>();
		

		public CampaignTier Id
		{
			// Reads through Def with no null check, so reading Id before Def is assigned throws a
			// NullReferenceException.
			get { return Def.Tier; }
		}

		public CampaignTierDef Def { get; set; }
		/// <summary>
		/// These two are plain auto-properties, not Property wrappers like the members above, so
		/// they sit outside whatever binding those Property members feed.
		/// </summary>
		public bool IsBeenSelected { get; set; }
		public float LastScrollPosition { get; set; }

		/// <summary>
		/// Derives InProgress from the two counters. For example, 3 passed of 5 gives true, and 5
		/// of 5 gives false. With both at their default 0 the result is false.
		/// </summary>
		void OnProgressChange()
		{
			InProgress = PassedEvents < AllEventsNumber;
		}

		public string Name
		{
			get { return NameProperty.GetValue(); }
			set { NameProperty.SetValue(value); }
		}

		public string Icon
		{
			get { return IconProperty.GetValue(); }
			set { IconProperty.SetValue(value); }
		}

		public bool Locked
		{
			get { return LockedProperty.GetValue(); }
			set { LockedProperty.SetValue(value); }
		}

		public bool Passed
		{
			get { return PassedProperty.GetValue(); }
			set { PassedProperty.SetValue(value); }
		}

		public string Background
		{
			get { return BackgroundProperty.GetValue(); }
			set { BackgroundProperty.SetValue(value); }
		}

		public float HorizontalScrollFocus
		{
			get { return HorizontalScrollFocusProperty.GetValue(); }
			set { HorizontalScrollFocusProperty.SetValue(value); }
		}
		
		public CampaignMMXEventContext ActiveLadderStep
		{
			get => ActiveLadderStepEzVariableContext.Value;
			set => ActiveLadderStepEzVariableContext.Value = value;
		}

		public int PassedEvents
		{
			get { return PassedEventsProperty.GetValue(); }
			set
			{
				PassedEventsProperty.SetValue(value);
				// Recomputes after storing the new count so that OnProgressChange reads the
				// updated value. Setting AllEventsNumber does not trigger this, so assign the
				// total before PassedEvents.
				OnProgressChange();
			}
		}

		public int AllEventsNumber
		{
			get { return AllEventsNumberProperty.GetValue(); }
			set { AllEventsNumberProperty.SetValue(value); }
		}

		public bool LadderOpened
		{
			get { return LadderOpenedProperty.GetValue(); }
			set { LadderOpenedProperty.SetValue(value); }
		}

		public bool IsVisible
		{
			get { return IsVisibleProperty.GetValue(); }
			set { IsVisibleProperty.SetValue(value); }
		}

		public bool IsActiveTier
		{
			get { return IsActiveTierProperty.GetValue(); }
			set { IsActiveTierProperty.SetValue(value); }
		}

		public bool IsSelected
		{
			get { return IsSelectedProperty.GetValue(); }
			set { IsSelectedProperty.SetValue(value); }
		}

		public bool IsOpenedBoss
		{
			get { return IsOpenedBossProperty.GetValue(); }
			set { IsOpenedBossProperty.SetValue(value); }
		}

		public string RomainNumber
		{
			get { return RomainNumberProperty.GetValue(); }
			set { RomainNumberProperty.SetValue(value); }
		}

		public bool InProgress
		{
			get { return InProgressProperty.GetValue(); }
			// Private, so InProgress can only change through OnProgressChange.
			private set { InProgressProperty.SetValue(value); }
		}

		public bool ShowUnlockLadder
		{
			get => ShowUnlockLadderProperty.GetValue();
			set => ShowUnlockLadderProperty.SetValue(value);
		}
	}
}
