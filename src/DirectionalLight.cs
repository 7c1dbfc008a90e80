/*
 * Controls the attached light's intensity, either set at once or tweened over time on unscaled
 * time. The public timed overloads all end in one coroutine that interpolates from the intensity
 * at call time to a target. Each step, the coroutine hands the rate to the private curve overload.
 * Starting a new tween stops the running one, so its onFinish never runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class DirectionalLight : MonoBehaviour
{
    private Light myLight;    // このゲームオブジェクトにアタッチされているライト

    private float startValue;         // 強さ　開始地点
    private float endValue;       // 強さ　終了地点

    private Coroutine intensityCor;

    /// <summary>
    /// 起動後に一度だけ呼ばれる
    /// </summary>
    private void Awake()
    {
        // 自分自身にアタッチされているLightを取得する
        myLight = this.GetComponent<Light>();
    }

    /// <summary>
    /// 光の強さを更新する
    /// </summary>
    /// <param name="currentRate">increaseRateから計算した値</param>
    private void UpdateIntensity(AnimationCurve animationCurve, float currentRate)
    {
        // An optional curve reshapes the 0..1 rate before interpolation; Mathf.Lerp clamps t, so
        // curve values outside 0..1 hold at the ends.
        if (animationCurve != null) currentRate = animationCurve.Evaluate(currentRate);
        myLight.intensity = Mathf.Lerp(startValue, endValue, currentRate);
    }

    /// <summary>
    /// 光の強さを更新する
    /// </summary>
    /// <param name="idealValue">目指す値</param>
    public void UpdateIntensity(float idealValue)
    {
        myLight.intensity = idealValue;
    }

    /// <summary>
    /// 光の強さを更新する
    /// </summary>
    /// <param name="idealValue">目指す値</param>
    /// <param name="duration">かける時間</param>
    public void UpdateIntensity(float idealValue, float duration)
    {
        // Null curve gives linear interpolation.
        UpdateIntensity(null, idealValue, duration, null);
    }

    /// <summary>
    /// 光の強さを更新する
    /// </summary>
    /// <param name="startValue">開始地点の値</param>
    /// <param name="idealValue">目指す値</param>
    /// <param name="duration">かける時間</param>
    public void UpdateIntensity(float startValue, float idealValue, float duration, Action onFinish = null)
    {
        // Jumps to startValue first, so the tween below reads it as its starting intensity.
        UpdateIntensity(startValue);
        UpdateIntensity(null, idealValue, duration, onFinish);
    }

    /// <summary>
    /// 光の強さを更新する
    /// </summary>
    /// <param name="animationCurve">animationCurve</param>
    /// <param name="idealValue">目指す値</param>
    /// <param name="duration">かける時間</param>
    public void UpdateIntensity(AnimationCurve animationCurve, float idealValue, float duration, Action onFinish = null)
    {
        // Start is sampled now, so a tween begun mid-tween continues from the current brightness.
        startValue = myLight.intensity;
        endValue = idealValue;

        // Avoids dividing by zero; a zero duration completes on the first frame.
        if (duration <= 0) duration = 0.001f;

        if (intensityCor != null) StopCoroutine(intensityCor);
        intensityCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateIntensity, onFinish));
    }

    protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<AnimationCurve, float> action, Action onFinish)
    {
        float timer = 0;
        float rate = 0;

        // The step at rate 1 is applied before the loop exits, so the light lands on the curve's
        // end value. Example: 1 to 0.5 over 2 s gives 0.75 after 1 s.
        while (rate < 1f)
        {
            timer += Time.unscaledDeltaTime;
            rate = Mathf.Clamp01(timer / duration);
            action(animationCurve, rate);
            yield return null;
        }

        if (onFinish != null) onFinish();
    }
}
