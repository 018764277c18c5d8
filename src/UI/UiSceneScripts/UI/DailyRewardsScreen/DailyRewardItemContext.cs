/*
 * View model for one day's entry in the daily rewards list. Each value lives in a private readonly
 * Property field and is exposed twice: once as the Property object itself, which UI bindings can
 * hold, and once as a plain get/set wrapper that reads and writes through that same Property.
 */
using UiData;

namespace Fencing
{
	public class DailyRewardItemContext : Context
	{
		private readonly Property<int> _privateDayNumProperty = new Property<int>();
		private readonly Property<string> _privateDayCaptionProperty = new Property<string>();
		private readonly Property<string> _privateIconProperty = new Property<string>();
		private readonly Property<string> _privateDescriptionProperty = new Property<string>();
		/// <summary>
		/// True for days before the current reward day; DailyRewardsScreen sets it once, when it
		/// builds the list.
		/// </summary>
		private readonly Property<bool> _privatePastDayProperty = new Property<bool>();

		public Property<int> DayNumProperty
		{
			get
			{
					return _privateDayNumProperty;
			}
		}

		/// <summary>
		/// Day number counted from 1, copied from the daily reward definition's Day.
		/// </summary>
		public int DayNum
		{
			get
			{
					return DayNumProperty.GetValue();
			}
			set
			{
					DayNumProperty.SetValue(value);
			}
		}

		public Property<string> DayCaptionProperty
		{
			get
			{
					return _privateDayCaptionProperty;
			}
		}

		public string DayCaption
		{
			get
			{
					return DayCaptionProperty.GetValue();
			}
			set
			{
					DayCaptionProperty.SetValue(value);
			}
		}

		public Property<string> IconProperty
		{
			get
			{
					return _privateIconProperty;
			}
		}

		public string Icon
		{
			get
			{
					return IconProperty.GetValue();
			}
			set
			{
					IconProperty.SetValue(value);
			}
		}

		public Property<string> DescriptionProperty
		{
			get
			{
					return _privateDescriptionProperty;
			}
		}

		public string Description
		{
			get
			{
					return DescriptionProperty.GetValue();
			}
			set
			{
					DescriptionProperty.SetValue(value);
			}
		}

		public Property<bool> PastDayProperty
		{
			get
			{
					return _privatePastDayProperty;
			}
		}

		public bool PastDay
		{
			get
			{
					return PastDayProperty.GetValue();
			}
			set
			{
					PastDayProperty.SetValue(value);
			}
		}
	}
}
