/*
 * Runs a training session from intro to result and raises events that other code listens to. A
 * caller sets the action to train, or debug mode, before the session. OnIntro prepares both
 * fighters, hides the opponent, spawns a camera, and raises StartTraining five seconds later.
 * OnStartTraining opens the process screen, and closing it destroys the camera and raises
 * EndTraining. OnTrainingResult opens the result screen, and closing it removes the arena,
 * restores the opponent, clears the training data and raises ExitTraining.
 */
using PestelLib.SharedLogic;
using PestelLib.Log;
using PestelLib.SharedLogicClient;
using PestelLib.UI;
using UnityDI;
using UnityEngine;
using System;
using S;

namespace Fencing
{
    public class TrainingBBMediator : InitableMonoBehaviour
    {
        [SerializeField]
        private GameObject _cameraPrefab = null;

        [Dependency] private CommandProcessor _commandProcessor = null;
        [Dependency] private Gui _Gui = null;
        [Dependency] private GameBBMediator _gameBbMediator = null;
        [Dependency("Opponent")] private AISportsman _opponent = null;
        [Dependency("Player")] private Player _player = null;

        private GameObject _camera;
        /// <summary>
        /// The events start with empty delegates, so raising them without subscribers does not
        /// throw.
        /// </summary>
        public event Action StartTraining = delegate { };
        public event Action EndTraining = delegate { };
        public event Action ExitTraining = delegate { };

        private TrainingData _currentTrainingData;

        /// <summary>
        /// Replaces any previous session data. This must be called before OnStartTraining and
        /// OnTrainingResult, which both read the data.
        /// </summary>
        public void SetActionToTrain(S.BattleActionType _actionType)
        {
            _currentTrainingData = new TrainingData(_actionType);
        }

        /// <summary>
        /// Trains BLOCK in debug mode, so the result screen shows an action built by the player
        /// instead of a looked-up one.
        /// </summary>
        public void SetTrainDebug()
        {
            SetActionToTrain(BattleActionType.BLOCK);
            _currentTrainingData.SetDebugMode();
        }

        protected override void SafeStart()
        {
            base.SafeStart();
            ContainerHolder.Container.BuildUp(this);
        }

        public void OnIntro()
        {
            _player.PrepareForNewRound();
            _opponent.PrepareForNewRound();
            _opponent.gameObject.SetActive(false);
            _camera = Instantiate(_cameraPrefab);

            // Invoke finds the method by name, so renaming OnExitIntro would silently stop
            // StartTraining from being raised.
            Invoke("OnExitIntro", 5f);
        }

        /// <summary>
        /// Without training data it logs an error and shows nothing, so no EndTraining follows.
        /// </summary>
        public void OnStartTraining()
        {
            if (_currentTrainingData == null)
            {
                Debug.LogError("Training data was not setted up");
                return;
            }
            GameObject screen = _Gui.Show<TrainingProcessScreen>(GuiScreenType.Layer_2, false, true).gameObject;
            var processScreen = screen.GetComponent<TrainingProcessScreen>();
            // The handler is removed again in OnTrainingComplete, so a screen instance fires it at
            // most once.
            processScreen.OnClose += OnTrainingComplete;
        }

        /// <summary>
        /// Requires training data, which ReturnFromTraining clears, so it can run once per session.
        /// The result screen gets the data, the chosen action and 0 as its third argument.
        /// </summary>
        public void OnTrainingResult()
        {
            _player.UpdateOpenedActions();
            BattleAction action = null;
            if (_currentTrainingData.IsDebugMode == true)
            {
                action = _player.CreateDebugTrainingAction();
            }
            else
            {
                action = _player.FindAction(_currentTrainingData.ActionType);
            }

            GameObject screen = _Gui.Show<TrainingResultScreen>(GuiScreenType.Layer_1, false, true).gameObject;
            TrainingResultScreen resultScreen = screen.GetComponent<TrainingResultScreen>();
            resultScreen.Init(_currentTrainingData, action, 0);
            resultScreen.OnClose += ReturnFromTraining;
            action.UpdateViewModel();          
        }

        private void OnExitIntro()
        {
            StartTraining();
        }

        /// <summary>
        /// Unsubscribes before the cleanup, destroys the camera spawned in OnIntro, then notifies
        /// listeners.
        /// </summary>
        private void OnTrainingComplete(BaseScreenModel screen)
        {
            screen.OnClose -= OnTrainingComplete;
            Destroy(_camera);
            EndTraining();
        }

        /// <summary>
        /// Destroys the first object tagged "Arena" and re-enables the opponent hidden in OnIntro,
        /// then resets the data so a new action must be set before the next session.
        /// </summary>
        private void ReturnFromTraining(BaseScreenModel screen)
        {
            screen.OnClose -= ReturnFromTraining;
            Destroy(GameObject.FindGameObjectWithTag("Arena"));
            _opponent.gameObject.SetActive(true);
            _currentTrainingData = null;
            ExitTraining();
        }
    }
}
