/*
 * Notification for a newly unlocked style, holding just the style id, which it serializes and uses
 * to look up the style's description.
 */
using System.Linq;
using PestelLib.SharedLogic;

namespace Fencing
{
    public class UnlockStyleNotification : FencingNotificationBase
    {
        private string _styleId;

        public UnlockStyleNotification(PestelLib.SharedLogic.Defs.StyleDef style)
        {
            _styleId = style.Id;
        }

        public UnlockStyleNotification(string styleId)
        {
            _styleId = styleId;
        }

        protected override void SetData()
        {
            var styleDescription = DefinitionsComponent.Defs.Styles.First(x => x.Id == _styleId).Description;

            _headerText = LocalizationData.Get("unlock_style_caption");
            // The body key is the style description with "_unlocked" appended. First throws if no
            // style has this id.
            _bodyText = string.Format(LocalizationData.Get(styleDescription + "_unlocked"));
            _buttonA = LocalizationData.Get("unlock_no");
            _buttonB = LocalizationData.Get("unlock_yes");
        }

        protected override void OnButtonB()
        {
            base.OnButtonA();
            // Passes this style id to the styles screen's ShowFirstTimeStyle.
            _gui.Get<StylesGroupsScreen>().ShowFirstTimeStyle(_styleId);
        }

        public override object Serialize() => new S.NotificationContainer
        {
            CommanOpenNewStyle = new S.CommanOpenNewStyle
            {
                StyleId = _styleId
            }
        };
    }
}
