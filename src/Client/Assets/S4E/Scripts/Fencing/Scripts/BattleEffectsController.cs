/*
 * Drives the combat outline flashes and two screen effects for the player and the opponent. Start
 * injects dependencies, subscribes to both PlayerAttack instances and snapshots each body's
 * default rim colors, keyed by material. Approved hits and side steps call ChangeOutlineColor,
 * which sets a rim color at once and tweens it back to the stored default. ResetColor then writes
 * the exact defaults. OnDestroy unsubscribes and restores those defaults. ShowLandmark and
 * ShowChangeOverEffect are called from outside to create a distance landmark and a camera-attached
 * change-over effect.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PestelLib.ObjectsPool;
using PestelLib.QualitySwitcher;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class BattleEffectsController : MonoBehaviour
    {
        /// <summary>
        /// Both attack and constructor fields are resolved by the "Player"/"Opponent" dependency
        /// names, so each side's events and materials come from the matching pair.
        /// </summary>
        [Dependency("Player")] private PlayerAttack _playerAttack;
        [Dependency("Opponent")] private PlayerAttack _opponentAttack;

        [Dependency("Player")] private SportsmanConstructor _playerConstructor;
        [Dependency("Opponent")] private SportsmanConstructor _opponentConstructor;

        [Dependency] private PoolManager _poolManager;
        [Dependency] private FightingCameraSelector _cameraSelector;

        [SerializeField] private GameObject _landmarkVfxPrefab;
        [SerializeField] private GameObject _changeOverVfxPrefab;

        /// <summary>
        /// Rim colors captured in Start, per constructor and per material instance, used as the
        /// target of every fade and by ResetColor.
        /// </summary>
        private Dictionary<SportsmanConstructor, SportsmanMaterialColors> _defaultColors;

        /// <summary>
        /// Shader property id for "_RimColor", cached once in Start so SetColor and GetColor don't
        /// look up the name each call.
        /// </summary>
        private int _rimColorProperty;

        private void Start()
        {
            // Injection must run before the subscriptions below, because they dereference the
            // injected attack and constructor fields.
            ContainerHolder.Container.BuildUp(this);
            _rimColorProperty = Shader.PropertyToID("_RimColor");
            _playerAttack.OnHitApproved += OnPlayerHitApproved;
            _opponentAttack.OnHitApproved += OnOpponentHitApproved;
            _playerAttack.OnSideStep += OnSideStepPlayer;
            _opponentAttack.OnSideStep += OnSideStepOpponent;

            // The snapshot is taken after subscribing but within the same Start, so no fade can
            // run before the defaults exist.
            _defaultColors = new Dictionary<SportsmanConstructor, SportsmanMaterialColors>();
            _defaultColors.Add(_playerConstructor, GetDefaultMaterialColors(_playerConstructor));
            _defaultColors.Add(_opponentConstructor, GetDefaultMaterialColors(_opponentConstructor));
        }

        /// <summary>
        /// Unsubscribes and puts the original rim colors back so the bodies are not left tinted if
        /// this is destroyed mid-fade.
        /// </summary>
        private void OnDestroy()
        {
            if (_playerAttack != null)
            {
                _playerAttack.OnHitApproved -= OnPlayerHitApproved;
                _playerAttack.OnSideStep -= OnSideStepPlayer;
            }
            if (_opponentAttack != null)
            {
                _opponentAttack.OnHitApproved -= OnOpponentHitApproved;
                _opponentAttack.OnSideStep -= OnSideStepOpponent;
            }

            if (_playerConstructor != null)
            {
                ResetColor(_playerConstructor, _playerConstructor.BodyRenderer.materials);
            }
            if (_opponentConstructor != null)
            {
                ResetColor(_opponentConstructor, _opponentConstructor.BodyRenderer.materials);
            }
        }

        /// <summary>
        /// Instantiates a fresh landmark instead of using the pool and initialises it with owner,
        /// optional parent and distance; the caller keeps the returned component.
        /// </summary>
        public Landmark ShowLandmark(Transform owner, float distance, Transform parent = null)
        {
            GameObject landmark = Instantiate(_landmarkVfxPrefab);
            var landmarkComponent = landmark.GetComponent<Landmark>();
            landmarkComponent.Init(owner, parent, distance);
            return landmarkComponent;
        }

        /// <summary>
        /// Takes a pooled change-over effect and links it to the active fighting camera. Offset is
        /// set to the camera's forward vector, which has length 1. CompositeVFX.Play then starts it
        /// and despawns it back to the pool after its own show time.
        /// </summary>
        public void ShowChangeOverEffect()
        {
            var vfx = _poolManager.Spawn(_changeOverVfxPrefab);
            LinkTransform link = vfx.GetComponent<LinkTransform>();
            // A pooled instance may already carry LinkTransform from an earlier spawn, so it is
            // only added when missing.
            if (link == null) link = vfx.AddComponent<LinkTransform>();
            link.Target = _cameraSelector.UsedCamera.transform;
            link.Offset = _cameraSelector.UsedCamera.transform.forward;
            link.IsInheritRotation = true;

            var sizedPlane = vfx.GetComponentInChildren<PestelLib.Utils.CameraSizedPlane>();
            if (sizedPlane != null)
            {
                sizedPlane.SetCamera(_cameraSelector.UsedCamera);
            }

            var vfxObj = vfx.GetComponent<CompositeVFX>();
            vfxObj.Play();
        }

        /// <summary>
        /// A hit approved for the player flashes the opponent, the fencer who was struck, in red.
        /// </summary>
        private void OnPlayerHitApproved()
        {
            SlowTime(_opponentConstructor);
        }

        private void OnOpponentHitApproved()
        {
            SlowTime(_playerConstructor);
        }

        /// <summary>
        /// Side steps flash the stepping fencer blue over 1 s, but only when the step is not a
        /// second chance.
        /// </summary>
        private void OnSideStepPlayer(bool secondChance)
        {
            if (!secondChance)
            {
                ChangeOutlineColor(_playerConstructor, Color.blue, 1.0f);
            }
        }

        private void OnSideStepOpponent(bool secondChance)
        {
            if (!secondChance)
            {
                ChangeOutlineColor(_opponentConstructor, Color.blue, 1.0f);
            }
        }

        private void SlowTime(SportsmanConstructor target)
        {
            ChangeOutlineColor(target, Color.red);
        }

        /// <summary>
        /// Sets every body material to toColor, then runs a DOTween from 0 to 1 over time seconds
        /// (0.4 by default). Each step lerps from toColor toward the stored default, so at x = 0.5
        /// a material is halfway back. The getter always returns 0, so every tween starts fully at
        /// toColor. OnComplete calls ResetColor to land exactly on the defaults.
        /// </summary>
        private void ChangeOutlineColor(SportsmanConstructor target, Color toColor, float time = 0.4f)
        {
            Material[] targetMaterials = target.BodyRenderer.materials;
            for (int i = 0; i < targetMaterials.Length; i++)
            {
                Material material = targetMaterials[i];
                material.SetColor(_rimColorProperty, toColor);
            }
            DOTween.To(() => 0f, x =>
            {
                for (int i = 0; i < targetMaterials.Length; i++)
                {
                    Material material = targetMaterials[i];
                    Color color = Color.Lerp(toColor, _defaultColors[target].Colors[material], x);
                    material.SetColor(_rimColorProperty, color);
                }
            }, 1f, time).OnComplete(() =>
            {
                ResetColor(target, targetMaterials);
            });
        }

        /// <summary>
        /// Writes the stored default rim color back to each material. Constructors or materials
        /// with no snapshot are skipped, so unknown entries are left unchanged.
        /// </summary>
        private void ResetColor(SportsmanConstructor constructor, Material[] targetMaterials)
        {
            for (int i = 0; i < targetMaterials.Length; i++)
            {
                if (!_defaultColors.ContainsKey(constructor))
                {
                    continue;
                }
                Material material = targetMaterials[i];
                if (!_defaultColors[constructor].Colors.ContainsKey(material))
                {
                    continue;
                }
                material.SetColor(_rimColorProperty, _defaultColors[constructor].Colors[material]);
            }
        }

        private void ApplyColor(SportsmanConstructor target, Color toColor, Material[] targetMaterials)
        {
            for (int i = 0; i < targetMaterials.Length; i++)
            {
                Material material = targetMaterials[i];
                material.SetColor(_rimColorProperty, toColor);
            }
        }

        /// <summary>
        /// Reads the current rim color of each body material into a new SportsmanMaterialColors.
        /// Start uses it as the baseline for all fades.
        /// </summary>
        private SportsmanMaterialColors GetDefaultMaterialColors(SportsmanConstructor constructor)
        {
            var targetMaterials = constructor.BodyRenderer.materials;
            var materialColors = new SportsmanMaterialColors();
            for (int i = 0; i < targetMaterials.Length; i++)
            {
                Material material = targetMaterials[i];
                materialColors.StoreColor(material, material.GetColor(_rimColorProperty));
            }
            return materialColors;
        }

        /// <summary>
        /// Map from Material instance to its default rim color. StoreColor uses Dictionary.Add, so
        /// the same material stored twice throws ArgumentException.
        /// </summary>
        private class SportsmanMaterialColors
        {
            public Dictionary<Material, Color> Colors = new Dictionary<Material, Color>();

            public void StoreColor(Material material, Color color)
            {
                Colors.Add(material, color);
            }
        }
    }
}
