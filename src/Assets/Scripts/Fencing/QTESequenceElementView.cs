/*
 * Visual side of a quick-time element. It tints the attack or defence background for each state,
 * and on success it plays a particle burst and hides both images. Init decides which of the two
 * images is shown, and Success relies on that choice to pick the matching effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fencing
{
    public class QTESequenceElementView : MonoBehaviour
    {
        [SerializeField] private Image _defenceImage;
        [SerializeField] private Image _attackImage;
        [SerializeField] private List<Image> _glow;
        [SerializeField] private Color _awaitColor;
        [SerializeField] private Color _activeColor;
        [SerializeField] private Color _successColor;
        [SerializeField] private Color _failColor;
        [SerializeField] private ParticleSystem _effectDefend;
        [SerializeField] private ParticleSystem _effectAttack;

        private Color BgColor
        {
            set
            {
                _defenceImage.color = value;
                _attackImage.color = value;
            }
        }

        public void Active()
        {
            BgColor = _activeColor;
        }

        public void Success()
        {
            var effect = _attackImage.gameObject.activeSelf ? _effectAttack : _effectDefend;
            // The copy is always placed at the attack effect's position and rotation, whichever
            // effect is copied, and it is destroyed after three seconds.
            var newEffect = Instantiate(effect, _effectAttack.transform.position, _effectAttack.transform.rotation);
            newEffect.Play();
            Destroy(newEffect.gameObject, 3);

            _attackImage.gameObject.SetActive(false);
            _defenceImage.gameObject.SetActive(false);
        }

        public void Fail()
        {
            BgColor = _failColor;
        }

        public void Init(bool isAttack)
        {
            BgColor = _awaitColor;
            _defenceImage.gameObject.SetActive(!isAttack);
            _attackImage.gameObject.SetActive(isAttack);
        }
    }
}
