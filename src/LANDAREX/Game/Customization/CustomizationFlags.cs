/*
 * Puts both sides' flag textures onto sets of flag objects in the scene and can fade the left set.
 * Start injects dependencies, subscribes to the storage's change event and caches each flag
 * object's Renderer. It then pushes both current textures, so textures set before Start are shown.
 * Left flags take the HUD texture and right flags the regular one. OnDestroy unsubscribes and
 * stops any fade still running.
 */
using DG.Tweening;
using UnityDI;
using UnityEngine;

namespace Fencing
{
    public class CustomizationFlags : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] _leftFlags;
        
        [SerializeField]
        private GameObject[] _rightFlags;

        [Dependency]
        private CustomizationDataStorage _customizationDataStorage;
        
        
        /// <summary>
        /// These arrays are parallel by index to the serialized flag object arrays and are filled
        /// once in Start.
        /// </summary>
        private Renderer[] _leftFlagsRenderers;
        
        private Renderer[] _rightFlagsRenderers;

        private Tweener _tweener;
        
        private void Start()
        {
            ContainerHolder.Container.BuildUp(this);
            
            _customizationDataStorage.OnChangeFlag += OnChangeFlag;

            _leftFlagsRenderers = new Renderer[_leftFlags.Length];
            _rightFlagsRenderers = new Renderer[_rightFlags.Length];

            GetRenderers(_leftFlagsRenderers, _leftFlags);
            GetRenderers(_rightFlagsRenderers, _rightFlags);
            
            OnChangeFlag(CustomizationFlagType.Left);
            OnChangeFlag(CustomizationFlagType.Right);
        }

        private void OnDestroy()
        {
            _customizationDataStorage.OnChangeFlag -= OnChangeFlag;

            KillTweener();
        }

        private void GetRenderers(Renderer[] flagsRenderers, GameObject[] flags)
        {
            for (int i = 0; i < flags.Length; i++)
            {
                var flag = flags[i];
                
                // Each flag object needs a Renderer; otherwise the slot stays null.
                flagsRenderers[i] = flag.GetComponent<Renderer>();
            }
        }

        private void OnChangeFlag(CustomizationFlagType flag)
        {
            switch (flag)
            {
                case CustomizationFlagType.Left:
                    // The left side reads the HUD texture, not the regular one used for the right
                    // side.
                    SetLeftFlag(_customizationDataStorage.GetFlagForHud(flag));
                    break;
                
                case CustomizationFlagType.Right:
                    SetRightFlag(_customizationDataStorage.GetFlag(flag));
                    break;
                
                default:
                    break;
            }
        }

        private void KillTweener()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        /// <summary>
        /// Kills any running fade first, so only one tween drives "_Fade". It then tweens from the
        /// first left renderer's current value to the target over 2 seconds, writing every left
        /// renderer's sharedMaterial, which assumes at least one left flag. Writing sharedMaterial
        /// affects every renderer that shares that material.
        /// </summary>
        public void SetLeftFlagFade(float fade)
        {
            KillTweener();
            _tweener = DOTween.To(
                () => _leftFlagsRenderers[0].sharedMaterial.GetFloat("_Fade"),
                x =>
                {
                    for(var i = 0; i < _leftFlagsRenderers.Length; i++)
                    {
                        var material = _leftFlagsRenderers[i].sharedMaterial;
                        material.SetFloat("_Fade", x);    
                    }
                },
                fade,
                2f
            );
        }

        public void SetLeftFlag(Texture2D bannerTexture)
        {
            // The loop runs over the object array's length, which matches the cached renderer
            // array.
            for (var i = 0; i < _leftFlags.Length; i++)
            {
                SetFlagTexture(_leftFlagsRenderers[i], bannerTexture);
            }
        }

        public void SetRightFlag(Texture2D bannerTexture)
        {
            for (var i = 0; i < _rightFlags.Length; i++)
            {
                SetFlagTexture(_rightFlagsRenderers[i], bannerTexture);
            }
        }

        private void SetFlagTexture(Renderer flagRenderer, Texture2D bannerTexture)
        {
            // Renderer.material gives this renderer its own material copy on first access, so each
            // flag's texture is set independently.
            flagRenderer.material.mainTexture = bannerTexture;
        }
    }
}
