/*
 * Shows a prompt for the first action of the player's current fencing style that is not yet
 * learned, whenever the style changes. Start injects dependencies, caches the definitions and
 * subscribes to the style module. Each style change runs CheckActionToLearn, which finds that
 * action and hands it to ShowLearnNotification. ShowLearnNotification either offers a coach
 * message whose button starts the matching tutorial level from TutorialLevelId, or shows a plain
 * informational box when the action has no tutorial.
 */
using System;
using System.Linq;
using S;
using PestelLib.Localization;
using PestelLib.SharedLogic;
using PestelLib.SharedLogic.Defs;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    /// <summary>
    /// Класс для показа сообщения о новом действии и возможности открытия туторила
    /// </summary>
    public class ActionTutorialNotificationController : MonoBehaviour
    {
        /// <summary>
        /// Injected fields are filled by the BuildUp call in Start and stay null until then.
        /// </summary>
        [Dependency] private SharedLogicCore _sharedLogicCore;
        [Dependency] private LocalizationData _localization;
        [Dependency] private Gui _gui;
        [Dependency] private GameBBMediator _gameBbMediator;
        
        /// <summary>
        /// Cached in Start from the shared logic core and used for both the style lookup and the
        /// action definition lookup.
        /// </summary>
        private Definitions _definitions;

        private void Start()
        {
            // BuildUp has to run first because the next two lines read the injected
            // _sharedLogicCore.
            ContainerHolder.Container.BuildUp(this);
            _definitions = _sharedLogicCore.Defs;
            _sharedLogicCore.Context.StyleModule.OnStyleChanged += OnStyleChanged;
        }

        private void OnDestroy()
        {
            // If the object is destroyed before Start has run, the injected field is still null,
            // so this guard avoids a NullReferenceException on unsubscribe.
            if (_sharedLogicCore != null)
            {
                _sharedLogicCore.Context.StyleModule.OnStyleChanged -= OnStyleChanged;    
            }
        }

        private void OnStyleChanged()
        {
            CheckActionToLearn();
        }

        /// <summary>
        /// Проверка наличия нового действия в буке и отображение диалога о доступности нового действия
        /// </summary>
        /// <returns>есть ли новые действия и отображено ли сообщение</returns>
        public bool CheckActionToLearn()
        {
            var activeStyle = _sharedLogicCore.Context.StyleModule.CurrentStyleId;
            // Strike serves as the "nothing found" marker and stays Strike only when every action
            // of the style is already learned.
            var actionToLearn = BattleActionType.Strike; //Strike не означает действие
            // First throws InvalidOperationException if no style definition has the current style
            // id.
            var style = _definitions.Styles.First(x => x.Id == activeStyle);
            // Walks the style's actions in definition order and stops at the first unlearned one;
            // for example, with actions [Feint, Beat, Parry] and only Feint learned, Beat is
            // chosen.
            for (int i = 0; i < style.Actions.Length; i++)
            {
                var action = style.Actions[i];
                // Strike не выучивается, его нет в действиях стиля, но он обязательно должен быть выучен заранее
                if (!_sharedLogicCore.Context.TutorialModule.IsActionLearned(action))
                {
                    actionToLearn = action;
                    break;
                }
            }

            // True is returned only when the tutorial dialog was actually shown.
            if(actionToLearn != BattleActionType.Strike)
            {
                return ShowLearnNotification(actionToLearn);
            }

            return false;
        }

        private bool ShowLearnNotification(BattleActionType actionToLearn)
        {
            // First throws if no action definition exists for this type.
            var actionDef = _definitions.ActionDefs.First(x => x.Type == actionToLearn);
            string tutorialLevelId = null;
            // A null or empty id means the action has no tutorial level, which sends it to the
            // informational box below.
            tutorialLevelId = TutorialLevelId(actionToLearn);
            
            // Для остальных действий пока нет туториалов
            if (!string.IsNullOrEmpty(tutorialLevelId))
            {
                // Стиль активен, в туториале есть нужное действие
                var locNewLearning = _localization.Get("tutorial_event_available_caption");
                var locAvailableDesc = _localization.Get("tutorial_event_available_description");
                var actionName = _localization.Get(actionDef.Name);

                string actionType = null;
                // The slot picks the localized move-type word; the caption gets the action name as
                // {0}, and the description gets the type as {0} and the name as {1}.
                switch (actionDef.Slot)
                {
                    case BattleActionSlot.Attack:
                        actionType = _localization.Get("tutorial_event_attack_move");
                        break;
                    case BattleActionSlot.Special:
                        actionType = _localization.Get("tutorial_event_special_move");
                        break;
                    case BattleActionSlot.Defence:
                        actionType = _localization.Get("tutorial_event_defence_move");
                        break;
                    default:
                        // Actions in any other slot only log an error and return false, with no
                        // box shown.
                        Debug.LogError("Trying to show tutorial notification for action " + actionDef.Type + " which not basic action");
                        return false;
                }

                // The button callback captures tutorialLevelId, so pressing it starts exactly the
                // tutorial matched above.
                MessageBoxScreen.ShowCoachHit(
                    string.Format(locNewLearning, actionName),
                    string.Format(locAvailableDesc, actionType, actionName),
                    () => _gameBbMediator.StartMoveTutorial(tutorialLevelId), "MessageBoxEventScreen");
                return true;
            }

            // A box is shown here, yet the method still returns false, because no tutorial was
            // offered.
            ShowNoTutorialMock(actionDef);

            return false;
        }
        
        /// <summary>
        /// Maps each taught action and its paired variant to one shared tutorial level id; for
        /// example, Jab and JabWithoutMovement both give "tutorial_jab". Every other type gives
        /// null, which ShowLearnNotification treats as having no tutorial.
        /// </summary>
        public static string TutorialLevelId(BattleActionType actionToLearn)
        {
            switch (actionToLearn)
            {
                case BattleActionType.Feint:
                case BattleActionType.FeintWithoutMovement:
                    return "tutorial_feint";
                case BattleActionType.Doublet:
                case BattleActionType.DoubleWhileHanded:
                    return "tutorial_doublet";
                case BattleActionType.Beat:
                case BattleActionType.PressWithoutMovement:
                    return "tutorial_beat";
                case BattleActionType.NullBlockCounter:
                case BattleActionType.StopWithoutMovement:
                    return "tutorial_riposte";
                case BattleActionType.CounterTemp:
                case BattleActionType.CounterTempWithoutMovement:
                    return "tutorial_countertemp";
                case BattleActionType.Volt:
                case BattleActionType.ChangeFromWithoutMovement:
                    return "tutorial_volt";
                case BattleActionType.Jab:
                case BattleActionType.JabWithoutMovement:
                    return "tutorial_jab";
                case BattleActionType.ApprRun:
                case BattleActionType.AttackWithoutMovement:
                    return "tutorial_lunge";
                case BattleActionType.Parry:
                case BattleActionType.StopCutNoMovementDef:
                    return "tutorial_parry";
                default:
                    return null;
            }
        }

        private void ShowNoTutorialMock(BattleActionDef actionDef)
        {
            // The caption key is passed to Setup as it is, while the description is formatted here
            // with the localized action name.
            var msgBox = MessageBoxScreen.Show("MessageBoxEventScreen");
            // The window's GameObject is captured before Setup so the close callback can close
            // this very window.
            var testWindow = msgBox.gameObject;
            msgBox.Setup(
                "no_action_tutorial_mock_caption",
                string.Format(_localization.Get("no_action_tutorial_mock_desc"), _localization.Get(actionDef.Name)),
                null,
                "unlock_yes",
                null,
                null,
                () =>
                {
                    // The window is closed through the Gui only when the message box is set to
                    // auto-hide; otherwise the callback leaves it open.
                    if (!msgBox.IsAutoHide)
                    {
                        return;
                    }
                    _gui.Close(testWindow);
                });
        }
    }
}
