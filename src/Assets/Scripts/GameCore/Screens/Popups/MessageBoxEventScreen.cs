/*
 * Shows a story message popup whose sender is a fencer, trainer, letter or manager. Callers fill
 * it through SetCoachHit, SetManager or SetMessageEvent. Each one formats its text with two values
 * from FormatVariable, sets the sender flags on the shared MessageBoxEventContext, stores the tap
 * callback and starts an entrance animation chosen by preset id. Continue is the bound tap
 * handler: it first tries to finish the text animation and only on a later tap hides the screen
 * and runs the callback. The Show event injects dependencies and initializes both fencer
 * showcases, and the Hide event re-enables the event system.
 */
using System.Linq;

using PestelLib.SharedLogic.Defs;
using PestelLib.SharedLogicClient;

using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using PestelLib.UI;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using S;

using UnityEngine.Assertions;

namespace Fencing
{
	public class MessageBoxEventScreen : MessageBoxScreen, IScreen
	{
		/// <summary>
		/// Pairs a preset id with the clip played when the screen appears; ids come from
		/// MessageEventDef.ScreenPresetId or are the literal "bottom" used by SetCoachHit and
		/// SetManager.
		/// </summary>
		[Serializable]
		public class ScreenPreset
		{
			public string Id;
			public AnimationClip ScreenAnimation;
		}

		/// <summary>
		/// Resolved under the "Player" key; read for the player's gender when formatting text and
		/// choosing the fencer showcase.
		/// </summary>
		[Dependency("Player")]
		[UsedImplicitly]
		private Player _player;

		[Dependency]
		[UsedImplicitly]
		private SharedLogicCore _sharedLogicCore;

		[Dependency]
		[UsedImplicitly]
		private LocalizationData _localizationData;

		[Dependency]
		[UsedImplicitly]
		private CommandProcessor _commandProcessor;

		[Dependency]
		[UsedImplicitly]
		private EventSystem _eventSystem;

		[SerializeField]
		[UsedImplicitly]
		private UICoachScreenAnimationController _messageController;

		[SerializeField]
		[UsedImplicitly]
		private SportsmanEquipCardsShowcaseUI _customManMessanger;

		[SerializeField]
		[UsedImplicitly]
		private SportsmanEquipCardsShowcaseUI _customWomanMessanger;

		[SerializeField]
		[UsedImplicitly]
		private Button _continueButton;

		[SerializeField] [UsedImplicitly]
		private List<ScreenPreset> _screenPresets = new List<ScreenPreset>();		

		/// <summary>
		/// Typed reference to the same context that CreateContext also stores in the base viewModel
		/// field.
		/// </summary>
		private MessageBoxEventContext _viewModel;

		/// <summary>
		/// Assigned only when a message comes from a fencer; otherwise it keeps whatever it held
		/// before.
		/// </summary>
		private SportsmanEquipCardsShowcaseUI _selectedMessanger;

		/// <summary>
		/// The getter checks the flags in a fixed order, so if two are true the earlier one wins;
		/// with IsFencer and IsTrainer both true it returns Fencer. The setter turns on exactly one
		/// flag, or none for Undefined; a value outside these cases leaves the flags as they were.
		/// </summary>
		public MessageEventSenderType SenderType
		{
			get
			{
				if(_viewModel.IsFencer)
				{
					return MessageEventSenderType.Fencer;
				}
				if(_viewModel.IsTrainer)
				{
					return MessageEventSenderType.Trainer;
				}
				if(_viewModel.IsLetter)
				{
					return MessageEventSenderType.Letter;
				}
				if(_viewModel.IsManager)
				{
					return MessageEventSenderType.Manager;
				}

				return MessageEventSenderType.Undefined;
			}
			set
			{
				switch(value)
				{
				case MessageEventSenderType.Fencer:
					_viewModel.IsFencer = true;
					_viewModel.IsTrainer = false;
					_viewModel.IsLetter = false;
					_viewModel.IsManager = false;
					break;
				case MessageEventSenderType.Trainer:
					_viewModel.IsFencer = false;
					_viewModel.IsTrainer = true;
					_viewModel.IsLetter = false;
					_viewModel.IsManager = false;
					break;
				case MessageEventSenderType.Letter:
					_viewModel.IsFencer = false;
					_viewModel.IsTrainer = false;
					_viewModel.IsLetter = true;
					_viewModel.IsManager = false;
					break;
				case MessageEventSenderType.Manager:
					_viewModel.IsFencer = false;
					_viewModel.IsTrainer = false;
					_viewModel.IsLetter = false;
					_viewModel.IsManager = true;
					break;
				case MessageEventSenderType.Undefined:
					_viewModel.IsFencer = false;
					_viewModel.IsTrainer = false;
					_viewModel.IsLetter = false;
					_viewModel.IsManager = false;
					break;
				}
			}
		}
		public MessageBoxEventContext GetViewModel
		{
			get
			{
				return _viewModel;
			}
		}

