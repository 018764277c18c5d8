/*
 * Coach question about the club. It takes its texts from the "tutorial_club" message event; button
 * A opens the ClubScreen and button B closes the question window.
 */
using Fencing;

namespace Fencing
{
    public class CoachClubQuestion : CoachQuestionNotification
    {
        public CoachClubQuestion(S.CoachQestionType type) : base(type)
        {
        }

        protected override void SetData()
        {
            var messageEvent = DefinitionsComponent.Defs.MessageEventsById["tutorial_club"];

            _headerText = messageEvent.CaptionId;
            _bodyText = messageEvent.DescriptionId;
            _buttonA = "in_club";
            _buttonB = "pause_continue";
        }

        protected override void OnButtonA()
        {
            _gui.Show<ClubScreen>();
        }

        /// <summary>
        /// Closes only the question window. The base setup invokes onExecuted right after this hook
        /// returns.
        /// </summary>
        protected override void OnButtonB()
        {
            _gui.Close(_msgWindow);
        }
    }
}
