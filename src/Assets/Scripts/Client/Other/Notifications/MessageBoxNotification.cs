/*
 * Shows a message box whose caption, description and two button labels all come from the
 * constructor. Serialize stores those same five values, so the box can be rebuilt later. SetData
 * has nothing to do because the fields are filled up front.
 */
using System;
using S;

namespace Fencing
{
	public class MessageBoxNotification : FencingNotificationBase
	{
		private readonly string _caption;
		private readonly string _description;
		private readonly string _aAction;
		private readonly string _bAction;
		private readonly MessageEventSenderType _sender;

		public MessageBoxNotification(string caption, string description, string aAction = null, string bAction = null, MessageEventSenderType eventSenderType = default(MessageEventSenderType))
		{
			_caption = caption;
			_description = description;
			_aAction = aAction;
			_bAction = bAction;
			_sender = eventSenderType;
		}

		protected override void SetData()
		{
		}

		protected override MessageBoxScreen CreateMessageBoxScreen()
		{
			return MessageBoxScreen.Show("MessageBoxEventScreen");
		}

		/// <summary>
		/// The two label strings fill the third and fourth Setup slots, and the single callback
		/// goes in the last slot; it closes the window first and then reports completion.
		/// </summary>
		protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
		{
			var msgWindow = msgBox.gameObject;
			msgBox.Setup(
				_caption,
				_description,
				_aAction,
				_bAction,
				null,
				null,
				() =>
				{
					_gui.Close(msgWindow);
					onExecuted();
				}
			);
			// The screen from CreateMessageBoxScreen must be a MessageBoxEventScreen, or this cast
			// throws InvalidCastException.
			var screen = (MessageBoxEventScreen) msgBox;
			screen.SenderType = _sender;
		}
		
		public override object Serialize()
		{
			return new NotificationContainer
			{
				CommandMessageBoxNotification = new CommandMessageBoxNotification
				{
					Caption = _caption,
					Description = _description,
					AAction = _aAction,
					BAction = _bAction,
					MessageEventSenderType = _sender
				}
			};
		}
	}
}
