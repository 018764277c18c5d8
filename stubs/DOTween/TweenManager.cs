// Stand-in for DOTween (its tween manager): keeps the running tweens and advances them from a hidden component's Update.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static TweenRunner _runner;

        internal static void Add(Tween tween)
        {
            EnsureRunner();
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void EnsureRunner()
        {
            if (_runner == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.Active && tween.Owner == null)
                {
                    tween.Advance(tween.IsIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
