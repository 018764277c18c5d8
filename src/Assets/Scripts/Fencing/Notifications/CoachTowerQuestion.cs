/*
 * Coach question about the tower. It takes its texts from the "tutorial_tower" message event;
 * button A opens the LeaderboardScreen and button B closes the question window.
 */
namespace Fencing
{
    public class CoachTowerQuestion : CoachQuestionNotification
    {
        public CoachTowerQuestion(S.CoachQestionType type) : base(type)
        {
        }

        protected override void SetData()
        {
            var messageEvent = DefinitionsComponent.Defs.MessageEventsById["tutorial_tower"];

            _headerText = messageEvent.CaptionId;
            _bodyText = messageEvent.DescriptionId;
            _buttonA = "in_tower";
            _buttonB = "pause_continue";
        }

        protected override void OnButtonA()
        {
            _gui.Show<LeaderboardScreen>();
        }

        /// <summary>
        /// Only the message window is closed. The base setup still invokes onExecuted after this
        /// hook returns.
        /// </summary>
        protected override void OnButtonB()
        {
            _gui.Close(_msgWindow);
        }
    }
}
