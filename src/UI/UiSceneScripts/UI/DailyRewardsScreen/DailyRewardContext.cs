/*
 * View model for the daily rewards screen: it holds the list of per-day reward items and the
 * current day, exposed both as a bindable Property and as a plain int.
 */
using UiData;

namespace Fencing
{
	public class DailyRewardContext : Context, IModelReference
	{
		public UiData.Collection<DailyRewardItemContext> Rewards { get; } = new Collection<DailyRewardItemContext>();

		private readonly Property<int> _privateCurrentDayProperty = new Property<int>();

		public object Model { get; set; }
		public Property<int> CurrentDayProperty
		{
			get
			{
					return _privateCurrentDayProperty;
			}
		}

		public int CurrentDay
		{
			get
			{
					return CurrentDayProperty.GetValue();
			}
			set
			{
					CurrentDayProperty.SetValue(value);
			}
		}
	}
}
