/*
 * Plays the end-of-battle camera cutscene and opens the result screen. Play pushes the cutscene
 * camera onto the camera stack, resets both fencers, picks a random guide animation matching the
 * player's gender and current state, and parents the camera to the guide's camera point. Events
 * from CutsceneAnimEventProcessor drive a fade and the reward screen, and a mouse click can open
 * the reward screen early. Both paths are guarded so the screen opens only once. Handlers are
 * attached in Awake and dependencies injected in Start, so Play must run after Start.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using PestelLib.Utils;
using UI.Sources;
using UnityDI;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Fencing
{
    public class CutsceneController : MonoBehaviour
    {
        [SerializeField] 
        private Animator _guideAnimator;

        [SerializeField] 
        private Camera _camera;

        [SerializeField] 
        private Transform _cameraPoint;

        [SerializeField] 
        private Transform _fovHandler;

        [Dependency] 
        private CameraStack _cameraStack;

        [Dependency]
        private PestelLib.UI.Gui _gui;

        [Dependency]
        private GameBBMediator _gameMediator;

        [Dependency("Player")]
        private Player _player;

        [Dependency("Opponent")]
        private AISportsman _opponent;

        private CutsceneAnimEventProcessor _animEventProcessor;

        /// <summary>
        /// Stays null until the result screen has been shown. Update relies on this to accept a
        /// click only before that point.
        /// </summary>
        [CanBeNull]
        private IInitableScreen _resultScreen;
        private CharacterFSMHolder _playMakerFastFsm;

        private FadeNonUIScreen _fadeScreen;

        private void Awake() {
            _animEventProcessor = GetComponentInChildren<CutsceneAnimEventProcessor>();
            _animEventProcessor.OnShowRewardScreen += ShowByAnim;
            _animEventProcessor.OnFadeIn += FadeIn;
            _animEventProcessor.OnFadeOut += FadeOut;
        }

        private void Start() {
            ContainerHolder.Container.BuildUp(this);
            // Caches the player's FSM holder, because Play reads its current animation state name.
            _playMakerFastFsm = _player.GetComponent<CharacterFSMHolder>();
        }

        private void OnDisable() {
            // Clears the interrupt trigger so it cannot cut short the opponent's next loss
            // animation.
            if (_opponent != null && _opponent.BodyConstructor.Animator != null) {
                _opponent.BodyConstructor.Animator.ResetTrigger("InterruptLooseAnim");
            }
        }

        private void OnDestroy() {
            if (_animEventProcessor != null) {
                _animEventProcessor.OnShowRewardScreen -= ShowByAnim;
                _animEventProcessor.OnFadeIn -= FadeIn;
                _animEventProcessor.OnFadeOut -= FadeOut;
            }

            if (_camera != null) {
                Destroy(_camera.GetComponent<LinkTransform>());
            }
        }

        public void Play() {
            _cameraStack.Push(_camera);

            _guideAnimator.enabled = true;

            _player.ResetPosition();
            _opponent.ResetPosition();

            // Candidate names are built as prefix + state + "_" + n, so a male player in state X
            // tries M_X_1, M_X_2, and so on. The search stops at the first missing number, so
            // variants must be numbered from 1 without gaps.
            string curAnim = _playMakerFastFsm.Fsm.CurrentAnimState;

            List<string> possibleAnims = new List<string>();

            string gendered = _player.GetGender() == S.PlayerChar.Male ? "M_" : "F_";
            string gender = gendered + curAnim;
            int count = 1;
            while (true)
            {
                var anim = gender + "_" + count;

                if (_guideAnimator.HasState(0, Animator.StringToHash(anim))){
                    possibleAnims.Add(anim);
                    ++count;
                } else {
                    break;
                }
            }

            // If no numbered variant exists, it logs an error and plays the bare state name
            // without the gender prefix.
            if (possibleAnims.Count == 0)
            {
                Debug.LogError("No camera animations for " + gender);
                _guideAnimator.Play(curAnim);
            } else {
                _guideAnimator.Play(possibleAnims[UnityEngine.Random.Range(0, possibleAnims.Count)]);
            }

            // Passing false keeps the camera's local values while it is re-parented. The camera is
            // then snapped onto the point with a fixed −90° yaw.
            _camera.transform.SetParent(_cameraPoint, false);
            _camera.transform.localPosition = Vector3.zero;
            _camera.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        }

        private void Update() {
            // A left click skips straight to the result screen, but only while the cutscene
            // animator is running and no result screen exists yet.
            if (Input.GetMouseButtonDown(0)) {
                if (_guideAnimator.enabled && _resultScreen == null) {
                    ShowRewardScreen();
                }
            }

            if (_guideAnimator.enabled && _fovHandler != null) {
                // The field of view is the absolute value of the helper's local x times 65, so an
                // x of −0.8 gives 52 degrees. This lets the animation control the field of view
                // through a transform position.
                _camera.fieldOfView = Mathf.Abs(_fovHandler.transform.localPosition.x * 65);
            }
        }

        private void ShowByAnim() {
            ShowRewardScreen();
        }

        private void FadeIn() {
            // A non-null _fadeScreen means a fade is already active, so a second fade-in is
            // refused.
            if (_fadeScreen != null) {
                Debug.LogError("Fade already active");
                return;
            }
            _fadeScreen = _gui.Show<FadeNonUIScreen>(PestelLib.UI.GuiScreenType.System);
            _fadeScreen.FadeIn(0.6f);
        }
        
        /// <summary>
        /// Does nothing unless a FadeIn came first. Otherwise it interrupts the opponent's loss
        /// animation, fades out over 0.6 seconds and clears the reference so a new FadeIn can
        /// start.
        /// </summary>
        private void FadeOut() {
            if (_fadeScreen == null) {
                return;
            }
            
            _opponent.BodyConstructor.Animator.SetTrigger("InterruptLooseAnim");
            
            _fadeScreen.FadeOut(0.6f);
            _fadeScreen = null;
        }

        private void ShowRewardScreen() {
            // Unsubscribes first, so a later animation event cannot open the screen a second time.
            _animEventProcessor.OnShowRewardScreen -= ShowByAnim;
            
            ReplayScreen replayScreen = _gui.Get<ReplayScreen>();
            // Any open replay screen is skipped and hidden before the result screen appears.
            if (replayScreen != null) {
                replayScreen.Skip();
                _gui.Hide(replayScreen.gameObject);
            }

            // The level's campaign section decides the screen. Pvp and MkTower each have their own
            // reward screen, and every other section uses BattleResultScreen.
            switch (_gameMediator.CurrentLevel.Def.CampaignSection) {
                case S.CampaignSection.Pvp:
                    _resultScreen = _gui.Show<RewardPVPScreen>(PestelLib.UI.GuiScreenType.Battle);
                    break;
                case S.CampaignSection.MkTower:
                    _resultScreen = _gui.Show<MkTowerRewardScreen>(PestelLib.UI.GuiScreenType.Battle);
                    break;

                default:
                    _resultScreen = _gui.Show<Fencing.UI.Screens.BattleResultScreen.BattleResultScreen>(PestelLib.UI.GuiScreenType.Battle);
                    break;
            }
            
            _resultScreen.Init();
        }
    }
}
