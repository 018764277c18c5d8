/*
 * Shows a message event from the definitions and, once it is dismissed, runs a follow-up chosen by
 * the notification type: post-battle processing, starting a campaign fight, a tutorial step, or
 * nothing. Execute fills the screen from the event definition first. SetData then copies the
 * caption and description back from the screen's view model, so the text comes from the screen
 * rather than from this class. The four constructor values are all that Serialize stores, and the
 * definition is looked up again on rebuild.
 */
using System;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using S;

namespace Fencing
{
	internal class MessageEventNotification : FencingNotificationBase
	{
		private string _messageId;
		private string _modelId;
		private MessageEventDef _messageEventDef;
		private MessageBoxEventScreen _message;
		private NotificationMessageType _messageType;
		private EloRatingGameResult _gameResultToMessage;

		public MessageEventNotification(string messageId, NotificationMessageType typeMessage, EloRatingGameResult gameResult, string modelId)
		{
			_modelId = modelId;
			_messageType = typeMessage;
			_gameResultToMessage = gameResult;
			_messageId = messageId;
			// Dictionary indexer: an unknown messageId throws KeyNotFoundException during
			// construction.
			_messageEventDef = DefinitionsComponent.Defs.MessageEventsById[messageId];
		}

		public override void Execute(Action onExecuted)
		{
			_message = CreateMessageBoxEvent(_messageEventDef);
			// Must run before SetData, which reads the caption and description from this screen's
			// view model.
			_message.SetMessageEvent(_messageEventDef, null);
			SetData();
			_msgWindow = _message.gameObject;
			SetupMessageBoxScreen(_message, onExecuted);
		}

		protected override void SetData()
		{
			_headerText = _message.GetViewModel.Caption;
			_bodyText = _message.GetViewModel.Description;
			_buttonA = "unlock_no";
			_buttonB = "unlock_yes";
		}

		private MessageBoxEventScreen CreateMessageBoxEvent(MessageEventDef eventDef)
		{
			return MessageBoxScreen.ShowMessageEventNotification(eventDef);
		}

		protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
		{
			var campaignWindow = _gui.Get<CampaignMMXScreen>();
			// A start-fight message needs the campaign screen to find its event model; without
			// that screen the message gets no callback and completion is reported at once.
			if (campaignWindow == null && _messageType == NotificationMessageType.StartFight)
			{
				onExecuted();
				return;
			}

			// Null when the campaign screen is closed or when no event there has the stored model
			// id.
			var model = campaignWindow != null ? campaignWindow.GetEvents.Find(x => x.ViewModel.Id == _modelId) : null;

			msgBox.Setup(_headerText, _bodyText, null, null, null, null, () =>
			{
				switch (_messageType)
				{
					case NotificationMessageType.EventReward:
						GameBBMediator.ProcessPostBattleMessages(_gameResultToMessage);
						break;
					case NotificationMessageType.StartFight:
						model.ProcessStartFight();
						break;
					case NotificationMessageType.Tutorial:
						GameBBMediator.OnFirstRoundMessageSkipped();
						break;
					case NotificationMessageType.OpenEvent:
						break;
					// Any other type throws inside the callback, before onExecuted runs.
					default:
						throw new Exception($"Not implemented {_messageType}");
				}

				onExecuted();
			});
		}
		
		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandMessageBoxEventNotification = new CommandMessageBoxEventNotification
				{
					MessageId = _messageId,
					NotificationMessageType = _messageType,
					GameResult = _gameResultToMessage,
					ModelId = _modelId
				}
			};
		}
	}
}
