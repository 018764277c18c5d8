/*
 * Extends the message box context for a reward popup. It adds a nested RevenueContext, held in a
 * UiData.VariableContext, and three bindable flags: IsLocker, ShowAsReward and SkipDisabled.
 * MessageBoxRevenueScreen.SetRevenue fills all of them from a RevenueDef.
 */
using UnityEngine;

namespace Fencing
{
	public class MessageBoxRevenueContext : MessageBoxContext
	{
		/// <summary>
		/// Revenue reads and writes Value here, so assigning a new RevenueContext replaces the
		/// nested context that bindings see.
		/// </summary>
		public readonly UiData.VariableContext<RevenueContext> RevenueEzVariableContext = new UiData.VariableContext<RevenueContext>();

		/// <summary>
		/// Set to true when the def has a locker id or a property id.
		/// </summary>
		private readonly UiData.Property<bool> _privateIsLockerProperty = new UiData.Property<bool>();

		/// <summary>
		/// True only when the def has no locker id.
		/// </summary>
		private readonly UiData.Property<bool> _privateShowAsRewardProperty = new UiData.Property<bool>();

		/// <summary>
		/// True only for the locker ids "sword" and "cross_helm".
		/// </summary>
		private readonly UiData.Property<bool> _privateSkipDisabledProperty = new UiData.Property<bool>();

		public RevenueContext Revenue
		{
			get
			{
				return RevenueEzVariableContext.Value;
			}
			set
			{
				RevenueEzVariableContext.Value = value;
			}
		}
		public UiData.Property<bool> IsLockerProperty
		{
			get
			{
				return _privateIsLockerProperty;
			}
		}
		public UiData.Property<bool> ShowAsRewardProperty
		{
			get
			{
				return _privateShowAsRewardProperty;
			}
		}
		public UiData.Property<bool> SkipDisabledProperty
		{
			get
			{
				return _privateSkipDisabledProperty;
			}
		}

		public bool IsLocker
		{
			get
			{
				return IsLockerProperty.GetValue();
			}
			set
			{
				IsLockerProperty.SetValue(value);
			}
		}
		public bool ShowAsReward
		{
			get
			{
				return ShowAsRewardProperty.GetValue();
			}
			set
			{
				ShowAsRewardProperty.SetValue(value);
			}
		}
		public bool SkipDisabled
		{
			get
			{
				return SkipDisabledProperty.GetValue();
			}
			set
			{
				SkipDisabledProperty.SetValue(value);
			}
		}

		public MessageBoxRevenueContext(object model)
			: base(model)
		{
		}
	}
}
