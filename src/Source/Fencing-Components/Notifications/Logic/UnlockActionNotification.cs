/*
 * Notification offering to open the styles screen after a battle action is unlocked. It keeps only
 * the action name and a lowercase slot string. These come either from an action definition or
 * directly from a serialized container, and the localized header, body and button texts are built
 * from them.
 */
using PestelLib.SharedLogic;
using PestelLib.Utils;
using UnityDI;

namespace Fencing
{
    public class UnlockActionNotification : FencingNotificationBase
    {
        [Dependency("Opponent")]
        private SportsmanCustomizationAI _opponentCustomization;

        private string _slot;
        private string _name;

        public UnlockActionNotification(PestelLib.SharedLogic.Defs.BattleActionDef action)
        {
            // Fills the [Dependency] fields, including the opponent customization that OnButtonB
            // uses.
            ContainerHolder.Container.BuildUp(this);
            // A slot other than the three listed leaves _slot null.
            switch (action.Slot)
            {
                case S.BattleActionSlot.Attack:
                    _slot = "attack";
                    break;
                case S.BattleActionSlot.Special:
                    _slot = "special";
                    break;
                case S.BattleActionSlot.Defensive:
                    _slot = "defensive";
                    break;
            }

            _name = action.Name;
        }

        public UnlockActionNotification(string name, string slot)
        {
            ContainerHolder.Container.BuildUp(this);
            _name = name;
            _slot = slot;
        }

        protected override void SetData()
        {
            _headerText = LocalizationData.Get("unlock_caption");
            _bodyText = string.Format(LocalizationData.Get("unlock_new_move"), LocalizationData.Get(_name));
            _buttonA = LocalizationData.Get("unlock_no");
            _buttonB = LocalizationData.Get("unlock_yes");
        }

        protected override void OnButtonB()
        {
            base.OnButtonA();
            // Moves the opponent's whole object tree to the Hidden layer before the styles screen
            // is shown.
            _opponentCustomization.gameObject.ChangeLayersRecursively("Hidden");
            _gui.Show<StylesGroupsScreen>(PestelLib.UI.GuiScreenType.Screen);
        }

        public override object Serialize() => new S.NotificationContainer
        {
            CommandMoveUnlockNotification = new S.CommandMoveUnlockNotification
            {
                actionName = _name,
                slotName = _slot
            }
        };
    }
}
