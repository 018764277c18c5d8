/*
 * Runs a timed training minigame in which the player answers a moving sequence of attack and
 * defence prompts. Init sets up the sequence generator, allows five mistakes, disables battle
 * input and starts a countdown, after which the game turns active and input is turned back on.
 * While active, Update moves the sequence by the round's elapsed fraction, and player actions are
 * checked against the active element. A miss or a failed element lowers the mistake count, flashes
 * the fail indicator and, once no mistakes are left, raises OnGameFailed. Update reads _round and
 * _viewModel, so Init has to run before the first frame.
 */
using DarkTonic.MasterAudio;
using PestelLib.UI;
using S;
using System;
using System.Collections;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [RequireComponent(typeof(TrainingProcessContext))]
    public class TrainingProcessScreen : BaseScreenModel
    {
        [SerializeField] private QTESequenceGenerator _sequenceGenerator;
        [Dependency] private BattleActionsSequencePreset _sequencePreset;
        [Dependency("Opponent")] private AISportsman _opponent;
        [Dependency("Player")] private Player _player;
        private CompositeInput _input;

        private TrainingProcessContext _viewModel;

        [SerializeField] private AudioSource _sndMiss;
        [SerializeField] private AudioSource _sndHit;

        private SlideTapRound _round;
        private Coroutine _failIndicateRoutine;

        [SerializeField] private int _startDelay = 3;

        /// <summary>
        /// Start with empty handlers so they can be raised without a null check.
        /// </summary>
        public event Action OnGameFailed = () => { };
        public event Action OnGameStarted = () => { };

        private bool IsMinigameStarted
        {
            get { return _viewModel.IsMinigameStarted; }
            set { _viewModel.IsMinigameStarted = value; }
        }

        private bool IsMinigameActive
        {
            get { return _viewModel.IsMinigameActive; }
            set { _viewModel.IsMinigameActive = value; }
        }

        private int Scores
        {
            get { return _viewModel.Scores; }
            set { _viewModel.Scores = value; }
        }

        void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            
            _input = _player.GetComponent<CompositeInput>();
            _input.ActionSelected += OnPlayerInputAction;
            
            Gui.Get<HUDScreen>().SetTutorialMode(true);
        }

        public void Init(SlideTapRound round)
        {
            InitParent();
            _sequenceGenerator.Init(round);
            _viewModel = GetComponent<TrainingProcessContext>();
            _viewModel.Model = this;
            _round = round;
            // Five misses bring this to zero, and every miss after that raises OnGameFailed
            // instead.
            _viewModel.Mistakes = 5;


            var inputContainer = Gui.Get<BattleInputContainerScreen>();
            // Input stays off until the countdown in StartSequence ends.
            inputContainer.InputScreen.SetEnabled(false);
            
            _sequenceGenerator.OnActionStateChanged += OnSequenceElementStateChanged;

            StartCoroutine(StartSequence());
        }

        [BindableMethod]
        public void ExecuteAttack()
        {
            CheckAction(QTESequenceElementType.Attack);
        }

        [BindableMethod]
        public void ExecuteParry()
        {
            CheckAction(QTESequenceElementType.Defence);
        }

        public void FinishGame()
        {
            IsMinigameActive = false;
        }

        /// <summary>
        /// With a start delay of 3, the countdown shows 3, 2 and 1 as time passes and then 0 on the
        /// last frame before the game starts.
        /// </summary>
        IEnumerator StartSequence()
        {
            float timer = _startDelay;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                _viewModel.StartCountdown = Mathf.CeilToInt(timer);
                yield return null;
            }

            OnGameStarted();
            IsMinigameActive = true;
            IsMinigameStarted = true;

            var inputContainer = Gui.Get<BattleInputContainerScreen>();
            inputContainer.InputScreen.SetEnabled(true);
        }

        /// <summary>
        /// Actions are ignored unless the game is active, meaning the countdown has ended and
        /// FinishGame has not run.
        /// </summary>
        void CheckAction(QTESequenceElementType type)
        {
            if (!IsMinigameActive)
            {
                return;
            }

            var hit = _sequenceGenerator.CheckActiveElement(type);
            if (hit)
            {
                Success(type);
            }
            else
            {
                Fail();
            }
        }

        void Success(QTESequenceElementType type)
        {
            MasterAudio.PlaySound("UI_TrainingHit");
            UpdateUI();
        }

        void Fail()
        {
            if (_viewModel.Mistakes <= 0)
            {
                OnGameFailed();
            }
            else
            {
                _viewModel.Mistakes--;
            }
            
            // Stops a running flash and resets the flag so a new flash starts from off.
            if (_failIndicateRoutine != null)
            {
                StopCoroutine(_failIndicateRoutine);
                _viewModel.FailAction = false;
            }

            _failIndicateRoutine = StartCoroutine(IndicateFail());
            MasterAudio.PlaySound("UI_TrainingMiss");
            UpdateUI();
        }

        /// <summary>
        /// Waits a frame before turning the flag on, so the reset to false and the new true land on
        /// different frames.
        /// </summary>
        IEnumerator IndicateFail()
        {
            yield return null;
            _viewModel.FailAction = true;
            yield return new WaitForSeconds(0.5f);
            _viewModel.FailAction = false;
        }

        void IndicateMultiplicatorIncrease()
        {
            UpdateUI();
            StartCoroutine(DoIndicateMultiplicatorIncrease());
        }

        IEnumerator DoIndicateMultiplicatorIncrease()
        {
            _viewModel.MultiplicatorIncreased = true;
            yield return new WaitForSeconds(1);
            _viewModel.MultiplicatorIncreased = false;
        }

        /// <summary>
        /// Only a Failed element counts as a miss; other states are ignored.
        /// </summary>
        void OnSequenceElementStateChanged(QTESequenceElementState state, QTESequenceElementType type)
        {
            if (state == QTESequenceElementState.Failed)
            {
                Fail();
            }
        }

        void UpdateUI()
        {
        }

        void Update()
        {
            UpdateRemainingTime();
            if (!IsMinigameActive)
            {
                return;
            }

            // Elapsed fraction of the round: with RoundTime 60 and RemainTime 45, step is 0.25.
            var step = (_round.RoundTime - _round.RemainTime) / _round.RoundTime;
            _sequenceGenerator.Move(step);
        }

        void OnPlayerInputAction(BattleActionSlot slot)
        {
            if (slot == BattleActionSlot.Attack)
                ExecuteAttack();
            if (slot == BattleActionSlot.Defence)
                ExecuteParry();
        }

        /// <summary>
        /// Turns the opponent back on and removes the handlers added in Init and Awake.
        /// </summary>
        private void OnDestroy()
        {
            if (_sequenceGenerator != null)
            {
                _sequenceGenerator.OnActionStateChanged -= OnSequenceElementStateChanged;
            }

            if (_opponent != null)
            {
                _opponent.gameObject.SetActive(true);
            }

            if (_player != null)
            {
                _input.ActionSelected -= OnPlayerInputAction;
            }
        }

        /// <summary>
        /// Formats RemainTime as minutes and two second digits: 125.7 gives minutes 2, tens 0 and
        /// secs 5, so it shows "2:05".
        /// </summary>
        private void UpdateRemainingTime()
        {
            var minutes = (int)_round.RemainTime / 60;
            var tens = (int)(_round.RemainTime - minutes * 60) / 10;
            var secs = (int)(_round.RemainTime - minutes * 60 - tens * 10);
            _viewModel.RemainingTime = string.Format("{0}:{1}{2}", minutes, tens, secs);
        }
    }
}
