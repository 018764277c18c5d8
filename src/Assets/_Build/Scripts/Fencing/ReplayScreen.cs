using DarkTonic.MasterAudio;
using PestelLib.Replay;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ReplayScreen : MonoBehaviour
    {
        #region DI

        [Dependency]
        private ReplayManager _replayManager;

        [Dependency]
        private Gui _gui;

        [Dependency]
        private FadeEffect _fadeEffect;

        [Dependency]
        private GameBBMediator _mediator;

        [Dependency] private GamePause _gamePause;
        
        #endregion

        private const float FeplayTime = 0.55f;
        private bool _hidingScreen;

        private void Start()
        {
            OnApplicationPause(false);
        }

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
        }

        private void OnDestroy()
        {
            _fadeEffect.OnFadeComplete -= FadeOutCompleted;
        }

        private void OnEnable()
        {
            _hidingScreen = false;
            _fadeEffect.OnFadeComplete += FadeOutCompleted;

            MasterAudio.PlaySound("ReplaySound");
        }

        private void OnDisable()
        {
            _fadeEffect.OnFadeComplete -= FadeOutCompleted;
        }

        public void Skip(bool withFadeOut = false)
        {
            _fadeEffect.OnFadeComplete -= FadeOutCompleted;

            _replayManager.StopReplay();
            MasterAudio.StopAllOfSound("ReplaySound");
            ReplayCameraController.StopSoundsOnReplay();
            _fadeEffect.FadeOut(withFadeOut ? 0.5f : 0, 0, true);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus && _mediator.CurrentGameMode == GameMode.LearnAction && _mediator.BattleMode != S.CampaignEventType.Defend)
                FadeOutCompleted();
        }

        private void FadeOutCompleted()
        {
            Skip(true);
        }

        private void Update()
        {
            bool touchPhaseBegan = false;

            //Check Touches
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    touchPhaseBegan = true;
                    break;
                }
            }

            if (touchPhaseBegan && !_gui.AnyVisibleDialog)
                Skip(true);

            if (_mediator.IsInArena && _replayManager.TimeToFinishReplay < FeplayTime && !_hidingScreen)
            {
                _fadeEffect.FadeIn(0.5f, 0f, false);
                _hidingScreen = true;
            }
        }
    }
}