		/// <summary>
		/// Injection happens here as well as on the Show event, so the Set methods can use _player
		/// and _sharedLogicCore even if called before Show.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			ContainerHolder.Container.BuildUp(this);
		}

		protected override void CreateContext()
		{
			viewModel = _viewModel = new MessageBoxEventContext(this);
		}

		/// <summary>
		/// Left empty so a pointer press on the screen does nothing here; the popup is closed only
		/// through Continue.
		/// </summary>
		public override void OnPointerDown(PointerEventData eventData)
		{
			
		}

		[BindableMethod, UsedImplicitly]
		public void Continue()
		{
			// Taps are ignored while an animation blocks hiding.
			if (!IsHideBlockedByAnim)
			{
				// When this reports true the tap is used up to finish the text, so a second tap is
				// needed to close.
				if (TrySkipTextAnimation())
				{
					return;
				}
				// Only auto-hide screens close here; the callback runs after Gui.Hide has been
				// called.
				if (IsAutoHide)
				{
					Gui.Hide(gameObject);
					if (_onTapAnywhere != null)
					{
						_onTapAnywhere();
					}
				}
			}
		}

		/// <summary>
		/// Takes the description before the caption, the reverse of SetManager. FormatVariable
		/// gives {0} as 1 for a male player or -1 otherwise, and {1} as an empty string because no
		/// level def is passed.
		/// </summary>
		public void SetCoachHit(string desc, string caption, Action tapAciton = null)
		{
			_viewModel.Description = TextConverting(desc, FormatVariable(MessageEventFormatVariableType.GenderMan, null), FormatVariable(MessageEventFormatVariableType.CityCaptureEvent, null));
			_viewModel.Caption = TextConverting(caption, FormatVariable(MessageEventFormatVariableType.GenderMan, null), FormatVariable(MessageEventFormatVariableType.CityCaptureEvent, null));

			// Leaves IsMaleFencer unchanged, unlike SetMessageEvent.
			_viewModel.IsTrainer = true;
			_viewModel.IsManager = false;
			_viewModel.IsFencer = false;
			_viewModel.IsLetter = false;

			PlayShowingAnimation("bottom");
			_onTapAnywhere = tapAciton;
		}

		/// <summary>
		/// Formats exactly like SetCoachHit but takes the caption first and marks the manager as
		/// sender.
		/// </summary>
		public void SetManager(string caption, string desc, Action tapAciton = null)
		{
			_viewModel.Description = TextConverting(desc, FormatVariable(MessageEventFormatVariableType.GenderMan, null), FormatVariable(MessageEventFormatVariableType.CityCaptureEvent, null));
			_viewModel.Caption = TextConverting(caption, FormatVariable(MessageEventFormatVariableType.GenderMan, null), FormatVariable(MessageEventFormatVariableType.CityCaptureEvent, null));

			_viewModel.IsTrainer = false;
			_viewModel.IsManager = true;
			_viewModel.IsFencer = false;
			_viewModel.IsLetter = false;

			PlayShowingAnimation("bottom");
			_onTapAnywhere = tapAciton;
		}

