using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fencing {
    public class RepertuarScreenTemp : RepertuarScreen, IPointerDownHandler {
        public const float DELAY_BEFORE_START = 3.5f;

        private float _timerToStart;

        private void Awake() {
            UnityDI.ContainerHolder.Container.BuildUp(this);
        }

        protected override void OnEnable() {
            base.OnEnable();
            _gameBbMediator.OnLoadingScreenOpen.Invoke();
            _Gui.Hide<PlayerStatsScreen>();
            MasterAudio.PlaySound("FightButton_VS");
            _timerToStart = 0f;
            UpdateView();

        }

        private void Update() {
            if (ViewModel.Loading) {
                return;
            }

            _timerToStart += Time.deltaTime;

            if (_timerToStart >= DELAY_BEFORE_START) {
                _timerToStart = DELAY_BEFORE_START;
                StartBattle();
            }

            UpdateView();
        }

        private void UpdateView() {
            ViewModel.SecondsRemaining = Mathf.CeilToInt(DELAY_BEFORE_START - _timerToStart);
            ViewModel.SecondsRemainingRelative = _timerToStart / DELAY_BEFORE_START;
        }

        protected override void PlayRoomAnim() {

        }

        public void OnPointerDown(PointerEventData eventData) {

        }
    }
}
