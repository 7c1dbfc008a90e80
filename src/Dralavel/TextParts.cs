/*
 * Wraps a legacy uGUI Text so the shared text-part interface can show, hide, recolor and rewrite
 * it. Awake caches the component, stores its color as InitColor and runs the base Awake. It then
 * applies the current environment's font for the current language and, when LanguageKey is set,
 * replaces the text with its localized string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel {
    [RequireComponent(typeof(Text))]
    public class TextParts : BaseTextParts {
        protected Text text;

        protected override void Awake()
        {
            text = GetComponent<Text>();
            InitColor = text.color;
            base.Awake();
            UpdateFont();
        }

        void UpdateFont()
        {
            Environment env = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment;

            if (env != null && env.HasFont)
            {
                UpdateFont(env.GetFont(LanguageTranslater.CurrentLanguage));
            }

            // An empty LanguageKey leaves the text set on the component untouched.
            if (LanguageKey != string.Empty)
            {
                UpdateText(LanguageTranslater.Loc(LanguageKey));
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
        }

        public override void Show()
        {
            text.enabled = true;
        }

        public void Show(string text)
        {
            UpdateText(text);
            Show();
        }

        public override void Hide()
        {
            // Hide can run before Awake has cached the component, so the component is fetched on
            // demand.
            if (text == null)
            {
                text = GetComponent<Text>();
            }

            text.enabled = false;
        }

        protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);
            text.color = Color.Lerp(startColor, endColor, rate);
        }

        public override Coroutine ChangeTextColor(Color idealColor, float duration)
        {
            return ChangeTextColor(text.color, idealColor, duration);
        }

        public override void ChangeTextColor(Color color)
        {
            text.color = color;
        }

        public override void ResetText()
        {
            text.text = string.Empty;
        }

        public override void UpdateText(string newText)
        {
            text.text = newText;
        }

        public void UpdateFont(Font newFont)
        {
            // A null font is ignored and the current font stays.
            if (newFont == null) { return; }

            text.font = newFont;
        }
    }
}
