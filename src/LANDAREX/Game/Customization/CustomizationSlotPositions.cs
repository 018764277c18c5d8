/*
 * Moves the player, opponent and main camera between staged poses when the GUI switches screens. A
 * screen change picks the preset whose ScreenName equals the new screen's type name, falling back
 * to a default. Only while the mediator reports the menu is active does it apply the preset.
 * Animation-driven presets reset to the local origin; immediate presets, or leaving a listed
 * screen, snap; any other preset tweens for one second. The first tweened transition after Start,
 * a battle preparing, or the first tutorial finishing is snapped instead, because IsInit is false
 * then. Camera poses blend between a 4:3 and a 16:9 point by the screen's aspect ratio.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using Fencing;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [System.Serializable]
    public class CustomizationSlotPositionPreset
    {
        /// <summary>
        /// Compared with the new screen component's type name, so it must match the class name
        /// exactly.
        /// </summary>
        public string ScreenName;
        public Transform PlayerPoint;
        public Transform OpponentPoint;
        public Transform MainCameraPoint;
        /// <summary>
        /// Camera pose used at a 4:3 aspect; MainCameraPoint is the 16:9 pose, and GetCameraPoint
        /// blends between the two.
        /// </summary>
        public Transform MainCameraPoint4x3;
        public bool AnimDriven;
        public bool IsImmediate;
        /// <summary>
        /// When true, the blur goes to the size captured at Start and stays enabled; when false,
        /// the blur size goes to 0 and the component is disabled.
        /// </summary>
        public bool Blur = true;
        [Header("Camera Settings:")]
        public bool ChangeCameraMask;
        public LayerMask CullingMask;
        public bool UpdateInMenu;
        [Space]
        public float CameraFloatScale;
        [Space]
        public List<GameObject> ObjectsToActivate;
        public List<GameObject> ObjectsToDeactivate;
    }
}

namespace Fencing
{
    public class CustomizationSlotPositions : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of every smooth transition tween.
        /// </summary>
        public const float TweenDuration = 1f;

        /// <summary>
        /// Together with SmallestAspectRatio, this bounds the blend range, about 1.33 to 1.78, used
        /// by GetCameraPoint.
        /// </summary>
        public const float LargetsAspectRatio = 16f/9f; 
        public const float SmallestAspectRatio = 4f/3f;

        [SerializeField]
        private List<CustomizationSlotPositionPreset> _presets = new List<CustomizationSlotPositionPreset>();

        /// <summary>
        /// Screen type names; leaving any of them makes the next transition snap instead of tween.
        /// </summary>
        [SerializeField]
        private string[] _screensWithNoTransitionOut;

        [SerializeField]
        private MainCamera _mainCamera;

        [SerializeField]
        private CustomizationSlotPositionPreset _defaultPreset;
        
        [SerializeField]
        private float ratio = 1.55f;

        public bool IsInit { get; private set; }
        /// <summary>
        /// Compares against the ratio field (default 1.55), not 4/3. For example, 1920x1080 gives
        /// 1.78 and false, and 1024x768 gives 1.33 and true.
        /// </summary>
        public bool Isless4X3 => (Screen.width / (float)Screen.height) < ratio;
        
        [Dependency]
        private GameBBMediator _gameBbMediator;

        [Dependency] 
        private Gui _gui;
        
        [Dependency]
        private BlurOptimized _blurOptimized;
        
        [Dependency("Player")]
        private Player _player;
        
        [Dependency("Opponent")]
        private AISportsman _opponent;

        private Tweener _playerTweener;
        private Tweener _playerTweenerRotation;

        private Tweener _opponentTweener;
        private Tweener _opponentTweenerRotation;
        
        private Tweener _flagTweener;
        private Tweener _flagTweenerRotation;

        private Tweener _lightTweener;
        private Tweener _cameraFloatingTweener;
        private Tweener _blurTweener;

        private Tweener _mainCameraTweener;
        private Tweener _mainCameraTweenerRotation;
        
        /// <summary>
        /// The blur size found on the component at Start, used as the "on" value for every later
        /// transition.
        /// </summary>
        private float _maxBlur;

        void Start()
        {
            ContainerHolder.Container.BuildUp(this);

            // Read before any transition can write blurSize; reading it later could capture 0.
            _maxBlur = _blurOptimized.blurSize;

            _gui.OnChangeScreen += OnChangeScreen;
            // Both events clear IsInit, so the next tweened transition snaps into place.
            _gameBbMediator.OnBattlePrepare += ResetNavigation;
            _gameBbMediator.OnFirstBattleTutorialDone += ResetNavigation;
        }

        private void OnDestroy()
        {
            // The null guards cover a component destroyed before Start injected its dependencies.
            KillTweeners();
            if (_gui != null)
            {
                _gui.OnChangeScreen -= OnChangeScreen;
            }
            if (_gameBbMediator != null)
            {
                _gameBbMediator.OnBattlePrepare -= ResetNavigation;
                _gameBbMediator.OnFirstBattleTutorialDone -= ResetNavigation;
            }
        }

        public void ResetNavigation()
        {
            IsInit = false;
        } 
        
        private void KillTweeners()
        {
            KillTweener(_playerTweener);
            KillTweener(_playerTweenerRotation);
            
            KillTweener(_opponentTweener);
            KillTweener(_opponentTweenerRotation);
            
            KillTweener(_flagTweener);
            KillTweener(_flagTweenerRotation);
            
            KillTweener(_lightTweener);
            KillTweener(_cameraFloatingTweener);
            KillTweener(_blurTweener);
            
            KillMainCameraTweeners();
        }

        /// <summary>
        /// Public, so callers can stop the camera's motion without stopping the sportsmen or the
        /// blur.
        /// </summary>
        public void KillMainCameraTweeners()
        {
            KillTweener(_mainCameraTweener);
            KillTweener(_mainCameraTweenerRotation);
        }

        private void KillTweener(Tweener tweener)
        {
            if (tweener != null)
            {
                tweener.Kill();
            }
        }

        private void OnChangeScreen(Component oldScreen, Component newScreen)
        {
            var newScreenName = newScreen.GetType().Name;
            // The lookup runs before the menu check; outside the menu its result is discarded and
            // nothing changes, including objects and mask.
            var preset = _presets.FirstOrDefault(x => x.ScreenName == newScreenName);
            
            if (!_gameBbMediator.IsInMenu)
            {
                return;
            }
            
            if(preset == null)
            {
                if (_defaultPreset == null)
                {
                    Debug.LogError("[CustomizationSlotPosition] Preset not found", this);
                    return;
                }

                preset = _defaultPreset;
            }

            // Worked out before the tweens are killed; it depends only on the old screen's name.
            var isFastTransition = IsFastTransitionOut(oldScreen);
            // Stops every running transition, so a new one never competes with the last for the
            // same transforms.
            KillTweeners();
            // The order sets priority: animation-driven first, then immediate or fast-out, then
            // smooth.
            if (preset.AnimDriven)
            {
                AnimDrivenTransition(preset);
            }
            else if (preset.IsImmediate || isFastTransition)
            {
                ImmediateTransition(preset);
            }
            else
            {
                if (IsInit)
                {
                    AnimSmoothTransition(preset);
                }
                else
                {
                    // Set before snapping, so the next ordinary transition tweens.
                    IsInit = true;
                    ImmediateTransition(preset);
                }
            }

            SetActive(preset.ObjectsToActivate, true);
            SetActive(preset.ObjectsToDeactivate, false);

            ChangeLayerMask(preset);
        }

        /// <summary>
        /// Puts the sportsmen at their parent's origin with no rotation, so their parents'
        /// animation places them. The camera takes the blended local pose. Blur is left as it was.
        /// </summary>
        private void AnimDrivenTransition(CustomizationSlotPositionPreset preset)
        {
            _player.transform.localPosition = Vector3.zero;
            _player.transform.localRotation = Quaternion.identity;
            
            _opponent.transform.localPosition = Vector3.zero;
            _opponent.transform.localRotation = Quaternion.identity;

            _mainCamera.CamAnim.Scale = preset.CameraFloatScale;

            GetCameraPoint(preset.MainCameraPoint, preset.MainCameraPoint4x3, true, out Vector3 mainCameraPoint,
                out Quaternion mainCameraRotation);

            _mainCamera.transform.localPosition = mainCameraPoint;
            _mainCamera.transform.localRotation = mainCameraRotation;
        }
        
        /// <summary>
        /// Snaps the sportsmen to the preset points' world poses and the camera to the blended
        /// local pose, then sets blur at once.
        /// </summary>
        private void ImmediateTransition(CustomizationSlotPositionPreset preset)
        {
            _player.transform.position = preset.PlayerPoint.position;
            _player.transform.rotation = preset.PlayerPoint.rotation;
            
            _opponent.transform.position = preset.OpponentPoint.position;
            _opponent.transform.rotation = preset.OpponentPoint.rotation;

            _mainCamera.CamAnim.Scale = preset.CameraFloatScale;

            GetCameraPoint(preset.MainCameraPoint, preset.MainCameraPoint4x3, true, out Vector3 mainCameraPoint,
                out Quaternion mainCameraRotation);

            _mainCamera.transform.localPosition = mainCameraPoint;
            _mainCamera.transform.localRotation = mainCameraRotation;

            _blurOptimized.enabled = preset.Blur;
            _blurOptimized.blurSize = preset.Blur ? _maxBlur : 0;
        }

        /// <summary>
        /// Tweens the sportsmen and camera to world poses; the camera's point is blended from the
        /// preset points' world transforms. The camera float scale and blur size tween alongside.
        /// </summary>
        private void AnimSmoothTransition(CustomizationSlotPositionPreset preset)
        {
            ToSlot(_player.transform, preset.PlayerPoint.transform.position, preset.PlayerPoint.transform.rotation, out _playerTweener, out _playerTweenerRotation);
            ToSlot(_opponent.transform, preset.OpponentPoint.transform.position, preset.OpponentPoint.transform.rotation, out _opponentTweener, out _opponentTweenerRotation);

            GetCameraPoint(preset.MainCameraPoint, preset.MainCameraPoint4x3, false, out Vector3 mainCameraPoint, out Quaternion mainCameraRotation);
            ToSlot(_mainCamera.transform, mainCameraPoint, mainCameraRotation, out _mainCameraTweener,
                out _mainCameraTweenerRotation);

            _cameraFloatingTweener = DOTween.To(
                () => _mainCamera.CamAnim.Scale,
                x => _mainCamera.CamAnim.Scale = x,
                preset.CameraFloatScale,
                TweenDuration
            );
            
            KillTweener(_blurTweener);
            var blurSize = preset.Blur ? _maxBlur : 0;
            // The blur tween ignores time scale. The component's enabled state changes only on
            // completion, so blur that is turning off stays visible while it shrinks to 0.
            _blurTweener = DOTween.To(
                () => _blurOptimized.blurSize,
                x => _blurOptimized.blurSize = x,
                blurSize,
                TweenDuration
            ).SetUpdate(true).OnComplete(() => _blurOptimized.enabled = preset.Blur);
        }

        private void ToSlot(Transform target, Vector3 slot, Quaternion rotation, out Tweener positionTweener, out Tweener rotationTweener)
        {
            // Passing true to SetUpdate makes the tween run on unscaled time, so it still moves
            // while the game is paused.
            positionTweener = DOTween.To(
                () => target.position,
                x => target.position = x,
                slot,
                TweenDuration
            ).SetUpdate(UpdateType.Normal, true);

            ToSlot(target, rotation, out rotationTweener);
        }

        private void ToSlot(Transform target, Quaternion quaternion, out Tweener rotationTweener)
        {
            // DOTween's quaternion overload takes its target as Euler angles, so the rotation is
            // converted before tweening.
            var rotation = quaternion.eulerAngles;
            rotationTweener = DOTween.To(
                () => target.rotation,
                x => target.rotation = x,
                rotation,
                TweenDuration
            ).SetUpdate(UpdateType.Normal, true);
        }

        private bool IsFastTransitionOut(Component fromScreen)
        {
            // The first screen shown has no previous screen, so it never counts as a fast exit.
            if (fromScreen == null)
            {
                return false;
            }

            var fromScreenName = fromScreen.GetType().Name;
            for (int i = 0; i < _screensWithNoTransitionOut.Length; i++)
            {
                // An exact, case-sensitive match against the old screen's type name.
                if (_screensWithNoTransitionOut[i].Equals(fromScreenName))
                {
                    return true;
                }
            }

            return false;
        }

        private void SetActive(List<GameObject> gameObjects, bool isActive)
        {
            // Both preset lists must be non-null with no null entries.
            foreach (var gameObject in gameObjects)
            {
                gameObject.SetActive(isActive);
            }
        }

        private void ChangeLayerMask(CustomizationSlotPositionPreset preset)
        {
            if (!preset.ChangeCameraMask)
            {
                return;
            }

            _mainCamera.SetCullingMask(preset.CullingMask);
        }
        
        /// <summary>
        /// Blends the 4:3 and 16:9 poses by the screen's aspect ratio, using local or world
        /// transforms as localPosition selects. InverseLerp clamps t to 0..1. At 16:10, ratio 1.6,
        /// t ≈ (1.6−1.333)/(1.778−1.333) ≈ 0.6, so the pose lies 60% of the way toward the 16:9
        /// point. Ratios wider than 16:9 use the 16:9 pose unchanged.
        /// </summary>
        public void GetCameraPoint(Transform point16x9, Transform point4x3, bool localPosition, out Vector3 point, out Quaternion rotation)
        {
            var width = (float)Screen.width;
            var height = (float)Screen.height;
            var currentRatio = width / height;

            var t = Mathf.InverseLerp(SmallestAspectRatio, LargetsAspectRatio, currentRatio);

            point = Vector3.Lerp(localPosition ? point4x3.localPosition : point4x3.position, localPosition ? point16x9.localPosition : point16x9.position, t);
            rotation = Quaternion.Lerp(localPosition ? point4x3.localRotation : point4x3.rotation, localPosition ? point16x9.localRotation : point16x9.rotation, t);
        }
    }
}
