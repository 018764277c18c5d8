/*
 * Coach question about the PvP tournament. It takes its texts from the "tutorial_tournament"
 * message event; button A opens the PvpScreen and button B closes the question window.
 */
using Fencing;

namespace Fencing
{
    public class CoachPvpQuestion : CoachQuestionNotification
    {
        public CoachPvpQuestion(S.CoachQestionType type) : base(type)
        {
        }

        protected override void SetData()
        {
            var messageEvent = DefinitionsComponent.Defs.MessageEventsById["tutorial_tournament"];

            _headerText = messageEvent.CaptionId;
            _bodyText = messageEvent.DescriptionId;
            _buttonA = "in_fight";
            _buttonB = "pause_continue";
        }

        protected override void OnButtonA()
        {
            _gui.Show<PvpScreen>();
        }

        /// <summary>
        /// Only the message window is closed. The base setup then invokes onExecuted, which
        /// completes the notification.
        /// </summary>
        protected override void OnButtonB()
        {
            _gui.Close(_msgWindow);
        }
    }
}
