/*
 * Singleton that owns Time.timeScale, and every change goes through currentTimeScale and
 * SyncTimeScale. Callers can set the scale, reset it to baseTimeScale, lower it with a floor of
 * 0.01, raise it, or start a fade between two scales along fadeCurve. Only one fade coroutine is
 * kept in cor. UpdateTimeScale(float) and starting a new fade both stop the previous fade.
 */
using System.Collections;
using UnityEngine;

namespace Dralavel {
    public class TimeController : SingletonMonoBehaviour<TimeController> {
		[SerializeField] AnimationCurve fadeCurve;
		[SerializeField, Range(0.1f, 3f)] float baseTimeScale = 1f;
		float currentTimeScale;
		Coroutine cor = null;
		float startScale;
		float endScale;

        protected override void Awake()
		{
			base.Awake();
			SetParent(GameStructure.Type.Common);
			ResetTimeScale();
		}

        public void UpdateTimeScale(float timeScale)
        {
			currentTimeScale = timeScale;

			if (cor != null)
            {
				StopCoroutine(cor);
            }

			SyncTimeScale();
        }

		public void ResetTimeScale()
        {
			currentTimeScale = baseTimeScale;
			SyncTimeScale();
        }

		void SyncTimeScale()
        {
			Time.timeScale = currentTimeScale;
        }

		public void SlowTimeScale(float decrement)
        {
			currentTimeScale -= decrement;

			if (currentTimeScale < 0.01f)
			{
				currentTimeScale = 0.01f;
			}

			SyncTimeScale();
        }

		public void RapidTimeScale(float increment)
        {
			currentTimeScale += increment;
			SyncTimeScale();
        }

		void UpdateTimeScale(AnimationCurve animationCurve, float currentRate)
		{
			// Without a curve, the raw linear rate is used.
			if (animationCurve != null)
            {
				currentRate = animationCurve.Evaluate(currentRate);
            }
			currentTimeScale = Mathf.Lerp(startScale, endScale, currentRate);
			SyncTimeScale();
		}

		public void FadeTimer(float endTimeScale, float duration, System.Action onFinish = null)
        {
			FadeTimer(currentTimeScale, endTimeScale, duration, onFinish);
        }

		public void FadeTimer(float startTimeScale, float endTimeScale, float duration, System.Action onFinish = null)
        {
			startScale = startTimeScale;
			endScale = endTimeScale;

			if (cor != null)
            {
				StopCoroutine(cor);
            }

			cor = StartCoroutine(FadeTimer(duration, onFinish));
        }

		public IEnumerator FadeTimer(float duration, System.Action onFinish)
        {
			float rate = 0;
			float timer = 0;

			while (rate < 1f)
			{
				timer += Time.unscaledDeltaTime; // TimeScaleにかかわらない時間
				// Real time is needed because the fade changes the very scale that scaled time
				// depends on. For example, a fade from 1 to 0.2 over 0.5 s with a linear curve
				// gives 0.6 at 0.25 s.
				rate = Mathf.Clamp01(timer / duration);
				UpdateTimeScale(fadeCurve, rate);
				yield return null;
			}

			if (onFinish != null)
            {
				onFinish();
			}
		}
	}
}
