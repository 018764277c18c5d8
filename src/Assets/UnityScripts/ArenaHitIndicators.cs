/*
 * Lights arena flares, hit indicators and a sportsman's helmet flares and body tint when either
 * hit hook fires, then turns everything off again after a delay. Each hit resets all lights, stops
 * any pending turn-off, lights the side whose hook fired and starts a fresh TurnOffDelay, so only
 * the latest hit is shown.
 */
using System.Collections;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class ArenaHitIndicators : ArenaDynamicObject
    {
        [SerializeField]
        private MeshRenderer[] _playerFlares;

        [SerializeField]
        private MeshRenderer[] _opponentFlares;

        [SerializeField]
        private MeshRenderer[] _playerHitIndicators;

        [SerializeField]
        private MeshRenderer[] _opponentHitIndicators;

        [SerializeField]
        private Color _defaultColor;

        [SerializeField]
        private Color _playerColor;

        [SerializeField]
        private Color _opponentColor;

        [SerializeField]
        private float _turnOffDelay = 1f;

        [Dependency("Player")]
        private SportsmanConstructor _playerConstructor;

        [Dependency("Opponent")]
        private SportsmanConstructor _opponentConstructor;

        private Coroutine _activeCoroutine;

        /// <summary>
        /// The shader property ids are cached in Start, so the per-hit calls skip string lookups.
        /// </summary>
        private int _tintColorProperty;
        private int _helmetFlaresProperty;

        private void Start()
        {
            // Dependencies are injected here, so the sportsman constructors stay null until Start
            // has run.
            ContainerHolder.Container.BuildUp(this);

            _tintColorProperty = Shader.PropertyToID("_TintColor");
            _helmetFlaresProperty = Shader.PropertyToID("_HelmetFlares");
        }

        public override void OnBattlePrepare()
        {
            // Battle prepare hides both sides' flares and tints their indicators with each side's
            // own colour. ResetAll, by contrast, uses the default colour.
            SetState(_playerFlares, _playerHitIndicators, _playerColor, false);
            SetState(_opponentFlares, _opponentHitIndicators, _opponentColor, false);
        }

        public override void OnRoundPrepare()
        {
            
        }

        public override void OnRoundStarted()
        {
            ResetAll();
        }

        public override void OnPlayerHit(int hits)
        {
            // A zero or negative count lights nothing and leaves any running turn-off timer alone.
            if (hits <= 0)
            {
                return;
            }

            // Resetting first clears whatever the other side left lit, so both sides are never
            // shown at once.
            ResetAll();
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
            }

            SetState(_playerFlares, _playerHitIndicators, _playerColor, true);
            // The sportsman tints are fixed colours, red here and green for the opponent, not the
            // inspector colours.
            ShowSportsmanHitIndicators(_playerConstructor, Color.red, true);
            _activeCoroutine = StartCoroutine(TurnOffDelay());
        }

        public override void OnOpponentHit(int hits)
        {
            if (hits <= 0)
            {
                return;
            }

            ResetAll();
            if (_activeCoroutine != null)
            {
                StopCoroutine(_activeCoroutine);
            }

            SetState(_opponentFlares, _opponentHitIndicators, _opponentColor, true);
            // The state here is false, so the opponent's helmet flares get alpha 0 while the body
            // still takes the green tint.
            ShowSportsmanHitIndicators(_opponentConstructor, Color.green, false);
            _activeCoroutine = StartCoroutine(TurnOffDelay());
        }

        public override void OnBattleEnd()
        {
            ResetAll();
        }

        /// <summary>
        /// Flares keep their own tint and only switch their alpha between 0 and 1. Indicator
        /// renderers take the given colour outright.
        /// </summary>
        private void SetState(MeshRenderer[] flares, MeshRenderer[] renderers, Color color, bool state)
        {
            for (var i = 0; i < flares.Length; i++)
            {
                var flareColor = flares[i].material.GetColor(_tintColorProperty);
                flareColor.a = state ? 1 : 0;
                flares[i].material.SetColor(_tintColorProperty, flareColor);
            }

            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material.SetColor(_tintColorProperty, color);
            }
        }

        private void ShowSportsmanHitIndicators(SportsmanConstructor constructor, Color color, bool state)
        {
            var flareColor = color;
            flareColor.a = state ? 1 : 0;

            for (var i = 0; i < constructor.HelmetFlares.Length; i++)
            {
                constructor.HelmetFlares[i].material.SetColor(_tintColorProperty, flareColor);
            }

            var body = constructor.BodyRenderer;
            // Every body material gets the colour whatever the state flag says, so it is the
            // Color.black passed by ResetAll that clears the tint.
            for (var i = 0; i < body.materials.Length; i++)
            {
                body.materials[i].SetColor(_helmetFlaresProperty, color);
            }
        }

        private IEnumerator TurnOffDelay()
        {
            // Counts down by frame time; with the default of 1 second at 60 fps, it finishes after
            // about 60 frames.
            var timer = _turnOffDelay;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            ResetAll();
            // Clearing the handle tells the next hit there is no coroutine to stop.
            _activeCoroutine = null;
        }

        private void ResetAll()
        {
            SetState(_playerFlares, _playerHitIndicators, _defaultColor, false);
            SetState(_opponentFlares, _opponentHitIndicators, _defaultColor, false);
            ShowSportsmanHitIndicators(_playerConstructor, Color.black, false);
            ShowSportsmanHitIndicators(_opponentConstructor, Color.black, false);
        }
    }
}
