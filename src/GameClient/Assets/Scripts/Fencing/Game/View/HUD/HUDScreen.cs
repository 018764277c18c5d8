// The battle HUD: both fencers' points and the time left (kept up to date from the round), warnings, objectives and battle messages.
using PestelLib.Localization;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class HUDScreen : MonoBehaviour, IScreen
    {
        [SerializeField] private float _battleMessageDuration = 1.5f;

        [Dependency] private LocalizationData _localizationData;

        private RoundLogicBase _roundLogic;
        private float _battleMessageTimeLeft;

        public int PlayerPoints { get; private set; }
        public int OpponentPoints { get; private set; }
        public float RemainTime { get; private set; }
        public string WarningText { get; private set; }
        public string Objective { get; private set; }
        public string BattleMessage { get; private set; }
        public bool IsTutorialMode { get; private set; }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        public void Init(RoundLogicBase roundLogic, GameBBMediator mediator)
        {
            Unsubscribe();
            _roundLogic = roundLogic;
            if (_roundLogic != null)
            {
                _roundLogic.OnUpdated += Refresh;
            }
            ClearWarningText();
            BattleMessage = string.Empty;
            Refresh();
        }

        public void SetWarningText(string localizationKey)
        {
            WarningText = _localizationData != null ? _localizationData.Get(localizationKey) : localizationKey;
        }

        public void ClearWarningText()
        {
            WarningText = string.Empty;
        }

        public void SetTutorialMode(bool isTutorial)
        {
            IsTutorialMode = isTutorial;
        }

        public void SetObjective(string objective)
        {
            Objective = objective;
        }

        public void ShowBattleMessage(string message)
        {
            BattleMessage = message;
            _battleMessageTimeLeft = _battleMessageDuration;
        }

        public void OnScreenEvent(ScreenEvent evt)
        {
            Refresh();
        }

        private void Update()
        {
            if (_battleMessageTimeLeft > 0f)
            {
                _battleMessageTimeLeft -= Time.unscaledDeltaTime;
                if (_battleMessageTimeLeft <= 0f)
                {
                    BattleMessage = string.Empty;
                }
            }
        }

        private void Refresh()
        {
            if (_roundLogic == null)
            {
                return;
            }
            PlayerPoints = _roundLogic.GetPlayerPoints();
            OpponentPoints = _roundLogic.GetOpponentPoints();
            RemainTime = _roundLogic.RemainTime;
        }

        private void Unsubscribe()
        {
            if (_roundLogic != null)
            {
                _roundLogic.OnUpdated -= Refresh;
            }
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }
    }
}
