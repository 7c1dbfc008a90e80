/*
 * Abstract base for text UI parts that stores a language key and animates the text colour from a
 * start colour to an end colour. The public ChangeTextColor records both colours and runs
 * DoCoroutine with the serialized curve. It passes the protected (curve, rate) overload as the
 * callback that subclasses override to apply the colour, and a new call cancels the running
 * animation.
 */
using UnityEngine;

namespace Dralavel {
    public abstract class BaseTextParts : uGUIParts {
        [SerializeField]
        protected string languageKey;
        public string LanguageKey { get { return languageKey; } }

        public Color InitColor { get; protected set; }
        protected Color startColor;
        protected Color endColor;

        [SerializeField]
        AnimationCurve textColorCurve;
        Coroutine colorCor;

        /// <summary>
        /// 初期色lerpでからidealまで変化させる
        /// </summary>
        protected virtual void ChangeTextColor(AnimationCurve animationCurve, float currentRate) {

        }

        /// <summary>
        /// 外から色を変えられる用の関数
        /// </summary>
        /// <param name="idealColor">Ideal color.</param>
        /// <param name="duration">Duration.</param>
        public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration) {
            return ChangeTextColor(_startColor, idealColor, duration, null);
        }

        public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration, System.Action onFinish) {
            startColor = _startColor;
            endColor = idealColor;

            // Zero or negative durations are raised to 0.001; for example, -1 becomes 0.001.
            if (duration <= 0.0f) {
                duration = 0.001f;
            }
            // Stopping the previous animation keeps two coroutines from writing the colour at the
            // same time.
            if (colorCor != null) {
                StopCoroutine(colorCor);
            }

            colorCor = StartCoroutine(DoCoroutine(duration, textColorCurve, ChangeTextColor, onFinish));
            return colorCor;
        }

        public virtual Coroutine ChangeTextColor(Color idealColor, float duration) {
            return null;
        }

        public virtual void ChangeTextColor(Color color) {

        }

        /// <summary>
        /// Colour changes made through uGUIParts go to the immediate single-colour overload, which
        /// is empty in this class.
        /// </summary>
        public override void ChangeColor(Color color) {
            ChangeTextColor(color);
        }

        public virtual void ResetText() {

        }

        public virtual void UpdateText(string newText) {

        }
    }
}
