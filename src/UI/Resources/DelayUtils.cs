/*
 * Extension on a float number of seconds that runs an action after that delay, using a DOTween
 * sequence.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Fencing
{
    public static class DelayUtils
    {
        public static void ExecuteWithDelay(this float delay, Action action)
        {
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.AppendCallback(() => action());
            sequence.Play();
        }
    }
}
