using System;
using System.Collections;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// Timed actions run as coroutines of the given behaviour, so they stop with it.
    /// </summary>
    public static class MonoBehaviourExtensions
    {
        /// <summary>
        /// Calls onUpdate every frame with the seconds elapsed, from 0 until duration has passed,
        /// then onComplete. A duration of 0 calls only onComplete, at once.
        /// </summary>
        public static Coroutine DoOnEveryUpdate(this MonoBehaviour behaviour, float duration, Action<float> onUpdate, Action onComplete)
        {
            return behaviour.StartCoroutine(EveryUpdate(duration, onUpdate, onComplete));
        }

        /// <summary>
        /// Calls action every interval seconds with the number of earlier calls, until stopped.
        /// </summary>
        public static Coroutine DoRepeatedly(this MonoBehaviour behaviour, float interval, Action<int> action)
        {
            return behaviour.StartCoroutine(Repeatedly(interval, action));
        }

        static IEnumerator EveryUpdate(float duration, Action<float> onUpdate, Action onComplete)
        {
            for (var elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                onUpdate?.Invoke(elapsed);
                yield return null;
            }
            onComplete?.Invoke();
        }

        static IEnumerator Repeatedly(float interval, Action<int> action)
        {
            var wait = new WaitForSeconds(interval);
            for (var count = 0; ; count++)
            {
                yield return wait;
                action(count);
            }
        }
    }
}
