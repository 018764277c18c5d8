/*
 * Shows the tower-failed message on a coach-hint screen; the header and body keys set by SetData
 * go straight into screen creation.
 */
using PestelLib.Localization;
using S;
using UI;

namespace Fencing
{
    public class MkTowerNotificationFailed : MkTowerNotification
    {
        public MkTowerNotificationFailed(TowerMessage messageType) : base(messageType)
        {
        } 
        
        protected override void SetData()
        {
            _headerText = "mk_tower_failed_caption";
            _bodyText = "mk_tower_failed_description";
            _buttonA = "unlock_yes";
            _buttonB = null;
        }
        
        /// <summary>
        /// Relies on SetData having run first, which the inherited Execute ensures.
        /// </summary>
        protected override MessageBoxScreen CreateMessageBoxScreen()
        {
            return MessageBoxScreen.ShowCoachHit(_headerText, _bodyText, null, "MessageBoxEventScreen");
        }
    }
}
