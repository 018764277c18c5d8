/*
 * Lets an inspector-set alpha drive the _Color alpha of every child Image. At Start each Image
 * gets its own material copy, so changes affect only this object's images and not others that
 * share the original material. Update reapplies the alpha only when _alpha differs from the last
 * applied value, which is how animating the serialized field takes effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class RoundEffectAlpha : MonoBehaviour
    {
        [SerializeField] private float _alpha = 1;

        private Material[] _imagesMaterials;
        private float _lastAlpha;
    
        private void Awake()
        {
            // Starting _lastAlpha equal to _alpha keeps Update idle until the value changes; Start
            // applies the initial alpha itself.
            _lastAlpha = _alpha;
        }

        private void Start()
        {
            Image[] images = GetComponentsInChildren<Image>();
            _imagesMaterials = new Material[images.Length];
            for (var i = 0; i < _imagesMaterials.Length; i++)
            {
                _imagesMaterials[i] = new Material(images[i].material);
                images[i].material = _imagesMaterials[i];
                if (!images[i].material.HasProperty("_Color"))
                {
                    continue;
                }

                Color color = images[i].material.GetColor("_Color");
                color.a = _alpha;
                images[i].material.SetColor("_Color", color);
            }
        }

        private void Update()
        {
            if (!Mathf.Approximately(_lastAlpha, _alpha))
            {
                _lastAlpha = _alpha;
                for (var i = 0; i < _imagesMaterials.Length; i++)
                {
                    Material material = _imagesMaterials[i];
                    if (!_imagesMaterials[i].HasProperty("_Color"))
                    {
                        return;
                    }
                    Color color = material.GetColor("_Color");
                    color.a = _alpha;
                    material.SetColor("_Color", color);
                }
            }
        }
    }
}