		/// <summary>
		/// If CampaignTriggerId has no matching level, TryGetValue leaves levelDef null and the two
		/// city-based variables format as empty strings.
		/// </summary>
		public void SetMessageEvent(MessageEventDef messageEvent, Action tapAciton = null)
		{
			CampaignLevelDef levelDef;
			_sharedLogicCore.Defs.LevelDefsById.TryGetValue(messageEvent.CampaignTriggerId, out levelDef);

			var formatVariableZero = FormatVariable(messageEvent.FormatVariableZero, levelDef);
			var formatVariableOne = FormatVariable(messageEvent.FormatVariableOne, levelDef);

			// The def holds localization ids; the localized strings are the format templates.
			string description = Localization.Get(messageEvent.DescriptionId);
			string caption = Localization.Get(messageEvent.CaptionId);

			_viewModel.Description = TextConverting(description, formatVariableZero, formatVariableOne);
			_viewModel.Caption = TextConverting(caption, formatVariableZero, formatVariableOne);

			// Each flag is compared with the same sender type, so at most one ends up true, and
			// none for Undefined.
			_viewModel.IsFencer = messageEvent.SenderType == MessageEventSenderType.Fencer;
			_viewModel.IsLetter = messageEvent.SenderType == MessageEventSenderType.Letter;
			_viewModel.IsManager = messageEvent.SenderType == MessageEventSenderType.Manager;
			_viewModel.IsTrainer = messageEvent.SenderType == MessageEventSenderType.Trainer;

			_viewModel.IsMaleFencer = _player.GetGender() == PlayerChar.Male;

			_onTapAnywhere = tapAciton;

			// Only fencer messages use a showcase: the male or female one by player gender,
			// updated with the sender preset id before the animation starts.
			if(messageEvent.SenderType == MessageEventSenderType.Fencer)
			{
				_selectedMessanger = _viewModel.IsMaleFencer ? _customManMessanger : _customWomanMessanger;
				_selectedMessanger.UpdateView(messageEvent.SenderPresetId);
			}

			PlayShowingAnimation(messageEvent.ScreenPresetId);
		}

		/// <summary>
		/// Plays the clip of the first preset whose Id matches; an unknown or null id falls back to
		/// the controller's parameterless Play.
		/// </summary>
		private void PlayShowingAnimation(string presteId)
		{
			var scrrenPreset = _screenPresets.Find(preset => preset.Id == presteId);
			if(scrrenPreset != null)
			{
				_messageController.Play(scrrenPreset.ScreenAnimation);
			}
			else
			{
				_messageController.Play();
			}
		}

		/// <summary>
		/// Show builds up again, typed as MessageBoxEventScreen, then initializes both showcases
		/// before they are used by SetMessageEvent.
		/// </summary>
		public void OnScreenEvent(ScreenEvent evt)
		{
			if (evt == ScreenEvent.Show)
			{
				ContainerHolder.Container.BuildUp(typeof(MessageBoxEventScreen), this);
				_customManMessanger.Initialize();
				_customWomanMessanger.Initialize();
			}

			if (evt == ScreenEvent.Hide)
			{
				// Re-enables the event system on every hide, whether or not it was disabled.
				_eventSystem.enabled = true;
			}
		}

		/// <summary>
		/// Returns the object used as one format argument. GenderMan yields an int, 1 for a male
		/// player and -1 otherwise; the city cases yield strings, empty when there is no level def.
		/// </summary>
		private object FormatVariable(MessageEventFormatVariableType variableType, CampaignLevelDef triggerLevelDef)
		{
			bool isMainHero = _player.GetGender() == PlayerChar.Male;
			switch(variableType)
			{
			case MessageEventFormatVariableType.None:
				return string.Empty;
			case MessageEventFormatVariableType.GenderMan:
				return isMainHero ? 1 : -1;
			case MessageEventFormatVariableType.CaptureCityName:
				if(triggerLevelDef == null)
				{
					return string.Empty;
				}
				// The level's male or female name is chosen by gender, then passed through
				// AINames.FirstCityConvert with the home country.
				var name = _player.GetGender() == PlayerChar.Male ? triggerLevelDef.NameMan : triggerLevelDef.NameWoman;
				name = AINames.FirstCityConvert(name, _sharedLogicCore.Context.PlayerIdentity.HomeCountry, isMainHero);
				return name;
			case MessageEventFormatVariableType.CityCaptureEvent:
				if(triggerLevelDef == null)
				{
					return string.Empty;
				}
				// Takes the first city-capture level in the same tier as the trigger level; First
				// throws InvalidOperationException if there is none.
				var trigerEvent = _sharedLogicCore.Defs.LevelDefs.First(def => def.EventType == CampaignEventType.CityCapture &&
					def.Tier == triggerLevelDef.Tier);
				var coachName = AINames.LocalizeExcludeCoach(trigerEvent, _sharedLogicCore.Context.PlayerIdentity.HomeCountry, isMainHero);
				return coachName;
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Uses string.Format, so {0} and {1} in the template take the two values; for example
		/// "Rank {0}" with 1 gives "Rank 1". A null template throws ArgumentNullException, and a
		/// lone brace or a higher index throws FormatException.
		/// </summary>
		private string TextConverting(string baseString, object variableZero, object variableOne)
		{
			return string.Format(baseString, variableZero, variableOne);
		}
	}
}
