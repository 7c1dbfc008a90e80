/*
 * Drives a gauge whose visible level is the fill amount of a separate fillArea image, not of this
 * object's own image. Show and Hide switch the frame, the fill area and the optional progress text
 * together. The fill is either set at once or animated by a coroutine that lerps from the fill
 * area's current amount to a target clamped to 0..1. Only one fill animation runs at a time, and
 * its handle is kept in fillCor.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    public class GaugeParts : ImageParts
    {
        [SerializeField]
        protected ImageParts fillArea;
        [SerializeField]
        private TextParts progressText;

        /// <summary>
        /// Bounds used by ResetFillAmount and UpdateFullFillAmount; nothing in this class changes
        /// them from 0 and 1.
        /// </summary>
        protected float minValue = 0f;
        protected float maxValue = 1f;

        /// <summary>
        /// Endpoints of the running fill animation, written by the animated UpdateFillAmount and
        /// read by each step.
        /// </summary>
        private float startFillAmount;
        private float endFillAmount;
        protected Coroutine fillCor = null;

        /// <summary>
        /// Reports the fill area's amount, so callers and the animation's start point see the gauge
        /// level rather than the frame's own image.
        /// </summary>
        public override float FillAmount
        {
            get
            {
                return fillArea.FillAmount;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            fillArea.Show();

            if(progressText != null)
            {
                progressText.Show();
            }
        }

        public override void Hide()
        {
            base.Hide();
            fillArea.Hide();

            if (progressText != null)
            {
                progressText.Hide();
            }
        }

        public void UpdateProgressText(string message)
        {
            if(progressText == null)
            {
                return;
            }

            progressText.UpdateText(message);
        }

        public void ResetFillAmount()
        {
            fillArea.UpdateFillAmount(minValue);
        }

        public override void UpdateFillAmount(float rate)
        {
            fillArea.UpdateFillAmount(rate);
        }

        public void UpdateFullFillAmount()
        {
            fillArea.UpdateFillAmount(maxValue);
        }

        /// <summary>
        /// Step of the fill animation, which is started with a null curve, so the raw rate is used
        /// and progress is linear; e.g. from 0.2 to 0.8 at rate 0.5 the fill becomes 0.5 through
        /// the override that forwards to fillArea.
        /// </summary>
        private void UpdateFillAmount(AnimationCurve animationCurve, float currentRate)
        {
            var rate = currentRate;
            if(animationCurve != null)
            {
                rate = animationCurve.Evaluate(currentRate);
            }
            UpdateFillAmount(Mathf.Lerp(startFillAmount, endFillAmount, rate));
        }

        public void UpdateFillAmount(float idealFillAmount, float duration, Action onFinish = null)
        {
            startFillAmount = fillArea.FillAmount;
            endFillAmount = Mathf.Clamp01(idealFillAmount);

            // An unchanged target starts no coroutine, and onFinish is never called.
            if (startFillAmount == endFillAmount)
            {
                return;
            }

            if (duration <= 0)
            {
                duration = 0.01f;
            }

            // A running fill animation is stopped first so two coroutines don't overwrite the
            // shared start and end fields.
            if (fillCor != null)
            {
                StopCoroutine(fillCor);
            }

            fillCor = StartCoroutine(DoCoroutine(duration, null, UpdateFillAmount, onFinish));
        }
    }
}
