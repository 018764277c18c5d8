// Tells animations the size a UI element will have once its running scale tween ends.
using UnityEngine;

namespace NData
{
    public class ExpectedSizeBeh : MonoBehaviour
    {
        [SerializeField] private float _expectedDuration = 0.3f;

        private bool _hasExpectedScale;
        private Vector3 _expectedLocalScale;

        public float ExpectedDuration
        {
            get { return _expectedDuration; }
        }

        public Vector3 ExpectedLocalScale
        {
            get { return _hasExpectedScale ? _expectedLocalScale : transform.localScale; }
            set
            {
                _expectedLocalScale = value;
                _hasExpectedScale = true;
            }
        }

        public Vector2 ExpectedSize
        {
            get
            {
                var rectTransform = transform as RectTransform;
                Vector2 size = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
                Vector3 scale = ExpectedLocalScale;
                return new Vector2(size.x * scale.x, size.y * scale.y);
            }
        }
    }
}
