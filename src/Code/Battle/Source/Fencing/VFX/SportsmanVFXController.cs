/*
 * Plays pooled visual effects for a sportsman when its attack component reports a blocked hit, a
 * broken block or a side-step. Each SportsmanVFXContainer spawns one prefab, optionally links it
 * to or places it at the weapon, chest or root transform, hands it the current fight camera,
 * chooses its configuration and plays it. The camera selector is resolved at round start and
 * dropped when the battle result arrives, so effects need a round in progress. A second-chance
 * side-step instead blinks the body given to Init.
 */
using System;
using PestelLib.ObjectsPool;
using PestelLib.Replay;
using PestelLib.SharedLogic.Defs;
using PestelLib.Utils;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    [Serializable]
    public class SportsmanVFXContainer
    {
        [SerializeField] private GameObject _prefab;
        [SerializeField] private FollowTarget _followTarget;
        [SerializeField] private FollowTarget _initialPos;
        [SerializeField] private bool _isInheritRotation;

        private enum FollowTarget
        {
            None,
            Weapon,
            Chest,
            Root
        }

        public void Play(PoolManager poolManager, SportsmanConstructor constructor, Camera activeCamera)
        {
            var gameobjectInstance = poolManager.Spawn(_prefab);

            if (_followTarget != FollowTarget.None)
            {
                LinkTransform linkTransform = gameobjectInstance.GetComponent<LinkTransform>();
                // Pooled instances may already carry a LinkTransform from an earlier spawn, so one
                // is added only when missing.
                if (linkTransform == null) linkTransform = gameobjectInstance.AddComponent<LinkTransform>();
                linkTransform.Target = GetTransformByTarget(_followTarget, constructor);
                linkTransform.IsInheritRotation = true;
            }

            if (_initialPos != FollowTarget.None)
            {
                // This sets only the starting position; unlike the follow target, it does not
                // track the transform afterwards.
                gameobjectInstance.transform.position = GetTransformByTarget(_initialPos, constructor).position;
            }

            // The prefab must carry a CompositeVFX, since it is played unconditionally below.
            CompositeVFX instance = gameobjectInstance.GetComponent<CompositeVFX>();

            var plane = gameobjectInstance.GetComponentInChildren<CameraSizedPlane>();
            if (plane != null)
            {
                plane.SetCamera(activeCamera);
            }
            
            var configurableVFX = instance as ConfigurableVFX;

            if (configurableVFX != null)
            {
                // Trail is used only when the sportsman has trails on and the prefab defines a
                // Trail configuration; otherwise Normal is used.
                bool hasTrail = constructor.GetComponent<Sportsman>().IsTrailEnabled &&
                                configurableVFX.HasConfiguration(ConfigurableVFX.ConfigurationType.Trail);
                configurableVFX.Initialize(
                    hasTrail ? ConfigurableVFX.ConfigurationType.Trail : ConfigurableVFX.ConfigurationType.Normal);
            }

            instance.Play();
        }

        /// <summary>
        /// Maps the enum to a transform on the constructor. None returns null, so callers check for
        /// None first.
        /// </summary>
        private Transform GetTransformByTarget(FollowTarget target, SportsmanConstructor constructor)
        {
            switch (target)
            {
                case FollowTarget.Weapon:
                    return constructor.RapiereSparksSlot;
                case FollowTarget.Chest:
                    return constructor.ChestOrigin;
                case FollowTarget.Root:
                    return constructor.transform;
            }

            return null;
        }
    }

    public class SportsmanVFXController : InitableMonoBehaviour
    {
        [SerializeField] private SportsmanVFXContainer[] _parryVfx;
        [SerializeField] private SportsmanVFXContainer[] _breakParryVfx;
        [SerializeField] private SportsmanVFXContainer[] _evasionVfx;
        [SerializeField] private ChangeOverIndicator _changeOverIndicator;

        [Dependency] private ReplayableEventsQueue _replayableEventsQueue;
        [Dependency] private PoolManager _poolManager;
        [Dependency] private PlayerAttack _attack;
        [Dependency] private SportsmanConstructor _constructor;
        [Dependency] private GameBBMediator _gameBbMediator;

        private FightingCameraSelector _cameraSelector;
        private MaterialBlinkController _secondChanceBlinkController;

        public ChangeOverIndicator ChangeOverIndicator => _changeOverIndicator;

        public void Init(GameObject rootSportsmanBodyRoot)
        {
            _secondChanceBlinkController = rootSportsmanBodyRoot.GetComponent<MaterialBlinkController>();
        }
        
        /// <summary>
        /// Handlers stay attached for the object's lifetime. OnDestroy detaches the attack ones if
        /// the attack component was injected.
        /// </summary>
        protected override void SafeStart()
        {
            _attack.OnHitBlocked += PlayBlockSuccess;
            _attack.OnBlockBroken += PlayBlockBroken;
            _attack.OnSideStep += PlayEvasion;
            
            _gameBbMediator.OnRoundStarted += OnRoundStarted;
            _gameBbMediator.OnBattleResult += OnBattleFinish;
            
            ChangeOverIndicator.SetEnabled(false);
        }

        private void OnDestroy()
        {
            if (_attack != null)
            {
                _attack.OnHitBlocked -= PlayBlockSuccess;
                _attack.OnBlockBroken -= PlayBlockBroken;
                _attack.OnSideStep -= PlayEvasion;
            }
        }

        private void OnRoundStarted()
        {
            // Resolved lazily at the first round start and kept across rounds until the battle
            // result clears it.
            if (_cameraSelector == null)
            {
                _cameraSelector = ContainerHolder.Container.Resolve<FightingCameraSelector>();
            }
        }
        
        private void OnBattleFinish()
        {
            _cameraSelector = null;
        }

        private void PlayBlockBroken()
        {
            PlayVfx(_breakParryVfx);
        }

        private void PlayEvasion(bool SecondChance)
        {
            if (SecondChance)
            {
                // Needs Init to have supplied a body root carrying a MaterialBlinkController.
                _secondChanceBlinkController.StartBlink();
            }
            else
            {
                PlayVfx(_evasionVfx);
            }
        }

        private void PlayBlockSuccess()
        {
            PlayVfx(_parryVfx);
        }

        private void PlayVfx(SportsmanVFXContainer[] containers)
        {
            foreach (var vfxContainer in containers)
            {
                // Every container in the array plays, in order, with the camera the selector
                // currently uses.
                vfxContainer.Play(_poolManager, _constructor, _cameraSelector.UsedCamera);
            }
        }
    }
}
