/*
 * Announces that a tower mode has been finished for the first time. Execute replaces the inherited
 * flow so it can pick the button from the mode and always use the end-mode background. It keeps
 * the same order: text first, then the screen, then the stored window and setup. Serialize adds
 * the mode to the tower message so both can be restored.
 */
using System;
using PestelLib.Localization;
using S;
using UI;

namespace Fencing
{
    public class MkTowerNotificationFirstTimeFinished : MkTowerNotification
    {
        protected MkTowerMode MkTowerMode;
        
        public MkTowerNotificationFirstTimeFinished(TowerMessage messageType, MkTowerMode mkTowerMode)
            : base(messageType)
        {
            MkTowerMode = mkTowerMode;
        }

        /// <summary>
        /// Next when the mode's integer value equals the number of MkTowerMode members, otherwise
        /// Close, so the result depends on how the enum's values are numbered.
        /// </summary>
        private ButtonType ButtonType =>
            Enum.GetValues(typeof(MkTowerMode)).Length == (int) MkTowerMode
                ? ButtonType.Next
                : ButtonType.Close;
        
        private string Description
        {
            get
            {
                switch (MkTowerMode)
                {
                    case MkTowerMode.Normal:
                        return "mktower_finished_normal_mode_desc";
                    case MkTowerMode.Expert:
                        return "mktower_finished_expert_mode_desc";
                    // Any mode other than Normal or Expert throws, and this happens inside Execute
                    // through SetData.
                    default:
                        throw new Exception($"Type {MkTowerMode} not defined!");
                }
            }
        }

        protected override void SetData()
        {
            _bodyText = Description;
        }

        public override void Execute(Action onExecuted)
        {
            SetData();
            var msgBox = CreateMessageBoxScreen(ButtonType, BackgroundType.EndMode);
            _msgWindow = msgBox.gameObject;
            SetupMessageBoxScreen(msgBox, onExecuted);
        }

        private MessageBoxScreen CreateMessageBoxScreen(ButtonType buttonType, BackgroundType backgroundType)
        {
            return MessageBoxScreen.ShowMkTowerEvent(buttonType, backgroundType);
        }
        
        public override object Serialize()
        {
            return new NotificationContainer
            {
                CommandMkTowerNotification = new CommandMkTowerNotification
                {
                    TowerMessage = MessageType,
                    MkTowerMode = MkTowerMode
                }
            };
        }
    }
}
