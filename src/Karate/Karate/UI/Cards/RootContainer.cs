/*
 * Exposes a RectTransform's width once layout gives it a size, polling frame by frame in a
 * coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Fencing
{
    public class RootContainer : MonoBehaviour
    {
        private RectTransform _rectTransform;

        public bool IsInitialized => Width > 0;
        public float Width { get; private set; }

        private void Awake()
        {
            _rectTransform = (RectTransform)transform;
        }

        public IEnumerator GetWidth(Action<float> callback)
        {
            // Waits while the width is under 0.1, then caches it and calls back.
            while (_rectTransform.rect.width < 0.1f)
            {
                yield return null;
            }

            Width = _rectTransform.rect.width;
            callback.Invoke(Width);
        }
    }
}
