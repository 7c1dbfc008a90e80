/*
 * Base for camera effects that run over time. Play drives a per-frame loop that passes a 0–1 rate
 * to a callback, optionally reshaped by an AnimationCurve, and then calls FinishAnimation.
 * Subclasses keep the started coroutine in cor so that StopAction can halt it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class CameraAnimationFunction : CameraFunction
    {
        [SerializeField] protected bool useAnimationCurve;
        [SerializeField] private AnimationCurve animationCurve;

        protected Coroutine cor;

        protected IEnumerator Play(float duration, System.Action<float> action)
        {
            var timer = 0f;
            var progress = 0f;
            // The loop ends on the linear progress, whatever the curve gives at its end.
            while (progress < 1)
            {
                // Unscaled time keeps the effect running while Time.timeScale is 0. With a
                // duration of 0.5 at 60 fps, progress rises by about 0.033 per frame, reaching 1
                // after about 30 frames.
                timer += Time.unscaledDeltaTime;
                progress = Mathf.Clamp01(timer / duration);
                var rate = progress;
                if (useAnimationCurve)
                {
                    rate = animationCurve.Evaluate(rate);
                }
                action(rate);
                yield return null;
            }
            FinishAnimation();
        }

        public override void StopAction()
        {
            if (cor == null)
            {
                return;
            }
            // A coroutine stopped here never reaches FinishAnimation, and cor keeps its old
            // reference.
            StopCoroutine(cor);
        }

        protected virtual void FinishAnimation()
        {
        }
    }
}
