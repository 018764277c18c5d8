/*
 * Coach question offering the tutorial package. It takes its texts from the
 * "tutorial_old_players_2_1" message event, and button A opens the bank's package shop.
 */
namespace Fencing
{
    public class CoachTutorialPackageQuestion : CoachQuestionNotification
    {
        public CoachTutorialPackageQuestion(S.CoachQestionType type) : base(type)
        {
        }

        protected override void SetData()
        {
            var messageEvent = DefinitionsComponent.Defs.MessageEventsById["tutorial_old_players_2_1"];

            _headerText = messageEvent.CaptionId;
            _bodyText = messageEvent.DescriptionId;
            _buttonA = "get_present";
            // Button B gets an empty label, and OnButtonB is not overridden here, so pressing it
            // runs the base hook and then completes the notification.
            _buttonB = string.Empty;
        }

        protected override void OnButtonA()
        {
            BankScreen.Show(BankScreenSubType.PackageShopScreen);
        }
    }
}
