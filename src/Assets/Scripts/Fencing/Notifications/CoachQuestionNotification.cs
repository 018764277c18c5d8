/*
 * Base class for the coach's tutorial questions. It shows the "CoachQuestionScreen" message box
 * and wires its two buttons to the subclass hooks OnButtonA and OnButtonB, each followed by the
 * completion callback. It serializes only the question type, and FencingNotificationQueue maps
 * that type back to the matching subclass. Each subclass must supply its texts through SetData.
 */
using System;
using PestelLib.SharedLogicClient;
using UnityDI;

namespace Fencing
{
    public abstract class CoachQuestionNotification : FencingNotificationBase
    {
        protected S.CoachQestionType QuestionType;

        /// <summary>
        /// Re-declaring SetData as abstract makes every concrete question provide its own header,
        /// body and button keys.
        /// </summary>
        protected abstract override void SetData();

        protected CoachQuestionNotification(S.CoachQestionType questionType)
        {
            QuestionType = questionType;
        }

        protected override MessageBoxScreen CreateMessageBoxScreen()
        {
            return MessageBoxScreen.Show("CoachQuestionScreen");
        }

        public override object Serialize()
        {
            return new S.NotificationContainer()
            {
                CommandCoachQuestionNotification = new S.CommandCoachQuestionNotification()
                {
                    questionType = QuestionType
                }
            };
        }

        protected override void SetupMessageBoxScreen(MessageBoxScreen msgBox, Action onExecuted)
        {
            // The subclass hook runs before onExecuted, so screen changes made by the hook happen
            // before the notification is reported done. The third callback is null.
            msgBox.Setup(_headerText, _bodyText, _buttonA, _buttonB,
                () =>
                {
                    OnButtonA();
                    onExecuted.Invoke();
                },
                () =>
                {
                    OnButtonB();
                    onExecuted.Invoke();
                },
                null);
        }
    }
}
