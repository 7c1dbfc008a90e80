/*
 * Wraps a world-space TextMesh so its text, size and color can be set, with color fades run along
 * a curve. Each fade records the current color as the start and the requested color as the end,
 * and stops any running fade. DoCoroutine then calls the private ChangeColor step with the eased
 * rate each frame.
 */
using UnityEngine;

namespace Dralavel {
    [RequireComponent(typeof(TextMesh))]
    public class WorldText : MapObject {
        TextMesh textMesh;
        public Color MyColor => textMesh.color;
        [SerializeField] AnimationCurve colorCurve;

        Color startColor;
        Color endColor;
        Coroutine colorCor;

        protected override void Awake()
        {
            base.Awake();
            textMesh = GetComponent<TextMesh>();
        }

        public void UpdateText(string text)
        { 
            textMesh.text = text;
        }

        public void UpdateFontSize(int size)
        {
            textMesh.fontSize = size;
        }

        void ChangeColor(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);
            textMesh.color = Color.Lerp(startColor, endColor, rate);
        }

        public void ChangeColor(Color idealColor)
        {
            textMesh.color = idealColor;
        }

        public void ChangeColor(Color idealColor, float duration, System.Action onFinish = null)
        {
            ChangeColor(textMesh.color, idealColor, duration, onFinish);
        }

        public void ChangeColor(Color _startColor, Color idealColor, float duration, System.Action onFinish = null)
        {
            // Snaps to _startColor first so the curve overload below reads it back as the fade's
            // start.
            ChangeColor(_startColor);
            ChangeColor(colorCurve, idealColor, duration, onFinish);
        }

        public void ChangeColor(AnimationCurve animationCurve, Color idealColor, float duration, System.Action onFinish = null)
        {
            startColor = textMesh.color;
            endColor = idealColor;

            if (duration <= 0f)
            {
                // A zero or negative duration becomes 0.001 s, so the fade ends almost at once.
                duration = 0.001f;
            }

            if (colorCor != null)
            {
                StopCoroutine(colorCor);
            }

            colorCor = StartCoroutine(DoCoroutine(duration, animationCurve, ChangeColor, onFinish));
        }
    }
}
