/*
 * Holds the bindable state of the story message popup on top of the base caption and text. It adds
 * four sender flags (trainer, manager, fencer, letter), an IsMaleFencer flag and a SkipDisabled
 * flag, each stored in a UiData.Property<bool>. MessageBoxEventScreen writes the sender flags so
 * that at most one of them is true, and reads them back in its SenderType getter. Each flag is
 * exposed both as its property object and as a plain bool that reads and writes through it.
 */
using UnityEngine;

namespace Fencing
{
	public class MessageBoxEventContext : MessageBoxContext
	{
		/// <summary>
		/// Set from the player's gender by MessageBoxEventScreen.SetMessageEvent; the coach and
		/// manager setups leave it unchanged.
		/// </summary>
		private readonly UiData.Property<bool> _privateIsMaleFencerProperty = new UiData.Property<bool>();

		/// <summary>
		/// The four sender flags are expected to be used as a group; the screen's setters set one
		/// true and the rest false, or all false for an undefined sender.
		/// </summary>
		private readonly UiData.Property<bool> _privateIsTrainerProperty = new UiData.Property<bool>();

		private readonly UiData.Property<bool> _privateIsManagerProperty = new UiData.Property<bool>();

		private readonly UiData.Property<bool> _privateIsFencerProperty = new UiData.Property<bool>();

		private readonly UiData.Property<bool> _privateIsLetterProperty = new UiData.Property<bool>();

		private readonly UiData.Property<bool> _privateSkipDisabledProperty = new UiData.Property<bool>();

		public UiData.Property<bool> IsMaleFencerProperty
		{
			get
			{
				return _privateIsMaleFencerProperty;
			}
		}
		public UiData.Property<bool> IsTrainerProperty
		{
			get
			{
				return _privateIsTrainerProperty;
			}
		}
		public UiData.Property<bool> IsManagerProperty
		{
			get
			{
				return _privateIsManagerProperty;
			}
		}
		public UiData.Property<bool> IsFencerProperty
		{
			get
			{
				return _privateIsFencerProperty;
			}
		}
		public UiData.Property<bool> IsLetterProperty
		{
			get
			{
				return _privateIsLetterProperty;
			}
		}
		public UiData.Property<bool> SkipDisabledProperty
		{
			get
			{
				return _privateSkipDisabledProperty;
			}
		}

		public bool IsMaleFencer
		{
			get
			{
				return IsMaleFencerProperty.GetValue();
			}
			set
			{
				IsMaleFencerProperty.SetValue(value);
			}
		}
		public bool IsTrainer
		{
			get
			{
				return IsTrainerProperty.GetValue();
			}
			set
			{
				IsTrainerProperty.SetValue(value);
			}
		}
		public bool IsManager
		{
			get
			{
				return IsManagerProperty.GetValue();
			}
			set
			{
				IsManagerProperty.SetValue(value);
			}
		}
		public bool IsFencer
		{
			get
			{
				return IsFencerProperty.GetValue();
			}
			set
			{
				IsFencerProperty.SetValue(value);
			}
		}
		public bool IsLetter
		{
			get
			{
				return IsLetterProperty.GetValue();
			}
			set
			{
				IsLetterProperty.SetValue(value);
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

		/// <summary>
		/// MessageBoxEventScreen passes itself as the model.
		/// </summary>
		public MessageBoxEventContext(object model)
			: base(model)
		{
		}
	}
}
